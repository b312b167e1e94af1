/*
 * Lists the message codes that components pass to one another. The implicit runs and the explicit
 * initializers together use every number from 0 through 85 exactly once, so no two codes share a
 * value. A member added mid-list without a number takes the previous value plus one and so
 * duplicates an existing code: one placed after TIME_OUT (7) would get 8, the same as HP_CHANGED.
 */
using UnityEngine;

public enum ComponentMessages
{
    NONE,

    //animation stuff
    AGENT_RUN,
    AGENT_IDLE,
    ENABLE_AGENT,
	/// <summary>
	/// AGENT_DISABLED jumps to 44, which leaves 4 onward free for COLLISION_DETECTED below.
	/// </summary>
	AGENT_DISABLED = 44,
	AGENT_ENABLED,
	AGENTPLAYER_FROZEN = 48,
	AGENTPLAYER_THAWED,
    
    //collision stuff
    COLLISION_DETECTED = 4,
    DAMAGE_RECEIVED,
    COLLISION_CHANGED = 35,

    //Weapon stuff
    WEAPON_FIRING = 6,
    FIRE_WEAPON = 30,
    LASER_FIRED = 32,
    
    //timer stuff
    TIME_OUT = 7,
    
    //attribute stuff
    HP_CHANGED = 8,
    HP_ENABLE = 61,
    HP_DISABLE,

    //destruction stuff
    DESTROY_SELF = 9,
    REMOVE_SELF,

    //rendering stuff
    POSITION_UPDATED,
	LAYER_UPDATED,

    //controllerstuff
    TURN_ON,
    TURN_OFF,
	CHANGE_POWER,

	//Switch
	SWITCH_ON,
	SWITCH_OFF,

    COLLISION_STOPPED,

    GROUP_ACTIVE,
    BONUS_ON,
    BONUS_OFF,

    OUT_OF_BOUNDS,
    GROUP_INACTIVE,
    GROUP_ALL_SWITCH_ON,
    GROUP_ALL_SWITCH_OFF,

    CHARGER_PULSATE,
    CHARGER_UNPULSATE,

    DARK_BURST_ON,
    DARK_BURST_OFF,

	RESET = 31,

	DARK_BURST_HOLD = 33,
	DISABLED_DARK_BURST_OFF,

	HP_INIT = 36,
	HP_ZERO,

	BOSS_PHASE_1,
	BOSS_PHASE_2,
	BOSS_PHASE_3,

	BOSS_SPAWNS_HEARTS_1,
	BOSS_SPAWNS_HEARTS_2,

	SELF_DESTRUCT,

    SYS_ENABLE = 46,
    SYS_DISABLE,

	ELEMENTCHANGE_EARTH = 50,
	ELEMENTCHANGE_FIRE,
	ELEMENTCHANGE_WIND,
	ELEMENTCHANGE_WATER,
	ELEMENTCHANGE_MUD,
    ELEMENTCHANGE_ICE,
	ELEMENTCHANGE_MAGMA,
	ELEMENTCHANGE_LIGHTNING,
    ELEMENTCHANGE_STEAM,
    ELEMENTCHANGE_DARK,

	/// <summary>
	/// UPDATE_LEVELS is 60, and HP_ENABLE and HP_DISABLE above already hold 61 and 62, so
	/// BOSS_SPAWNS_0 restarts at 63.
	/// </summary>
	UPDATE_LEVELS,

	BOSS_SPAWNS_0 = 63,
	BOSS_SPAWNS_1,
	BOSS_SPAWNS_2,
	BOSS_SPAWNS_3,
	BOSS_SPAWNS_4,
	BOSS_SPAWNS_5,
	BOSS_SPAWNS_6,
	BOSS_SPAWNS_7,
	BOSS_SPAWNS_8,
	BOSS_SPAWNS_9,

	COLLISION_STAY,
	ELEMENTCHANGE,

    //fireboss messages
    FIREBOSS_DASH_LEFT,
    FIREBOSS_DASH_RIGHT,
    FIREBOSS_DASH_UP,
    FIREBOSS_DASH_DOWN,

    REFLECT_HORIZONTAL,
    UNREFLECT_HORIZONTAL,
    REFLECT_VERTICAL,
    UNREFLECT_VERTICAL,

    DAMAGE_FILTERED,

	LEVELLOADED,

    //specified for "dialogues"
    DAMAGE_BLOCKED //damage taken but shield saved clone face
}
