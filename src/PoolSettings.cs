using UnityEngine;
using System.Collections.Generic;

// list of game objects that need to be prepooled, takes a lot of space if there are many types and pre-pooled amount is large
public static class PoolSettings {
	/// <summary>
	/// Every type listed here is created before a level loads; a type missing from the list is
	/// still usable but is first created mid-play, and each entry costs memory up front.
	/// </summary>
	public static readonly List<GameObjectType> PooledTypes = new List<GameObjectType> {
		/* --> COLLIBLES <-- */
		GameObjectType.COLLECTIBLE_SOUL, GameObjectType.COLLECTIBLE_ORB, GameObjectType.COLLECTIBLE_GOLD_MED,
		GameObjectType.COLLECTIBLE_GOLD_LARGE, GameObjectType.COLLECTIBLE_GOLD_SMALL,

			/* --> PROJECTILES <-- */
			// Enemy Projectiles
			GameObjectType.PROJECTILE_ENEMY_FIRE, GameObjectType.PROJECTILE_ENEMY_WATER,
			GameObjectType.PROJECTILE_ENEMY_EARTH, GameObjectType.PROJECTILE_ENEMY_LIGHTNING,
			GameObjectType.PROJECTILE_ENEMY_ICE, GameObjectType.PROJECTILE_ENEMY_WIND,
			GameObjectType.PROJECTILE_ENEMY_WIND_BIG, GameObjectType.PROJECTILE_ENEMY_LIGHTNING_BEAM_BODY,
			GameObjectType.PROJECTILE_ENEMY_LIGHTNING_BEAM_HEAD, GameObjectType.PROJECTILE_ENEMY_LIGHTNING_BEAM,
			GameObjectType.PROJECTILE_ENEMY_WATER_HOPPING, GameObjectType.PROJECTILE_ENEMY_FREEZING,
			GameObjectType.PROJECTILE_ENEMY_WATER_EXPLODE, GameObjectType.PROJECTILE_ENEMY_MUD_SPAWNER,
			GameObjectType.PROJECTILE_ENEMY_EARTH_TREMOR, GameObjectType.PROJECTILE_ENEMY_MAGMA_SPAWNER,
		GameObjectType.PROJECTILE_ENEMY_WIND_BOSS, GameObjectType.PROJECTILE_ENEMY_FIRE_EXPLODE,
		GameObjectType.PROJECTILE_ENEMY_MUD_FREEZER, GameObjectType.PROJECTILE_ENEMY_MAGMA, GameObjectType.PROJECTILE_ENEMY_ICE_BOSS,
		GameObjectType.PROJECTILE_ENEMY_ICE_BOSSEXPLODE, GameObjectType.PROJECTILE_ENEMY_FIRE_BOSS,
		GameObjectType.PROJECTILE_ENEMY_MUD_BOSS, GameObjectType.PROJECTILE_ENEMY_DARK_BOSS, GameObjectType.PROJECTILE_ENEMY_DARK,
		GameObjectType.PROJECTILE_ENEMY_LIGHTNING_BOSS,

			/* --> Destructible Bosses and Bits <-- */
			GameObjectType.OBSTACLE_DESTRUCTIBLE_EARTHBOSS, GameObjectType.OBSTACLE_DESTRUCTIBLE_FLAMES, GameObjectType.OBSTACLE_DESTRUCTIBLE_MUCK,
		GameObjectType.OBSTACLE_EARTHBOSS_INVERSESHADOW, GameObjectType.OBSTACLE_EARTHBOSS_SHADOW,
		GameObjectType.OBSTACLE_ICESHARD, GameObjectType.OBSTACLE_MAGMA_GEYSER_BURST, GameObjectType.OBSTACLE_STEAM_GEYSER_BURST,
		GameObjectType.OBSTACLE_MAGMA_GEYSER_HOMING,

			/* --> Orb FX <-- */
			GameObjectType.PROJECTILE_ENEMY_ORB_AIR, GameObjectType.PROJECTILE_ENEMY_ORB_EARTH, GameObjectType.PROJECTILE_ENEMY_ORB_FIRE,
		GameObjectType.PROJECTILE_ENEMY_ORB_WATER,

			/* --> Clear Visual Effects <-- */                                  
			GameObjectType.AGENT_PLAYER_DYING, GameObjectType.AGENT_PLAYER_REVIVING, GameObjectType.AGENT_ENEMY_EXPLODE,

			/* --> Enemy Agents <-- */
			// NOTE: basetype corresponds with # of those enemies for p1-2, p1-3. p2-2 // as you encouner more you need them prespawned before loading to support & alleviate loading
			// wind
			GameObjectType.AGENT_ENEMY_WIND_SOUL, GameObjectType.AGENT_ENEMY_WIND_TYPE1, GameObjectType.AGENT_ENEMY_WIND_TYPE1B,
		GameObjectType.AGENT_ENEMY_WIND_TYPE2, GameObjectType.AGENT_ENEMY_WIND_TYPE2B, GameObjectType.AGENT_ENEMY_WIND_TYPE3,

			// lightning
			GameObjectType.AGENT_ENEMY_LIGHTNING_TYPE1, GameObjectType.AGENT_ENEMY_LIGHTNING_TYPE2, GameObjectType.AGENT_ENEMY_LIGHTNING_TYPE3,

			// water
			GameObjectType.AGENT_ENEMY_WATER_TYPE1, GameObjectType.AGENT_ENEMY_WATER_TYPE2, GameObjectType.AGENT_ENEMY_WATER_TYPE3,

			// ice
			GameObjectType.AGENT_ENEMY_ICE_TYPE1, GameObjectType.AGENT_ENEMY_ICE_TYPE2, GameObjectType.AGENT_ENEMY_ICE_TYPE3,
		GameObjectType.AGENT_ICEBOSS_EXPLODE,

			// mud
			GameObjectType.AGENT_ENEMY_MUD_TYPE1, GameObjectType.AGENT_ENEMY_MUD_TYPE3, GameObjectType.AGENT_ENEMY_MUD_TYPE2,

			// earth
			GameObjectType.AGENT_ENEMY_EARTH_TYPE1, GameObjectType.AGENT_ENEMY_EARTH_TYPE2, GameObjectType.AGENT_ENEMY_EARTH_TYPE3,

			// fire
			GameObjectType.AGENT_ENEMY_FIRE_TYPE1, GameObjectType.AGENT_ENEMY_FIRE_TYPE2, GameObjectType.AGENT_ENEMY_FIRE_TYPE3,

			// magma
			GameObjectType.AGENT_ENEMY_MAGMA_TYPE1, GameObjectType.AGENT_ENEMY_MAGMA_TYPE2, GameObjectType.AGENT_ENEMY_MAGMA_TYPE3,

			// dark
			GameObjectType.AGENT_ENEMY_DARK_TYPE1, GameObjectType.AGENT_ENEMY_DARK_TYPE2, GameObjectType.AGENT_ENEMY_DARK_TYPE3,

			// this is for all of the clone enemies that can be created or encountered
			GameObjectType.AGENT_ENEMY_PLAYER, GameObjectType.AGENT_ENEMY_PLAYER2,

			// player projectiles, ^ followed by Break deemed necessary
			GameObjectType.PROJECTILE_PLAYER_DARK, GameObjectType.PROJECTILE_PLAYER_DARK_BREAK, GameObjectType.PROJECTILE_PLAYER_WIND,
		GameObjectType.PROJECTILE_PLAYER_FIRE, GameObjectType.PROJECTILE_PLAYER_WATER, GameObjectType.PROJECTILE_PLAYER_WATERBURST,
		GameObjectType.PROJECTILE_PLAYER_EARTH, GameObjectType.PROJECTILE_PLAYER_LIGHTNING, GameObjectType.PROJECTILE_PLAYER_ICE,
		GameObjectType.PROJECTILE_PLAYER_ICE_SHATTER, GameObjectType.PROJECTILE_PLAYER_MAGMA, GameObjectType.PROJECTILE_PLAYER_MUD,
		GameObjectType.PROJECTILE_PLAYER_LIGHTNING_BREAK, GameObjectType.PROJECTILE_PLAYER_WIND_BREAK, GameObjectType.PROJECTILE_PLAYER_FIRE_BREAK,
		GameObjectType.PROJECTILE_PLAYER_MAGMA_BREAK, GameObjectType.PROJECTILE_PLAYER_MUD_BREAK, GameObjectType.PROJECTILE_PLAYER_WATER_BREAK,
		GameObjectType.PROJECTILE_PLAYER_WATERBURST_BREAK, GameObjectType.PROJECTILE_PLAYER_EARTH_BREAK,

			// boss rush extra FX
			GameObjectType.BOSSRUSH_DASH_MOTION_LINES                                 
							
	};
	
