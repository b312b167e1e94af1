using UnityEngine;

/// <summary>
/// The crowns a level can award, in the order SceneInGame checks them: every charger cleared, no
/// dark burst used, every darklet alive.
/// </summary>
public enum Crowns
{
    ALL_CHARGERS,
    NO_DARK_BURST,
    ALL_DARKLETS_ALIVE,
    MAX
}
