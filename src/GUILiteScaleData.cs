/*
 * Holds start and end scales, duration and easing type for one scale tween.
 */
using UnityEngine;

public struct GUILiteScaleData
{
    public Vector2 StartScale;
    public Vector2 EndScale;
    public float ScaleDuration;
    public Easing.TYPE Easing;

    public GUILiteScaleData(Vector3 start, Vector3 end, float duration, Easing.TYPE easing)
    {
        // Vector3 converts implicitly to Vector2, so z is dropped.
        StartScale = start;
        EndScale = end;
        ScaleDuration = duration;
        Easing = easing;
    }
}
