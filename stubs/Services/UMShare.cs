// Stand-in for Ultimate Mobile's share utility: a plain stand-in that writes one line to the log.
using UnityEngine;

public static class UM_ShareUtility
{
    public static void ShareMedia(string caption, string message, Texture2D image)
    {
        Debug.Log(("Share: " + caption + " - " + message).Replace("\n", " "));
    }

    public static void SendMail(string subject, string body, string recipients, Texture2D image)
    {
        Debug.Log(("Mail to " + recipients + ": " + subject + " - " + body).Replace("\n", " "));
    }
}
