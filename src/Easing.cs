using UnityEngine;

/// <summary>
/// Interpolation curves for GUI animations.
/// </summary>
public static class Easing
{
    public enum TYPE
    {
        /// <summary>Even speed.</summary>
        LERP,
        /// <summary>Fast start, slow end: a quarter sine.</summary>
        SINERP,
        /// <summary>Slow start, fast end: a quarter cosine.</summary>
        COSERP
    }

    public static float Ease(TYPE type, float start, float end, float t)
    {
        switch (type)
        {
            case TYPE.SINERP:
                return Sinerp(start, end, t);
            case TYPE.COSERP:
                return Coserp(start, end, t);
            default:
                return Mathf.Lerp(start, end, t);
        }
    }

    public static float Sinerp(float start, float end, float t)
    {
        return Mathf.Lerp(start, end, Mathf.Sin(Mathf.Clamp01(t) * Mathf.PI * 0.5f));
    }

    public static float Coserp(float start, float end, float t)
    {
        return Mathf.Lerp(start, end, 1f - Mathf.Cos(Mathf.Clamp01(t) * Mathf.PI * 0.5f));
    }
}
