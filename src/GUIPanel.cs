using UnityEngine;

/// <summary>
/// Depths of popup panels: a higher depth is drawn over a lower one.
/// </summary>
public static class GUIPanel
{
    public const int DEPTH_BOTTOM = 1;
    public const int DEPTH_MIDDLE = 10;
    public const int DEPTH_TOP = 20;
}
