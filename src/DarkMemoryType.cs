using UnityEngine;

/// <summary>
/// Specifies the different types of dark memories.
/// </summary>
public enum DarkMemoryType
{
    /// <summary>
    /// NONE is -1, so PERSONAL starts at 0.
    /// </summary>
    NONE = -1,
    PERSONAL,   // Dark memories maintained via PlayerPrefs
    INTRO,      // Intro dialogue dark memories
    ENDING,     // Ending dialogue dark memories
}
