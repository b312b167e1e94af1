using UnityEngine;

/// <summary>
/// Specifies the stretch type of a UI object using the stretching algorithm in the corresponding controller.
/// </summary>
public enum GUIStretchType
{
    /// <summary>
    /// SQUARE_RATIO is 0, the default.
    /// </summary>
    SQUARE_RATIO,
    FILL,
    FIXED_HEIGHT,
}
