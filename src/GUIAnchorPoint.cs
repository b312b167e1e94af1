using UnityEngine;

/// <summary>
/// Specifies the cardinal points in a rectangular reference frame.
/// </summary>
public enum GUIAnchorPoint
{
    /// <summary>
    /// Row-major order, 0 to 8, so row is value / 3 and column is value % 3 (MIDDLE_RIGHT 5 gives
    /// row 1, column 2).
    /// </summary>
    TOP_LEFT,
    TOP_MIDDLE,
    TOP_RIGHT,
    MIDDLE_LEFT,
    MIDDLE_MIDDLE,
    MIDDLE_RIGHT,
    BOTTOM_LEFT,
    BOTTOM_MIDDLE,
    BOTTOM_RIGHT,
}
