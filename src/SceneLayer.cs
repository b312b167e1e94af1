using UnityEngine;

/// <summary>
/// Depths of the GUI shared by every scene, such as confirmation boxes, from the lowest up.
/// </summary>
public enum SceneLayer
{
    COMMON_LOWEST = 50,
    COMMON_BACK = 60,
    COMMON_NORMAL = 70,
    COMMON_FRONT = 80
}
