/*
 * Darklet sort orders; None is -2 and Selected is -1, so NUM_SORTS (15) counts only XP through
 * Breaker.
 */
using UnityEngine;

public enum DarkletSortTypes
{
    None = -2,
    Selected,
    XP,
    Favourite,
    Rank,
    Level,
    Dark,
    Fire,
    Air,
    Earth,
    Water,
    Magma,
    Lightning,
    Mud,
    Ice,
    Shield,
    Breaker,

    NUM_SORTS
}
