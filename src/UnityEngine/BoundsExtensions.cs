/*
 * Merges the bounds of many renderers or meshes into a single box that encloses all of them.
 */
using System.Collections.Generic; 
using System.Linq;

namespace UnityEngine
{
    public static class BoundsExtensions
    {
        public static Bounds EncapsulatedBounds(IEnumerable<Renderer> renderers)
        {
            return Encapsulation(renderers.Select(renderer => renderer.bounds));
        }
        public static Bounds EncapsulatedBounds(IEnumerable<Mesh> meshes)
        {
            return Encapsulation(meshes.Select(mesh => mesh.bounds));
        }
        static private Bounds Encapsulation(this IEnumerable<Bounds> bounds)
        {
            // Bounds is a struct, so each step grows the running copy and returns it. The first
            // element seeds the result, and an empty sequence makes Aggregate throw.
            return bounds.Aggregate((encapsulation, next) =>
                           {
                               encapsulation.Encapsulate(next);
                               return encapsulation;
                           });
        }
    }
}
