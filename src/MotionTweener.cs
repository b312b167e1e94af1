using UnityEngine;

namespace GAMBIT.Framework
{
    /// <summary>
    /// Easing curves: each gives the value between start and end at time t of a tween lasting
    /// duration, clamped to its ends.
    /// </summary>
    public static class MotionTweener
    {
        private static float Progress(float t, float duration)
        {
            return duration > 0f ? Mathf.Clamp01(t / duration) : 1f;
        }

        public static float LinearTween(float t, float start, float end, float duration)
        {
            return start + (end - start) * Progress(t, duration);
        }

        /// <summary>Starts slow and speeds up: the cube of the progress.</summary>
        public static float EaseInCubic(float t, float start, float end, float duration)
        {
            float p = Progress(t, duration);
            return start + (end - start) * p * p * p;
        }

        /// <summary>Starts fast and slows down along a quarter circle.</summary>
        public static float EaseOutCirc(float t, float start, float end, float duration)
        {
            float p = Progress(t, duration) - 1f;
            return start + (end - start) * Mathf.Sqrt(1f - p * p);
        }
    }
}
