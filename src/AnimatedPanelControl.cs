using UnityEngine;

/// <summary>
/// How a GUILiteAnimatedPanel plays its frames: once to the last, or over and over.
/// </summary>
public enum AnimatedPanelControl
{
    ONCE,
    LOOP
}