	// # of alive and idle projectiles to be prepooled before level load
	public static List<int[]> PlayerProjectilePrePoolAmounts = new List<int[]> {
		/* --> PLAYER PROJECTILES <-- */
		new int [] { 36, 54 },		// DARK (mostly used)  							// { idle, alive }
		new int [] { 12, 12 }, 		// AIR (used occasionally if whirlwind)
		new int [] { 24, 36 }, 		// FIRE (mostly used and used as death blow)
		new int [] { 24, 4 }, 		// WATER (only used when destroying destroyables)
		new int [] { 12, 0 },  		// EARTH (used only on destroyables atm)
		new int [] { 36, 0 },  		// ICE (never used)
		new int [] { 36, 132 },  	// MUD (5 death blows, decent amount of destroyables, + all walls for mud levels, mostly used)
		new int [] { 36, 12 },  	// MAGMA (power arrow?)
		new int [] { 110, 12 },  	// LIGHTNING (destroyables, power arrow, hydra/chargebar while on fire, just lots)
	};
	
	// where to put the respective destroy animation (NULL if not needed) // [ projectile idle, alive, destroy ]
	public static List<GameObjectType[]> PlayerProjectilePrePoolTypes = new List<GameObjectType[]> {
		new GameObjectType [] {GameObjectType.PROJECTILE_PLAYER_DARK, GameObjectType.PROJECTILE_PLAYER_DARK_BREAK },
		new GameObjectType [] {GameObjectType.PROJECTILE_PLAYER_WIND, GameObjectType.PROJECTILE_PLAYER_WIND_BREAK }, 
		new GameObjectType [] {GameObjectType.PROJECTILE_PLAYER_FIRE, GameObjectType.PROJECTILE_PLAYER_FIRE_BREAK }, 
		new GameObjectType [] {GameObjectType.PROJECTILE_PLAYER_WATER, GameObjectType.PROJECTILE_PLAYER_WATER_BREAK },  
		new GameObjectType [] {GameObjectType.PROJECTILE_PLAYER_EARTH, GameObjectType.PROJECTILE_PLAYER_EARTH_BREAK },  
		new GameObjectType [] {GameObjectType.PROJECTILE_PLAYER_ICE, GameObjectType.NULL }, 
		new GameObjectType [] {GameObjectType.PROJECTILE_PLAYER_MUD, GameObjectType.PROJECTILE_PLAYER_MUD_BREAK }, 
		new GameObjectType [] {GameObjectType.PROJECTILE_PLAYER_MAGMA, GameObjectType.PROJECTILE_PLAYER_MAGMA_BREAK},
		new GameObjectType [] {GameObjectType.PROJECTILE_PLAYER_LIGHTNING, GameObjectType.PROJECTILE_PLAYER_LIGHTNING_BREAK },
	};
}
