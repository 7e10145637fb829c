// Stand-in for the NGUI UI kit's NGUITools helpers: a working replacement.
using UnityEngine;

public static class NGUITools
{
    // Both ends included.
    public static int RandomRange(int min, int max)
    {
        return Random.Range(min, max + 1);
    }

    // A copy of the prefab under the parent, keeping the prefab's local position, rotation and scale.
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        return Object.Instantiate(prefab, parent.transform);
    }
}
