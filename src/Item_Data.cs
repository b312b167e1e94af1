/*
 * Defines the effect kinds an item can have, as a nested enum.
 */
using UnityEngine;

public class Item_Data
{
    public enum Effects
    {
        shield,
        breaker,
        skip,
        elemateria,
        attackspeed
    }
}
