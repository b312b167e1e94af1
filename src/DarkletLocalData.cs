/*
 * Declares the game's shared enums and a ScriptableObject asset that maps integer keys to strings.
 * The enums only name values and have no behaviour. Their numbers follow declaration order, so
 * inserting a member shifts every later value.
 */
using UnityEngine;
using System;

[System.Serializable]
public class ResourceStringDictionary : SerializableDictionary<int, string>{}
[CreateAssetMenu]
public class ResourceLocalisation : ScriptableObject
{
        public ResourceStringDictionary Strings;
}

public class DarkletLocalData{
    
    /// <summary>
    /// Numbering starts at 1, so elementAddition is 1 and breaker is 5, and no member has the value
    /// 0.
    /// </summary>
    public enum Effects {elementAddition = 1, elementPercentage, shield, heal, breaker};
    
    public enum Elements {
							None = 0,
							Dark = 1,
							Fire,
							Air,
							Earth,
							Water,
							Magma,
							Lightning,
							Mud,
							Ice,
							Sand,
							Steam,
							All,
							Shield,
							Heal,
							Breaker
    };
    
    public enum Ranks {C,B,A,S};

    public enum DarkletSortTypes {
        None = -1,
        Selected = 0,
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
        Regen,
        Breaker,
        /// <summary>
        /// NUM_SORTS is 16, one past Breaker, because Selected through Breaker take the values 0 to
        /// 15.
        /// </summary>
        NUM_SORTS
    }

    public enum EquipmentEffects {
        chargelimit = 1,
        shield,
        bonus_heal,
        breaker_persecond,
        crit_rate
    }

    public enum NonElementalTeamStats
    {
        Shield,
        Regen,
        Breaker,
    };
}
