using UnityEngine;

/// <summary>
/// Depth of a scene's own GUI.
/// </summary>
public enum GameLayer
{
    GUI = 1
}
