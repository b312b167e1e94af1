using UnityEngine;

/// <summary>
/// The direction an enemy fires in; level files name it and the level editor lists it in this
/// order.
/// </summary>
public enum ProjectileDirection
{
    NORTH,
    SOUTH,
    EAST,
    WEST,
    NORTHEAST,
    NORTHWEST,
    SOUTHEAST,
    SOUTHWEST
}
