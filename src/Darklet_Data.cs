using UnityEngine;

/// <summary>
/// The darklet enums under the name most of the game uses: DarkletLocalData's Effects, Elements,
/// Ranks and NonElementalTeamStats, with the constants that the team's stats read.
/// </summary>
public class Darklet_Data : DarkletLocalData
{
    /// <summary>
    /// A percentage stat of this value doubles what it applies to.
    /// </summary>
    public const float HundredPercent = 100f;

    /// <summary>
    /// Darklet type IDs that the code names.
    /// </summary>
    public enum Darklets
    {
        /// <summary>
        /// The first fire darklet, also the darklet that experience is compared against.
        /// </summary>
        FIRE_ENHANCED_I = 1
    }
}
