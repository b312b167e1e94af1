/*
 * Three layer slots in declared order: FRONT = 0, MAIN = 1, BACK = 2.
 */
using UnityEngine;

public enum FireBossSpriteLayer
{
    FRONT,
    MAIN,
    BACK
}
