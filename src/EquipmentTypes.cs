/*
 * Equipment kinds numbered from 0; NUM_TYPES comes out as 12, the count of members before it.
 */
using UnityEngine;

public enum EquipmentTypes
{
    BREAK_CHARGE,
    BREAK_LIMIT,
    HEAL,
    SHIELD,
    AIR_CRITICAL,
    FIRE_CRITICAL,
    EARTH_CRITICAL,
    WATER_CRITICAL,
    LIGHTNING_CRITICAL,
    MAGMA_CRITICAL,
    MUD_CRITICAL,
    ICE_CRITICAL,

    NUM_TYPES,
}
