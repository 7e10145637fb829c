using System;
using UnityEngine;

namespace Example
{
    /// <summary>The start: builds the scene, runs it, and reads one typed command a line.</summary>
    public static class Program
    {
        public static void Main()
        {
            var commands = new Commands();
            commands.Start();
            string line;
            while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
                commands.Run(line);
            if (!Engine.QuitRequested) commands.Run("quit");
        }
    }
}
