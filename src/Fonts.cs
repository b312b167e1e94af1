using UnityEngine;

/// <summary>
/// Contains string resources to font paths.
/// </summary>
public static class Fonts
{
    /// <summary>
    /// Each path repeats this prefix literally, so changing PATH does not change the others. Paths
    /// carry no file extension.
    /// </summary>
    public const string PATH = "Fonts/";

    public const string BOOPEE_BOLD = "Fonts/Boopee-Bold";
    public const string STHEITI = "Fonts/The hamburger-Simplified Chinese-Traditional Chinese";
    public const string HIRAGINO = "Fonts/Hiragino Sans GB W6 x ChalkboardSE";
}
