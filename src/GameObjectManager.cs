/*
 * Creates, recycles and removes game objects by GameObjectType. CreateGameObject tags each object
 * with an OBJECT_TYPE attribute, and DestroyGameObject reads that tag to either return the object
 * to a pool or destroy it. Types listed in PoolSettings.PooledTypes are served by the nested
 * PoolManager, which keeps one ObjectPool per type under a "Pools" container. Other types are
 * loaded once from the asset bundle by their prefab path, kept as deactivated templates in
 * m_goCache, and cloned on each request. poolManager stays null until the InitPools coroutine has
 * created it, so every pool-related call needs that to have run first. Thin wrappers forward
 * messages and attribute access to a game object's ComponentMessenger and ComponentAttributes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public sealed class GameObjectManager : MonoBehaviour
{
    /// <summary>
    /// Serialized type list exposed in the inspector; nothing in this class reads it.
    /// </summary>
    [SerializeField]
    public List<GameObjectType> preloadedObjects;
    /// <summary>
    /// Serialized counts exposed in the inspector alongside preloadedObjects; nothing in this class
    /// reads them.
    /// </summary>
    [SerializeField]
    public List<int> preloadedCount;
    /// <summary>
    /// Inspector-editable list of LevelLoadData entries; nothing in this class reads it.
    /// </summary>
    [SerializeField]
    public List<LevelLoadData> levelLoadData;

    /// <summary>
    /// Singleton handle, assigned in Awake so other code can reach the manager without a scene
    /// lookup.
    /// </summary>
    public static GameObjectManager Instance
    {
        get;
        private set;
    }

    /// <summary>
    /// Holds one prefab template per type, deactivated by AddToCache. Requests get clones of the
    /// template, not the template itself. The key is the type rather than the path, so two types
    /// that share a prefab path each load and cache their own template.
    /// </summary>
    private Dictionary<GameObjectType, GameObject> m_goCache;
    /// <summary>
    /// Maps each type to the resource path that LoadAssetFromBundle uses; it is filled in Awake.
    /// </summary>
    private Dictionary<GameObjectType, string> m_goPrefabString;
    /// <summary>
    /// Null until InitPools creates it; IsPooled, ResetPools, CleanUp and both CreateGameObject and
    /// DestroyGameObject dereference it.
    /// </summary>
    private PoolManager poolManager;

    private GameObject m_cacheContainer;

    static GameObjectManager()
    { }

    private GameObjectManager()
    {
        Awake();
    }

    void Awake()
    {
        // Instance is set before the maps are built, so code that reaches the manager through
        // Instance later in the same frame finds it.
        Instance = this;
        m_goCache = new Dictionary<GameObjectType, GameObject>();
        // Several types deliberately share a path: WIND_TYPE1B and TYPE2B reuse the TYPE1 and
        // TYPE2 prefabs and are told apart only by the speed set in CreateGameObject. The eight
        // elemental crystal variants all use EnemyCrystal_Large, and OBSTACLE_TORNADO reuses the
        // wind hurricane prefab. A type missing from this table makes GetPrefabPath return an
        // empty string and makes GetPrefabString throw.
        m_goPrefabString = new Dictionary<GameObjectType, string>(){

		    {GameObjectType.AGENT_ENEMY_WIND_SOUL, "Prefabs/EnemyWindSoul"},
		    {GameObjectType.AGENT_ENEMY_WIND_TYPE1, "Prefabs/EnemyWindType1"},
            {GameObjectType.AGENT_ENEMY_WIND_TYPE1B, "Prefabs/EnemyWindType1"},
		    {GameObjectType.AGENT_ENEMY_WIND_TYPE2, "Prefabs/EnemyWindType2"},
            {GameObjectType.AGENT_ENEMY_WIND_TYPE2B, "Prefabs/EnemyWindType2"},
		    {GameObjectType.AGENT_ENEMY_WIND_TYPE3, "Prefabs/EnemyWindType3"},
		    {GameObjectType.AGENT_ENEMY_WIND_BOSS, "Prefabs/EnemyWindBoss"},
		    {GameObjectType.AGENT_ENEMY_WIND_BOSS_PART, "Prefabs/EnemyWindBossPart"},
		    {GameObjectType.AGENT_ENEMY_WIND_BOSS_PHASE1, "Prefabs/EnemyWindBoss_Phase1"},
		    {GameObjectType.AGENT_ENEMY_WIND_BOSS_PHASE2, "Prefabs/EnemyWindBoss_Phase2"},
            {GameObjectType.AGENT_ENEMY_DARK_BOSS, "Prefabs/EnemyDarkBoss"},
		    {GameObjectType.AGENT_ENEMY_DARK_BOSS_PHASE1, "Prefabs/EnemyDarkBoss_Phase1"},
		    {GameObjectType.AGENT_ENEMY_DARK_BOSS_PHASE2, "Prefabs/EnemyDarkBoss_Phase2"},
            {GameObjectType.AGENT_ENEMY_EARTH_BOSS, "Prefabs/EnemyEarthBoss"},
		    {GameObjectType.AGENT_ENEMY_EARTH_BOSS_PHASE1, "Prefabs/EnemyEarthBoss_Phase1"},
		    {GameObjectType.AGENT_ENEMY_EARTH_BOSS_PHASE2, "Prefabs/EnemyEarthBoss_Phase2"},
            {GameObjectType.AGENT_ENEMY_FIRE_BOSS, "Prefabs/EnemyFireBoss"},
		    {GameObjectType.AGENT_ENEMY_FIRE_BOSS_PHASE1, "Prefabs/EnemyFireBoss_Phase1"},
		    {GameObjectType.AGENT_ENEMY_FIRE_BOSS_PHASE2, "Prefabs/EnemyFireBoss_Phase2"},
            {GameObjectType.AGENT_ENEMY_ICE_BOSS, "Prefabs/EnemyIceBoss"},
		    {GameObjectType.AGENT_ENEMY_ICE_BOSS_PHASE1, "Prefabs/EnemyIceBoss_Phase1"},
		    {GameObjectType.AGENT_ENEMY_ICE_BOSS_PHASE2, "Prefabs/EnemyIceBoss_Phase2"},
            {GameObjectType.AGENT_ICEBOSS_EXPLODE, "Prefabs/IceBossExplode"},
            {GameObjectType.AGENT_ENEMY_WATER_BOSS, "Prefabs/EnemyWaterBoss"},
		    {GameObjectType.AGENT_ENEMY_WATER_BOSS_PHASE1, "Prefabs/EnemyWaterBoss_Phase1"},
		    {GameObjectType.AGENT_ENEMY_WATER_BOSS_PHASE2, "Prefabs/EnemyWaterBoss_Phase2"},
		    {GameObjectType.AGENT_ENEMY_MAGMA_BOSS, "Prefabs/EnemyMagmaBoss"},
		    {GameObjectType.AGENT_ENEMY_MAGMA_BOSS_PHASE1, "Prefabs/EnemyMagmaBoss_Phase1"},
		    {GameObjectType.AGENT_ENEMY_MAGMA_BOSS_PHASE2, "Prefabs/EnemyMagmaBoss_Phase2"},
            {GameObjectType.AGENT_ENEMY_MUD_BOSS, "Prefabs/EnemyMudBoss"},
		    {GameObjectType.AGENT_ENEMY_MUD_BOSS_PHASE1, "Prefabs/EnemyMudBoss_Phase1"},
		    {GameObjectType.AGENT_ENEMY_MUD_BOSS_PHASE2, "Prefabs/EnemyMudBoss_Phase2"},
            {GameObjectType.AGENT_ENEMY_MUD_BOSS_LEFT, "Prefabs/EnemyMudBossPartLeft"},
            {GameObjectType.AGENT_ENEMY_MUD_BOSS_RIGHT, "Prefabs/EnemyMudBossPartRight"},
            {GameObjectType.OBSTACLE_MUDBOSS, "Prefabs/Obstacle_MudBoss"},
            {GameObjectType.PROJECTILE_ENEMY_MUD_BOSS, "Prefabs/ProjectileMudBoss"},
            {GameObjectType.AGENT_ENEMY_LIGHTNING_BOSS, "Prefabs/EnemyLightningBoss"},
		    {GameObjectType.AGENT_ENEMY_LIGHTNING_BOSS_PHASE1, "Prefabs/EnemyLightningBoss_Phase1"},
		    {GameObjectType.AGENT_ENEMY_LIGHTNING_BOSS_PHASE2, "Prefabs/EnemyLightningBoss_Phase2"},
            {GameObjectType.AGENT_ENEMY_LIGHTNING_BOSS_PART, "Prefabs/ObstacleIndestructible_LightningRods"},

		    {GameObjectType.AGENT_ENEMY_WATER_TYPE1, "Prefabs/EnemyWater_Simple"},
		    {GameObjectType.AGENT_ENEMY_WATER_TYPE2, "Prefabs/EnemyWater_SmallShooter"},
		    {GameObjectType.AGENT_ENEMY_WATER_TYPE3, "Prefabs/EnemyWater_MedShooter"},
		    {GameObjectType.AGENT_ENEMY_WATER_BOSS_EXPLODE, "Prefabs/EnemyWaterBossExplode"},
            {GameObjectType.AGENT_ENEMY_EARTH_TYPE1, "Prefabs/EnemyEarth_Simple"},
		    {GameObjectType.AGENT_ENEMY_EARTH_TYPE2, "Prefabs/EnemyEarth_Small"},
		    {GameObjectType.AGENT_ENEMY_EARTH_TYPE3, "Prefabs/EnemyEarth_MedShooter"},
            {GameObjectType.AGENT_ENEMY_FIRE_TYPE1, "Prefabs/EnemyFire_Simple"},
		    {GameObjectType.AGENT_ENEMY_FIRE_TYPE2, "Prefabs/EnemyFire_SmallShooter"},
		    {GameObjectType.AGENT_ENEMY_FIRE_TYPE3, "Prefabs/EnemyFire_MedShooter"},
            {GameObjectType.AGENT_ENEMY_ICE_TYPE1, "Prefabs/EnemyIce_Simple"},
		    {GameObjectType.AGENT_ENEMY_ICE_TYPE2, "Prefabs/EnemyIce_SmallShooter"},
		    {GameObjectType.AGENT_ENEMY_ICE_TYPE3, "Prefabs/EnemyIce_MedShooter"},
            {GameObjectType.AGENT_ENEMY_MUD_TYPE1, "Prefabs/EnemyMud_Simple"},
		    {GameObjectType.AGENT_ENEMY_MUD_TYPE2, "Prefabs/EnemyMud_SmallShooter"},
		    {GameObjectType.AGENT_ENEMY_MUD_TYPE3, "Prefabs/EnemyMud_MedShooter"},
            {GameObjectType.AGENT_ENEMY_MAGMA_TYPE1, "Prefabs/EnemyMagma_Simple"},
		    {GameObjectType.AGENT_ENEMY_MAGMA_TYPE2, "Prefabs/EnemyMagma_LavaTrailer"},
		    {GameObjectType.AGENT_ENEMY_MAGMA_TYPE3, "Prefabs/EnemyMagma_SpreadShooter"},
            {GameObjectType.AGENT_ENEMY_LIGHTNING_TYPE1, "Prefabs/EnemyLightning_Simple"},
		    {GameObjectType.AGENT_ENEMY_LIGHTNING_TYPE2, "Prefabs/EnemyLightning_SmallShooter"},
		    {GameObjectType.AGENT_ENEMY_LIGHTNING_TYPE3, "Prefabs/EnemyLightning_BeamShooter"},
            {GameObjectType.AGENT_ENEMY_DARK_TYPE1, "Prefabs/EnemyDark_SimpleShooter"},
            {GameObjectType.AGENT_ENEMY_PLAYER, "Prefabs/EnemyPlayer"},
            {GameObjectType.AGENT_ENEMY_PLAYER2, "Prefabs/EnemyPlayer_Advanced"},
            {GameObjectType.AGENT_ENEMY_EXPLODE, "Prefabs/EnemyExplode"},

            {GameObjectType.AGENT_PLAYER_WIND, "Prefabs/AgentPlayer"},
		    {GameObjectType.AGENT_PLAYER_DEAD, "Prefabs/AgentPlayerDead"},
		    {GameObjectType.AGENT_PLAYER_DYING, "Prefabs/AgentPlayerEffectDeath"},
		    {GameObjectType.AGENT_PLAYER_REVIVING, "Prefabs/AgentPlayerEffectRevival"},
		    {GameObjectType.AGENT_PLAYER_DARK_BURST_FRONT, "Prefabs/AgentPlayerEffectBreakFront"},
		    {GameObjectType.AGENT_PLAYER_DARK_BURST_BACK, "Prefabs/AgentPlayerEffectBreakBack"},
            {GameObjectType.AGENT_PLAYER_DARK_BURST_BACK_MAGMA, "Prefabs/AgentPlayerEffectBreakBackMagma"},

            {GameObjectType.AGENT_ENEMY_CRYSTAL, "Prefabs/EnemyCrystal"},
            {GameObjectType.AGENT_ENEMY_CRYSTAL_MED, "Prefabs/EnemyCrystal_Medium"},
            {GameObjectType.AGENT_ENEMY_CRYSTAL_AIR, "Prefabs/EnemyCrystal_Large"},
		    {GameObjectType.AGENT_ENEMY_CRYSTAL_FIRE, "Prefabs/EnemyCrystal_Large"},
		    {GameObjectType.AGENT_ENEMY_CRYSTAL_EARTH, "Prefabs/EnemyCrystal_Large"},
		    {GameObjectType.AGENT_ENEMY_CRYSTAL_WATER, "Prefabs/EnemyCrystal_Large"},
            {GameObjectType.AGENT_ENEMY_CRYSTAL_MUD, "Prefabs/EnemyCrystal_Large"},
		    {GameObjectType.AGENT_ENEMY_CRYSTAL_MAGMA, "Prefabs/EnemyCrystal_Large"},
		    {GameObjectType.AGENT_ENEMY_CRYSTAL_ZAP, "Prefabs/EnemyCrystal_Large"},
		    {GameObjectType.AGENT_ENEMY_CRYSTAL_ICE, "Prefabs/EnemyCrystal_Large"},
            
            {GameObjectType.OBSTACLE_ENEMY_CRYSTAL_LARGE, "Prefabs/Obstacle_CrystalBaseLarge"},

		    {GameObjectType.AGENT_ENEMY_CRYSTAL_DARK, "Prefabs/EnemyCrystalDark"},
		    
		    {GameObjectType.OBSTACLE_BUSH, "Prefabs/ObstacleDestructible"},
		    {GameObjectType.OBSTACLE_TREE, "Prefabs/PropTree"},
		    {GameObjectType.OBSTACLE_ROCK, "Prefabs/PropStone"},
		    
		    {GameObjectType.OBSTACLE_WIND_HURRICANE, "Prefabs/ObstacleIndestructibleDamaging_WindHurricane"},
		    {GameObjectType.OBSTACLE_FIRE_HURRICANE, "Prefabs/ObstacleIndestructibleDamaging_FireHurricane"},
		    {GameObjectType.OBSTACLE_TORNADO, "Prefabs/ObstacleIndestructibleDamaging_WindHurricane"},
		    {GameObjectType.OBSTACLE_CRYSTAL_UNUSED, "Prefabs/EnemyCrystalObstacle"},
		    {GameObjectType.OBSTACLE_CRYSTAL_BASE, "Prefabs/Obstacle_CrystalBase"},
		    
		    {GameObjectType.OBSTACLE_DESTRUCTIBLE_MUCK, "Prefabs/ObstacleDestructibleDamaging_Muck"},
		    {GameObjectType.OBSTACLE_DESTRUCTIBLE_MAGMA, "Prefabs/ObstacleDestructibleDamaging_Magma"},
		    {GameObjectType.OBSTACLE_DESTRUCTIBLE_WINDENEMY, "Prefabs/ObstacleDestructibleDamaging_WindEnemy"},
            {GameObjectType.OBSTACLE_DESTRUCTIBLE_WINDENEMY2, "Prefabs/ObstacleDestructibleDamaging_WindEnemy2"},
            {GameObjectType.OBSTACLE_DESTRUCTIBLE_FLAMES, "Prefabs/ObstacleDestructibleDamaging_Flames"},
            {GameObjectType.OBSTACLE_DESTRUCTIBLE_EARTHBOSS, "Prefabs/ObstacleDestructible_EarthBoss"},
            {GameObjectType.OBSTACLE_EARTHBOSS_SHADOW, "Prefabs/Obstacle_EarthBoss_Shadow"},
            {GameObjectType.OBSTACLE_EARTHBOSS_INVERSESHADOW, "Prefabs/Obstacle_EarthBoss_InverseShadow"},
		    {GameObjectType.OBSTACLE_ICESHARD, "Prefabs/ObstacleIndestructibleDamaging_IceShards"},
            {GameObjectType.OBSTACLE_ICICLE_1, "Prefabs/Obstacle_IceBoss_Icicle_1"},
            {GameObjectType.OBSTACLE_ICICLE_2, "Prefabs/Obstacle_IceBoss_Icicle_2"},
            {GameObjectType.OBSTACLE_ICICLE_3, "Prefabs/Obstacle_IceBoss_Icicle_3"},
		    {GameObjectType.OBSTACLE_HOLE, "Prefabs/ObstacleIndestructibleDamaging_Pit"},
		    {GameObjectType.OBSTACLE_HOLE_WATER, "Prefabs/ObstacleIndestructibleDamaging_Pit_Water"},
            {GameObjectType.OBSTACLE_COVERED_PIT, "Prefabs/Obstacle_Covered_Pit"},
            {GameObjectType.OBSTACLE_MAGMA_GEYSER, "Prefabs/Obstacle_Magma_Geyser"},
            {GameObjectType.OBSTACLE_MAGMA_GEYSER_HOMING, "Prefabs/Obstacle_Magma_Geyser_Homing"},
            {GameObjectType.OBSTACLE_STEAM_GEYSER, "Prefabs/Obstacle_Steam_Geyser"},
            {GameObjectType.OBSTACLE_MAGMA_GEYSER_ALT, "Prefabs/Obstacle_Magma_Geyser_Alt"},
            {GameObjectType.OBSTACLE_STEAM_GEYSER_ALT, "Prefabs/Obstacle_Steam_Geyser_Alt"},

            {GameObjectType.OBSTACLE_DARKBOSS_SHROUD, "Prefabs/Obstacle_DarkBoss_Shroud"},
            {GameObjectType.OBSTACLE_MUD_FREEZING, "Prefabs/Obstacle_Mud_Freezer"},
            {GameObjectType.OBSTACLE_MAGMA_GEYSER_BURST, "Prefabs/Obstacle_Magma_Burst"},
            {GameObjectType.OBSTACLE_STEAM_GEYSER_BURST, "Prefabs/Obstacle_Steam_Burst"},
            {GameObjectType.OBSTACLE_GROUND_CRACK, "Prefabs/Obstacle_Ground_Crack"},

            {GameObjectType.COLLECTIBLE_SOUL, "Prefabs/CollectibleSoul"},
		    {GameObjectType.COLLECTIBLE_GOLD_MED, "Prefabs/CollectibleElemateria_Med"},
		    {GameObjectType.COLLECTIBLE_GOLD_LARGE, "Prefabs/CollectibleElemateria_Large"},
		    {GameObjectType.COLLECTIBLE_GOLD_SMALL, "Prefabs/CollectibleElemateria_Small"},
		    
		    {GameObjectType.PROJECTILE, "Prefabs/Projectile"},
		    {GameObjectType.PROJECTILE_ENEMY_WIND, "Prefabs/ProjectileWindEnemy"},
            {GameObjectType.PROJECTILE_ENEMY_WIND_BIG, "Prefabs/ProjectileWindEnemyBig"},
		    {GameObjectType.PROJECTILE_ENEMY_WIND_BOSS, "Prefabs/ProjectileWindEnemyBoss"},
            {GameObjectType.PROJECTILE_ENEMY_LIGHTNING_BEAM_HEAD, "Prefabs/ProjectileLightningEnemy_BeamHead"},
            {GameObjectType.PROJECTILE_ENEMY_LIGHTNING_BEAM_BODY, "Prefabs/ProjectileLightningEnemy_BeamBody"},
            {GameObjectType.PROJECTILE_ENEMY_LIGHTNING_BEAM, "Prefabs/ProjectileLightningEnemy_BeamStarter"},
            {GameObjectType.PROJECTILE_ENEMY_FREEZING, "Prefabs/ProjectileIceEnemy_Freezing"},
            {GameObjectType.PROJECTILE_ENEMY_MUD_FREEZER, "Prefabs/ProjectileMudEnemy_Freezing"},
            
            {GameObjectType.PROJECTILE_ENEMY_ICE, "Prefabs/ProjectileIceEnemy"},
		    {GameObjectType.PROJECTILE_ENEMY_WATER, "Prefabs/ProjectileWaterEnemy"},
		    {GameObjectType.PROJECTILE_ENEMY_WATER_HOPPING, "Prefabs/ProjectileWaterEnemyHopping"},
		    {GameObjectType.PROJECTILE_ENEMY_WATER_EXPLODE, "Prefabs/ProjectileWaterEnemyExplode"},
            {GameObjectType.PROJECTILE_ENEMY_MUD_SPAWNER, "Prefabs/ProjectileMud_SimpleSpawner"},
		    {GameObjectType.PROJECTILE_ENEMY_EARTH_TREMOR, "Prefabs/ProjectileEarthEnemyTremor"},
		    {GameObjectType.PROJECTILE_ENEMY_MAGMA_SPAWNER, "Prefabs/ProjectileMagma_SimpleSpawner"},
		    {GameObjectType.PROJECTILE_ENEMY_MAGMA, "Prefabs/ProjectileMagmaEnemy"},
            {GameObjectType.PROJECTILE_ENEMY_FIRE, "Prefabs/ProjectileFireEnemy_Shot"},
            {GameObjectType.PROJECTILE_ENEMY_LIGHTNING, "Prefabs/ProjectileLightningEnemy"},
            {GameObjectType.PROJECTILE_ENEMY_FIRE_EXPLODE, "Prefabs/ProjectileFireEnemy_Explode"},
            {GameObjectType.PROJECTILE_ENEMY_FIRE_BOSS, "Prefabs/ProjectileFireEnemy_Boss"},

            {GameObjectType.PROJECTILE_ENEMY_DARK_BOSS, "Prefabs/ProjectileDarkEnemyBoss"},
            {GameObjectType.PROJECTILE_ENEMY_DARK, "Prefabs/ProjectileDarkEnemy"},
            {GameObjectType.PROJECTILE_ENEMY_LIGHTNING_BOSS, "Prefabs/ProjectileEnemy_LightningBoss"},
            {GameObjectType.PROJECTILE_ENEMY_ICE_BOSS, "Prefabs/ProjectileIceEnemy_Boss"},
            {GameObjectType.PROJECTILE_ENEMY_ICE_BOSSEXPLODE, "Prefabs/ProjectileIceEnemy_BossExplode"},

            {GameObjectType.PROJECTILE_ENEMY_ORB_AIR, "Prefabs/ProjectileWindEnemyOrb"},
		    {GameObjectType.PROJECTILE_ENEMY_ORB_EARTH, "Prefabs/ProjectileEarthEnemyOrb"},
		    {GameObjectType.PROJECTILE_ENEMY_ORB_FIRE, "Prefabs/ProjectileFireEnemyOrb"},
		    {GameObjectType.PROJECTILE_ENEMY_ORB_WATER, "Prefabs/ProjectileWaterEnemyOrb"},
            
            {GameObjectType.PROJECTILE_PLAYER_DARK_BREAK, "Prefabs/ProjectileBurstDot"},
            {GameObjectType.PROJECTILE_PLAYER_DARK, "Prefabs/ProjectileDarkDot"},
            {GameObjectType.PROJECTILE_PLAYER_FIRE, "Prefabs/ProjectileFireDot"},
            {GameObjectType.PROJECTILE_PLAYER_WIND, "Prefabs/ProjectileWindDot"},
		    {GameObjectType.PROJECTILE_PLAYER_WATER, "Prefabs/ProjectileWaterDot"},
		    {GameObjectType.PROJECTILE_PLAYER_WATERBURST, "Prefabs/ProjectileWaterDotBurst"},
		    {GameObjectType.PROJECTILE_PLAYER_WATERTARGET, "Prefabs/ProjectileWaterDotTarget"},
		    {GameObjectType.PROJECTILE_PLAYER_EARTH, "Prefabs/ProjectileEarthDot"},
		    {GameObjectType.PROJECTILE_PLAYER_ICE, "Prefabs/ProjectileIceDot"},
		    {GameObjectType.PROJECTILE_PLAYER_ICE_SHATTER, "Prefabs/ProjectileIceDot_Shatter"},
		    {GameObjectType.PROJECTILE_PLAYER_MUD, "Prefabs/ProjectileMudDot"},
		    {GameObjectType.PROJECTILE_PLAYER_MAGMA, "Prefabs/ProjectileMagmaDot"},
		    {GameObjectType.PROJECTILE_PLAYER_LIGHTNING, "Prefabs/ProjectileLightningDot"},
            {GameObjectType.PROJECTILE_PLAYER_LIGHTNING_AURA, "Prefabs/ProjectileLightningAuraDot"},
            {GameObjectType.PROJECTILE_PLAYER_LIGHTNING_BREAK, "Prefabs/ProjectileLightningDotBurst"},
            
		    {GameObjectType.PROJECTILE_PLAYER_WIND_BREAK, "Prefabs/ProjectileWindDotBurst"},
		    {GameObjectType.PROJECTILE_PLAYER_FIRE_BREAK, "Prefabs/ProjectileFireDotBurst"},
		    {GameObjectType.PROJECTILE_PLAYER_MAGMA_BREAK, "Prefabs/ProjectileMagmaDotBurst"},
		    {GameObjectType.PROJECTILE_PLAYER_MUD_BREAK, "Prefabs/ProjectileMudDotBurst"},
		    {GameObjectType.PROJECTILE_PLAYER_WATER_BREAK, "Prefabs/ProjectileWaterDotBreak"},
		    {GameObjectType.PROJECTILE_PLAYER_EARTH_BREAK, "Prefabs/ProjectileEarthDotBreak"},
		    {GameObjectType.PROJECTILE_PLAYER_WATERBURST_BREAK, "Prefabs/ProjectileWaterDotBurstBreak"},
            {GameObjectType.AGENT_PLAYER_WATER_BREAK_DARKLET, "Prefabs/AgentPlayerWaterBurstDarklet"},

            {GameObjectType.PROJECTILE_BOSSRUSH_DASH, "Prefabs/ProjectileBossRushDash"},
		    {GameObjectType.BOSSRUSH_DASH_MOTION_LINES, "Prefabs/BossRushMotionLines"},
		    
		    {GameObjectType.SWITCH_PROXIMITY_POWER, "Prefabs/ChargerSwitchCrystal"},
            {GameObjectType.SWITCH_CHARGER_POWER, "Prefabs/ChargerGroup"},
            
            {GameObjectType.SWITCH_PROXIMITY_REVIVE, "Prefabs/ChargerSwitchCrystalRevive"},
		    {GameObjectType.SWITCH_CHARGER_REVIVE, "Prefabs/ChargerGroupRevive"},
		    
		    {GameObjectType.SWITCH_PROXIMITY_SHIELD, "Prefabs/ChargerSwitchCrystalShield"},
		    {GameObjectType.SWITCH_CHARGER_SHIELD, "Prefabs/ChargerGroupShield"},
		    {GameObjectType.SWITCH_DESTROYED, "Prefabs/ChargerEffectDestroy"},
            {GameObjectType.SWITCH_LOADER, "Prefabs/PowerChargerBar"},
		    {GameObjectType.CHARGER_LINEMESH, "Prefabs/ChargerLine"},
            {GameObjectType.PROP_MULTIPLIER_TEXT, "Prefabs/PropMultiplierText"}
        };
    }

    /// <summary>
    /// Coroutine that builds the pools. It must be started with StartCoroutine, and it yields until
    /// the asset bundles report HasLoaded because pool creation may load prefabs from them.
    /// </summary>
    public IEnumerator InitPools()
    {
        yield return new WaitUntil(() => DDAssetBundleManager.Instance.HasLoaded);

        // A fresh PoolManager replaces any previous one, which is how pools come back after
        // CleanUp.
        poolManager = new PoolManager();

        // The index i is cast to an element and also indexes both PoolSettings arrays. Those
        // arrays therefore need at least nine entries, ordered to match
        // ComponentSettings.EnumElements.
        for (int i = 0; i < 9; ++i)
        {
            ComponentSettings.EnumElements currElem = (ComponentSettings.EnumElements)i;

            // Pre-pooling is skipped for any element whose team total damage is zero or less, so
            // pools exist only for elements the team can actually fire.
            if (DarkletTeamManager.Instance.GetTotalDamage(currElem) > 0)
            {
                // For each element, entry 0 and entry 1 of these rows give a projectile type and
                // its pool size.
                GameObjectType[] projectileTypes = PoolSettings.PlayerProjectilePrePoolTypes[i];
                int[] projectileAmounts = PoolSettings.PlayerProjectilePrePoolAmounts[i];

                for (int j = 0; j < 2; ++j) //only two vars, hero projectile and dot amounts
                {
                    // A zero or negative amount means no pool is created here. That type can still
                    // be pooled later, because GetNextInPool builds a one-object pool on demand.
                    if (projectileAmounts[j] > 0)
                    {
                        poolManager.InitPool(projectileTypes[j], projectileAmounts[j]);
                    }
                }

                if (currElem == ComponentSettings.EnumElements.Ice)
                {
                    // The shatter pool is sized at twice the element's first projectile amount.
                    // For example, an amount of 20 yields 40 shatter objects.
                    poolManager.InitPool(GameObjectType.PROJECTILE_PLAYER_ICE_SHATTER, projectileAmounts[0] * 2);
                }
                else if (currElem == ComponentSettings.EnumElements.Lightning)
                {
                    // Lightning and Water get fixed extra pools instead of sizes taken from
                    // PoolSettings.
                    poolManager.InitPool(GameObjectType.PROJECTILE_PLAYER_LIGHTNING_AURA, 12);
                }
                else if (currElem == ComponentSettings.EnumElements.Water)
                {
                    poolManager.InitPool(GameObjectType.PROJECTILE_PLAYER_WATERBURST, 12);
                    poolManager.InitPool(GameObjectType.PROJECTILE_PLAYER_WATERTARGET, 12);
                    // Only one WATERBURST_BREAK object is pre-pooled.
                    poolManager.InitPool(GameObjectType.PROJECTILE_PLAYER_WATERBURST_BREAK, 1);
                }
            }
        }

        // ResetPools and the asset unload are deferred until the end of the current frame.
        yield return new WaitForEndOfFrame();

        // Every pool is put back into its reset state once all pools have been created.
        ResetPools();
        // Releases loaded assets that nothing references any more after pool setup.
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// Forwards to PoolManager.ResetAll, which resets every pool that exists; it requires InitPools
    /// to have created poolManager.
    /// </summary>
    public void ResetPools()
    {
        poolManager.ResetAll();
    }

    /// <summary>
    /// Whether a type is pooled depends only on its presence in PoolSettings.PooledTypes, not on
    /// whether a pool has been built for it yet.
    /// </summary>
    public bool IsPooled(GameObjectType gameObjectType)
    {
        return poolManager.IsPooled(gameObjectType);
    }

    /// <summary>
    /// Looks the type up in the path table. An unknown type returns string.Empty, and a debug build
    /// also logs an error, so callers do not throw on an unknown type.
    /// </summary>
    public string GetPrefabPath(GameObjectType type)
    {
        string path;
        if (m_goPrefabString.TryGetValue(type, out path))
        {
            return path;
        }

        if (Debug.isDebugBuild) { Debug.LogError("Game Object Type " + type + " does not have a valid prefab path!"); }
        return string.Empty;
    }

    /// <summary>
    /// Sends SYS_ENABLE through the object's ComponentMessenger, so whatever listens to that
    /// message handles the enabling.
    /// </summary>
    public void EnableObject(GameObject gameObject)
    {
        Publish(gameObject, ComponentMessages.SYS_ENABLE);
    }

    /// <summary>
    /// Sends SYS_DISABLE through the object's ComponentMessenger; the object's own listeners do the
    /// disabling.
    /// </summary>
    public void DisableObject(GameObject gameObject)
    {
        Publish(gameObject, ComponentMessages.SYS_DISABLE);
    }

    //Must create the gameobject then initialize it before returning back
    public GameObject CreateGameObject(GameObjectType gameObjectType, bool bForceNoPool = false)
    {
        // CreateGameObject returns a ready object by one of two routes. A pooled type takes the
        // next object from its pool. Any other type, or a call with bForceNoPool, clones the
        // cached template. The template is loaded from the asset bundle on the first request for
        // that type and reused after that.
        GameObject newGob;
        // A new offset list is built on every call, so two obstacles created one after another do
        // not start from the same list object.
        List<Vector3> polyOSet = new List<Vector3>();

        // The assignment inside the if relies on Unity's implicit GameObject-to-bool test. A null
        // return from GetFromCache, meaning the type is not cached yet, falls through to the load
        // branch.
        if (!IsPooled(gameObjectType) || bForceNoPool)
        {
            // If it is not pooled, this takes a while
            if (newGob = GetFromCache(gameObjectType))
            { }
            else
            {
                // The loaded prefab is stored as a deactivated template. The following
                // GetFromCache then clones it and activates the clone, so the template itself is
                // never handed out.
                AddToCache(gameObjectType, DDAssetBundleManager.Instance.LoadAssetFromBundle<GameObject>(GetPrefabPath(gameObjectType)));
                newGob = GetFromCache(gameObjectType);
            }
        }
        else
        {
            // Initialize component appropriately
            newGob = poolManager.GetNextInPool(gameObjectType);
            // An empty pool yields null. The call then repeats with bForceNoPool set, which skips
            // the pool branch, so the recursion stops after one level and the caller still gets a
            // fresh clone.
            if (newGob == null)
            {
                return CreateGameObject(gameObjectType, true);
            }
        }
        // The type tag is what DestroyGameObject later reads. An object created without it would
        // be destroyed instead of returned to its pool.
        AddAttribute(newGob, AttributeKeys.OBJECT_TYPE, gameObjectType);

        switch (gameObjectType)
        {
            // These two variants share the TYPE1 and TYPE2 prefabs, so setting MovementSpeed to 7
            // here is what makes them differ. Their prefab needs a ComponentEnemyController.
            case GameObjectType.AGENT_ENEMY_WIND_TYPE1B:
            case GameObjectType.AGENT_ENEMY_WIND_TYPE2B:
                newGob.GetComponent<ComponentEnemyController>().MovementSpeed = 7;
                break;

            case GameObjectType.OBSTACLE_HOLE:
            case GameObjectType.OBSTACLE_HOLE_WATER:
            case GameObjectType.OBSTACLE_FIRE_HURRICANE:
            case GameObjectType.OBSTACLE_WIND_HURRICANE:
            case GameObjectType.OBSTACLE_BUSH:
                // These four points form a slightly skewed square spanning x from -6 to 6 and y
                // from -6 to 5. Each Vector3 is built from two arguments, so z is 0.
                polyOSet.Add(new Vector3(-6, 5));
                polyOSet.Add(new Vector3(5, 5));
                polyOSet.Add(new Vector3(6, -6));
                polyOSet.Add(new Vector3(-5, -6));

                ObstacleManager.Instance.PolygonOffSet(newGob, polyOSet);
                // The radius of 8 is set together with the polygon for holes, hurricanes and
                // bushes.
                ObstacleManager.Instance.SetObstacleRadius(newGob, 8);
                break;

            case GameObjectType.OBSTACLE_MAGMA_GEYSER:
            case GameObjectType.OBSTACLE_STEAM_GEYSER:
            case GameObjectType.OBSTACLE_MAGMA_GEYSER_ALT:
            case GameObjectType.OBSTACLE_STEAM_GEYSER_ALT:
                // The geyser shape follows the same skewed pattern at about twice the size,
                // spanning x from -12 to 12 and y from -12 to 10, with a radius of 15.
                polyOSet.Add(new Vector3(-12, 10));
                polyOSet.Add(new Vector3(10, 10));
                polyOSet.Add(new Vector3(12, -12));
                polyOSet.Add(new Vector3(-10, -12));

                ObstacleManager.Instance.PolygonOffSet(newGob, polyOSet);
                ObstacleManager.Instance.SetObstacleRadius(newGob, 15);
                break;

            case GameObjectType.OBSTACLE_TREE:
                // Trees get a five-point outline spanning x from -55 to 55 and y from -45 to 50,
                // with a radius of 30.
                polyOSet.Add(new Vector3(-10, 50));
                polyOSet.Add(new Vector3(-55, 10));
                polyOSet.Add(new Vector3(-30, -45));
                polyOSet.Add(new Vector3(30, -45));
                polyOSet.Add(new Vector3(55, 10));

                ObstacleManager.Instance.PolygonOffSet(newGob, polyOSet);
                ObstacleManager.Instance.SetObstacleRadius(newGob, 30);
                break;

            case GameObjectType.OBSTACLE_ROCK:
                // Rocks get a six-point outline with points at x of ±13 on the centre line, giving
                // a radius of 10.
                polyOSet.Add(new Vector3(-9, 9));
                polyOSet.Add(new Vector3(9, 9));
                polyOSet.Add(new Vector3(13, 0));
                polyOSet.Add(new Vector3(9, -9));
                polyOSet.Add(new Vector3(-9, -9));
                polyOSet.Add(new Vector3(-13, 0));

                ObstacleManager.Instance.PolygonOffSet(newGob, polyOSet);
                ObstacleManager.Instance.SetObstacleRadius(newGob, 10);
                break;

            case GameObjectType.OBSTACLE_CRYSTAL_UNUSED:
                // OBSTACLE_CRYSTAL_UNUSED uses exactly the tree's outline and radius of 30.
                polyOSet.Add(new Vector3(-10, 50));
                polyOSet.Add(new Vector3(-55, 10));
                polyOSet.Add(new Vector3(-30, -45));
                polyOSet.Add(new Vector3(30, -45));
                polyOSet.Add(new Vector3(55, 10));

                ObstacleManager.Instance.PolygonOffSet(newGob, polyOSet);
                ObstacleManager.Instance.SetObstacleRadius(newGob, 30);
                break;

            // All other types are returned without obstacle geometry.
            default:
                break;
        }

        return newGob;
    }

    /// <summary>
    /// DestroyGameObject sends an object back to its type's pool when the object carries an
    /// OBJECT_TYPE tag and that type is pooled. In every other case it destroys the object through
    /// Unity.
    /// </summary>
    public void DestroyGameObject(GameObject markedGameObject)
    {

        // Return gameObjects back into the poolManager if possible.
        if (markedGameObject == null)
        {
            // Unity's overloaded == also treats an already destroyed object as null, so passing a
            // destroyed object ends here with a warning.
            Debug.LogWarning("Null object was marked for destruction");
            return;
        }

        Attribute<GameObjectType> gameObjectType = GetAttribute<GameObjectType>(markedGameObject, AttributeKeys.OBJECT_TYPE);
        // A missing tag is only reported in debug builds, and the object then falls through to
        // real destruction below.
        if (gameObjectType == null && Debug.isDebugBuild) { Debug.LogWarning(markedGameObject.name + " does not have an object type attribute!"); }

        if (gameObjectType != null && IsPooled(gameObjectType.Value))
        {
            // If no pool exists yet for the type, ReturnToPool creates an empty one to receive the
            // object.
            poolManager.ReturnToPool(gameObjectType.Value, markedGameObject);
        }
        else
        {
            DestroyObject(markedGameObject);
        }
    }

    public void Publish(GameObject owner, ComponentMessages msg)
    {
        // The owner must carry a ComponentMessenger; otherwise GetComponent returns null and the
        // call throws.
        owner.GetComponent<ComponentMessenger>().Publish(msg);
    }

    public void SetAttribute<T>(GameObject owner, AttributeKeys key, T updatedValue)
    {
        // This and the other attribute helpers all require a ComponentAttributes component on the
        // owner.
        ComponentAttributes compAtt = owner.GetComponent<ComponentAttributes>();
        compAtt.SetAttribute<T>(key, updatedValue);
    }

    public Attribute<T> AddAttribute<T>(GameObject owner, AttributeKeys key, T initialValue)
    {
        ComponentAttributes compAtt = owner.GetComponent<ComponentAttributes>();
        // The Attribute object that ComponentAttributes creates is returned to the caller.
        return compAtt.AddAttribute<T>(key, initialValue);
    }

    public Attribute<T> GetAttribute<T>(GameObject owner, AttributeKeys key)
    {
        ComponentAttributes compAtt = owner.GetComponent<ComponentAttributes>();
        // The result is whatever ComponentAttributes holds for the key; DestroyGameObject treats a
        // null result as an untagged object.
        return compAtt.GetAttribute<T>(key);
    }

    public ComponentAttributes GetAttributes(GameObject owner)
    {
        // Returns null when the owner has no ComponentAttributes.
        return owner.GetComponent<ComponentAttributes>();
    }

    private GameObject GetFromCache(GameObjectType gameObjectType)
    {
        GameObject prefabObject;

        // Only types that have been through AddToCache are found here. An uncached type returns
        // null, which tells CreateGameObject to load the prefab first.
        if (m_goCache.TryGetValue(gameObjectType, out prefabObject))
        {
            // The clone copies the template's inactive state, so it has to be activated explicitly
            // before it is returned.
            GameObject newGameObject = Instantiate(prefabObject) as GameObject;
            newGameObject.SetActive(true);
            return newGameObject;
        }

        return null;
    }

    #region DataComponents
    // Returns a List<GameObjectType> that contains all the obstacles
    public List<GameObjectType> GetObstacleList()
    {
        // The list holds every GameObjectType value from 201 to 232, which is 32 entries, cast
        // straight from integers. Its correctness depends on how the enum is numbered.
        List<GameObjectType> obstacles = new List<GameObjectType>();

        for (int type = 201; type <= 232; type++)
        {
            obstacles.Add((GameObjectType)type);
        }

        return obstacles;
    }

    // Returns a String array that contains all the obstacles
    public string[] GetObstacleArray()
    {
        // GetObstacleArray turns the obstacle list into enum names for display.
        // System.Enum.GetName returns null for any integer in the range that has no matching enum
        // member, so such entries come back as null.
        List<GameObjectType> obstacles = GetObstacleList();

        // The array is sized from the list count, currently 32, so the two stay the same length.
        string[] array = new string[obstacles.Count];

        for (int i = 0; i < obstacles.Count; i++)
        {
            array[i] = System.Enum.GetName(typeof(GameObjectType), obstacles[i]);
        }

        return array;
    }

    // Returns a List<GameObjectType> that contains all the agents
    public List<GameObjectType> GetAgentList()
    {
        // GetAgentList collects two integer ranges: 1011 to 1042 gives 32 values and 701 to 743
        // gives 43, for 75 values in all before the two exclusions below.
        List<GameObjectType> agents = new List<GameObjectType>();

        for (int type = 1011; type <= 1042; type++)
        {
            agents.Add((GameObjectType)type);
        }

        for (int type = 701; type <= 743; type++)
        {
            agents.Add((GameObjectType)type);
        }

        // List.Remove drops only the first match and does nothing if the value is absent. If both
        // values lie in the ranges, the result has 73 entries.
        agents.Remove(GameObjectType.AGENT_ENEMY_CRYSTAL_DARK);
        agents.Remove(GameObjectType.AGENT_ENEMY_WIND_BOSS_PART);

        return agents;
    }

    // Returns a string array that contains all the agents
    public string[] GetAgentArray()
    {
        // GetAgentArray turns the agent list into enum names. As with obstacles, an undefined
        // integer in the ranges becomes a null string.
        List<GameObjectType> agents = GetAgentList();

        string[] array = new string[agents.Count];

        for (int i = 0; i < agents.Count; i++)
        {
            array[i] = System.Enum.GetName(typeof(GameObjectType), agents[i]);
        }

        return array;
    }
    #endregion

    /// <summary>
    /// The cache is filled only from CreateGameObject. Dictionary.Add throws if the type is already
    /// cached, which CreateGameObject avoids by checking the cache first.
    /// </summary>
    private void AddToCache(GameObjectType gameObjectType, GameObject cacheObject)
    {
        m_goCache.Add(gameObjectType, cacheObject);
        // The template is deactivated so it stays inert in the scene and every clone starts
        // inactive until GetFromCache activates it.
        cacheObject.SetActive(false);
    }

    /// <summary>
    /// CleanUp empties both the prefab cache and the pools, then asks Unity and the .NET runtime to
    /// release memory. Afterwards the next non-pooled request reloads its prefab from the bundle.
    /// </summary>
    public void CleanUp()
    {
        m_goCache.Clear();
        // PoolManager.CleanUp also destroys the "Pools" container; InitPools is what builds a new
        // manager.
        poolManager.CleanUp();
        Resources.UnloadUnusedAssets(); 
        System.GC.Collect();
    }

    /// <summary>
    /// Unlike GetPrefabPath, this uses the indexer directly, so an unmapped type throws
    /// KeyNotFoundException instead of returning an empty string.
    /// </summary>
    public string GetPrefabString(GameObjectType type)
    {
        return m_goPrefabString[type];
    }

    #region PoolManager
    /// <summary>
    /// PoolManager owns one ObjectPool per type. Each pool's objects are parented under a per-type
    /// container, and all the containers sit under a single "Pools" root object.
    /// </summary>
    private sealed class PoolManager
    {
        private GameObject m_poolContainer;
        private Dictionary<GameObjectType, ObjectPool> m_objectPools;

        public PoolManager()
        {
            // Creating the manager creates the "Pools" root object in the active scene at once.
            m_poolContainer = new GameObject("Pools");
            m_objectPools = new Dictionary<GameObjectType, ObjectPool>();
        }

        public bool IsPooled(GameObjectType gameObjectType)
        {
            // IsPooled asks the static PooledTypes collection, so a type counts as pooled even
            // before a pool exists for it.
            return PoolSettings.PooledTypes.Contains(gameObjectType);
        }

        public GameObject GetNextInPool(GameObjectType type)
        {
            ObjectPool pool = null;
            if (!m_objectPools.TryGetValue(type, out pool))
            {
                // A type requested before any pool exists gets a pool of size 1, created lazily.
                pool = InitPool(type, 1);
            }
            // GetNext may return null; CreateGameObject handles that by building an unpooled
            // clone.
            return pool.GetNext();
        }

        public void ReturnToPool(GameObjectType type, GameObject gob)
        {
            ObjectPool pool = null;
            if (!m_objectPools.TryGetValue(type, out pool))
            {
                // A pool of size 0 is created lazily when an object is returned before any pool
                // exists for its type.
                pool = InitPool(type, 0);
            }
            pool.Return(gob);
        }

        public ObjectPool InitPool(GameObjectType type, int size)
        {
            // Each pool gets its own container named after the type, which keeps pooled objects
            // grouped in the hierarchy.
            GameObject container = new GameObject(type.ToString());
            container.transform.parent = m_poolContainer.transform;
            // The indexer replaces any existing pool for the type, so calling InitPool twice for
            // one type leaves only the newer pool reachable through this dictionary.
            m_objectPools[type] = new ObjectPool(type, container, size);
            return m_objectPools[type];
        }

        public void ResetAll()
        {
            // ResetAll calls Reset on every pool in the dictionary; what Reset does is up to
            // ObjectPool.
            foreach (KeyValuePair<GameObjectType, ObjectPool> pair in m_objectPools)
            {
                pair.Value.Reset();
            }
        }

        public void CleanUp()
        {
            foreach (KeyValuePair<GameObjectType, ObjectPool> pair in m_objectPools)
            {
                pair.Value.CleanUp();
            }
            // After the dictionary is nulled, this PoolManager can no longer be used; the owner
            // must create a new one through InitPools.
            m_objectPools = null;
            // Destroying the root also destroys all per-type containers and the pooled objects
            // parented under them, at Unity's end-of-frame destruction.
            GameObject.Destroy(m_poolContainer);
        }
    }
    #endregion

    /// <summary>
    /// Serializable so Unity can show and save instances inside the levelLoadData list in the
    /// inspector.
    /// </summary>
    [System.Serializable]
    public class LevelLoadData
    {
        /// <summary>
        /// Serialized list of object types for this entry.
        /// </summary>
        [SerializeField]
        public List<GameObjectType> loadType;
        /// <summary>
        /// Serialized list of counts for this entry.
        /// </summary>
        [SerializeField]
        public List<int> loadCount;
    }
}
