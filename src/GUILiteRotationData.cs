/*
 * Holds start and end angles, duration and easing type for one rotation tween, set by the
 * constructor.
 */
using UnityEngine;

public struct GUILiteRotationData
{
    public float StartgAngle;
    public float EndAngle;
    public float Duration;
    public Easing.TYPE Easing;

    public GUILiteRotationData(float start, float end, float duration, Easing.TYPE easing)
    {
        StartgAngle = start;
        EndAngle = end;
        Duration = duration;
        Easing = easing;
    }
}
