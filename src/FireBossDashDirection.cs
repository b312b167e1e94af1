/*
 * Dash directions LEFT through DOWN take 0 to 3, and NONE = 4 follows them.
 */
using UnityEngine;

public enum FireBossDashDirection
{
    LEFT,
    RIGHT,
    UP,
    DOWN,
    NONE
}
