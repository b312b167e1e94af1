/*
 * Three spawner kinds valued zero to two; TIMER is the default.
 */
using UnityEngine;

public enum SpawnerType
{
    TIMER,
    AMOUNT,
    BOTH
}
