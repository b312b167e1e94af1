/*
 * Holds start and end positions, duration and easing type for one position tween, all set together
 * by the constructor.
 */
using UnityEngine;

public struct GUILiteAnimationData
{
    public Vector2 StartPosition;
    public Vector2 EndPosition;
    public float AnimationDuration;
    public Easing.TYPE Easing;

    public GUILiteAnimationData(Vector2 startPos, Vector2 endPos, float duration, Easing.TYPE easing)
    {
        StartPosition = startPos;
        EndPosition = endPos;
        AnimationDuration = duration;
        Easing = easing;
    }
}
