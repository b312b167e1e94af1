using UnityEngine;

/// <summary>
/// The axes along which a GUI object is positioned or scaled.
/// </summary>
public enum GUIAxis
{
    HORIZONTAL,
    VERTICAL,
    BOTH
}
