/*
 * Moves a transform in x and y while keeping its z.
 */
using UnityEngine;

public static class Utility
{
    public static void SetPosition(Transform transform, Vector3 pos)
    {
        pos.z = transform.position.z;
        transform.position = pos;
    }
}
