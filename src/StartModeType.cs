/*
 * Five start modes valued zero to four; DRAW is the default.
 */
using UnityEngine;

public enum StartModeType
{
    DRAW,
    BOSSRUSH,
    POWERBOSS,
    PROLOGUE,
    DAILY_DUNGEON
}
