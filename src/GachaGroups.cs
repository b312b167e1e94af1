/*
 * Gacha groups numbered implicitly from NONE = 0 to LARGE_XP = 9 in declared order.
 */
using UnityEngine;

public enum GachaGroups
{
    NONE,
    COMMON,
    FIRE,
    AIR,
    EARTH,
    WATER,
    RARE,
    SMALL_XP,
    MED_XP,
    LARGE_XP
}
