using UnityEngine;

/// <summary>
/// Specifies the different fade states.
/// </summary>
public enum FadeState
{
    /// <summary>
    /// IN is 0, so the default value is IN, not NONE.
    /// </summary>
    IN,
    OUT,
    NONE,
}
