using UnityEngine;

/// <summary>
/// Where in the game an interstitial ad may be shown.
/// </summary>
public enum InterstitialLocations
{
    NEWADDEDANNOUNCEMENT
}
