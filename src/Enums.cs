/*
 * Holds shared enumerations and plain data structs for agent kinds, element projectiles, UI
 * controls, comparison operators and attribute keys. Several enums set explicit numbers, so those
 * values are fixed rather than implied by declaration order. The structs only group fields and
 * have no behaviour.
 */
using System.Collections.Generic;
using UnityEngine;

public enum AchievementTypes
{
    /// <summary>
    /// With NONE at -1, DAILY is 0, and TOTAL is 3, which is the count of real types. This lets
    /// TOTAL serve as an array size or loop bound.
    /// </summary>
    NONE = -1,
    DAILY,
    ACHIEVEMENTS,
    SPECIAL,
    /// <summary>
    /// The number of types.
    /// </summary>
    TOTAL
}

public struct AgentParams
{
    public AgentTypes Type;
    public int MaxHealth;
    public int MaxSpeed;
    public float SeparationRadius;
    public float SeparationStrength;
    public float SeekStrength;
    public string ResourcePath;
}

/// <summary>
/// The path and scripts lists are reference fields, so they are null in a default-constructed
/// struct until assigned.
/// </summary>
public struct AgentStruct
{
    public GameObjectType type;
    public int strength;
    public EnemyBehaviourMode moveBehave;
    public float spawnDelay;
    public float interval;
    public bool player;
    public ProjectileDirection fireDirection;
    public Vector3 triggerPoint;
    public List<Vector3> path;
    public List<EnemyScript> scripts;
    public int weapontype;
}

public enum AgentTypes
{
    /// <summary>
    /// Numbering starts at 1, so the values run from 1 to 8 and 0 matches no member.
    /// </summary>
    AGENT_ENEMY_WIND = 1,
    AGENT_ENEMY_FIRE,
    AGENT_ENEMY_WATER,
    AGENT_ENEMY_EARTH,
    AGENT_ENEMY_LIGHTNING,
    AGENT_ENEMY_ICE,
    AGENT_ENEMY_CRYSTAL,
    AGENT_ENEMY_CRYSTAL_DARK
}

public enum AnimatedPanelControl
{
    STOP = 0,
    PLAY,
    PLAYTOFRAME,
    REVERSE,
    LOOP
}

public enum BottomButtons
{
    BACK = 0,
    TEAM,
    SHOP,
    MEMORIES,
    EQUIPMENT,
    SETTINGS
}

public enum ColliderType
{
    SPHERE = 0,
    BOX = 1
}

public enum ComparisonType 
{
    NONE = 0,
    EQUALS = 1,
    LESSTHAN = 2,
    MORETHAN = 3,
    LESSTHANOREQUALS = 4,
    MORETHANOREQUALS = 5,
    CONTAINS = 6,
    COMPLEXLIST = 7
}

public enum AttributeKeys
{
    /// <summary>
    /// INVALID is 0, so a key left at its default value reads as INVALID.
    /// </summary>
    INVALID = 0,
    OBJECT_TYPE,
    ENABLED,
    AGENT_BODY,
    VELOCITY,
    COLLIDED_WITH,
    COLLISION_TAG,
    DAMAGE_RECEIVED,
    HP,
    DAMAGE,
    OBSTACLE_ID,
    WEAPON_TIMER,
    WEAPON_PROJECTILE,
    PROJECTILE_VELOCITY,
    PROJECTILE_VELOCITIES,
    OWNER,
    OBJECT_DROPPED,
    TYPE_TO_CHANGE,
    SWITCH_ID,
    SWITCH_GROUP_ID,
    ENEMY_ID,
    BOSS_SPAWN_POS,
    FROZEN,
    ELEMENT,
    TARGET_POS,
    DAMAGE_SOURCE,
    TARGET_OBJ
}

public struct ChargerStruct
{
    public List<Vector3> pos;
    public ChargerType type;
}

public enum ChargerType
{
    POWER = 0,
    SHIELD,
    REVIVE
}

public enum BurstDamageProjectile
{
    /// <summary>
    /// Dark and Ice both have the value 1004, so a value of 1004 converts back to either name.
    /// </summary>
    Dark = 1004,
    Fire = 1006,
    Air = 1053,
    Earth = 1059,
    Water = 1057,
    Magma = 1055,
    Lightning = 1052,
    Mud = 1056,
    Ice = 1004
}
