using UnityEngine;

/// <summary>
/// Specifies the different daily dungeon modes.
/// </summary>
public enum DailyDungeonMode
{
    /// <summary>
    /// NONE is -1, so XP is 0, ORB is 1 and CORE is 2.
    /// </summary>
    NONE = -1,
    XP,
    ORB,
    CORE,
}
