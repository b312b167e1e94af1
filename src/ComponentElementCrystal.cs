/*
 * Drives an elemental crystal, or its base, that takes its element from the current world. For a
 * crystal, SetElement sets up the attached multi-direction weapon with a projectile type, cooldown
 * and matching lists of velocities and spawn points for that element. OnWeaponFire makes the Wind
 * pattern alternate between three and two shots. A queued creation job spawns four geysers below
 * the crystal. Every element change also swaps the sprite texture and reinitialises the renderer.
 */
using UnityEngine;

public class ComponentElementCrystal : ComponentBase
{
    /// <summary>
    /// A CRYSTAL drives the weapon, while a BASE only shows the element's texture.
    /// </summary>
    public enum ElementCrystalType
    {
        CRYSTAL,
        BASE
    }

    public ComponentSettings.EnumElements mElement;
    /// <summary>
    /// Indexed by the element's integer value, so it needs an entry for every element that can be
    /// set.
    /// </summary>
    public Texture2D[] mCrystalTextures;
    public ElementCrystalType mCrystalType;

    public override void Init()
    {
        Family = ComponentFamily.ANIMATION;

        // Only a base takes the world element by itself; a crystal keeps mElement until SetElement
        // is called.
        if (mCrystalType == ElementCrystalType.BASE)
        {
            SetElement(ComponentSettings.ConvertToEnumElement(ManagerSettings.World_CurrentElement));
        }

        CompMessenger.Listen(ComponentMessages.WEAPON_FIRING, OnWeaponFire);
    }
    public override void CleanUp()
    {
        CompMessenger.Remove(ComponentMessages.WEAPON_FIRING, OnWeaponFire);
    }

    public void SetElement(ComponentSettings.EnumElements elem)
    {
        mElement = elem;
        // The weapon's shared flags are reset first, so settings from a previous element don't
        // carry over; an element with no case below leaves both lists empty.
        if (mCrystalType == ElementCrystalType.CRYSTAL)
        {
            ComponentWeaponMultiDirShot multiDirShottyweapon = gameObject.GetComponent<ComponentWeaponMultiDirShot>();
            multiDirShottyweapon.projectileVelocities.Clear();
            multiDirShottyweapon.projectileSpawnPoints.Clear();
            multiDirShottyweapon.parentProjectile = false;
            multiDirShottyweapon.weaponEnabled = true;
            multiDirShottyweapon.startCooledDown = true;
            multiDirShottyweapon.isPlayer = false;
            multiDirShottyweapon.rotateProjectile = true;
            multiDirShottyweapon.flockTracking = false;
            // Velocities and spawn points are added in pairs with matching index, so each shot has
            // its own origin. The diagonal speeds keep the spread close to the straight shot's 50:
            // for example, 35.5 on both axes gives about 50.2.
            switch (elem)
            {
                case ComponentSettings.EnumElements.Earth:
                    multiDirShottyweapon.ProjectileType = GameObjectType.OBSTACLE_MAGMA_GEYSER_HOMING;
                    multiDirShottyweapon.CoolDown = 2f;
                    multiDirShottyweapon.rotateProjectile = false; 
                    multiDirShottyweapon.projectileVelocities.Add(new Vector3(0, 0, 0));
                    multiDirShottyweapon.projectileSpawnPoints.Add(new Vector3(0, 0, 0));
                    break;
                case ComponentSettings.EnumElements.Fire:
                    multiDirShottyweapon.ProjectileType = GameObjectType.PROJECTILE_ENEMY_FIRE;
                    multiDirShottyweapon.CoolDown = 3f;
                    multiDirShottyweapon.rotateProjectile = false; 
                    multiDirShottyweapon.flockTracking = true;
                    multiDirShottyweapon.parentProjectile = true; 
                    multiDirShottyweapon.projectileVelocities.Add(new Vector3(0, -75, 0));
                    multiDirShottyweapon.projectileSpawnPoints.Add(new Vector3(0, -10, 0));
                    break;
                case ComponentSettings.EnumElements.Water:
                    multiDirShottyweapon.ProjectileType = GameObjectType.PROJECTILE_ENEMY_WATER_HOPPING;
                    multiDirShottyweapon.CoolDown = 5f;
                    multiDirShottyweapon.rotateProjectile = true; 
                    multiDirShottyweapon.flockTracking = true;
                    multiDirShottyweapon.parentProjectile = true; 
                    multiDirShottyweapon.projectileVelocities.Add(new Vector3(0, -100, 0));
                    multiDirShottyweapon.projectileSpawnPoints.Add(new Vector3(0, -10, 0));
                    break;
                case ComponentSettings.EnumElements.Wind:
                    multiDirShottyweapon.ProjectileType = GameObjectType.PROJECTILE_ENEMY_WIND_BOSS;
                    multiDirShottyweapon.CoolDown = 3f;
                    multiDirShottyweapon.projectileVelocities.Add(new Vector3(0, -50, 0));
                    multiDirShottyweapon.projectileVelocities.Add(new Vector3(-35.5f, -35.5f, 0));
                    multiDirShottyweapon.projectileVelocities.Add(new Vector3(35.5f, -35.5f, 0));
                    multiDirShottyweapon.projectileSpawnPoints.Add(new Vector3(0, -10, 0));
                    multiDirShottyweapon.projectileSpawnPoints.Add(new Vector3(-5, -9.3f, 0));
                    multiDirShottyweapon.projectileSpawnPoints.Add(new Vector3(5, -9.3f, 0));
                    break;
                case ComponentSettings.EnumElements.Ice:
                    multiDirShottyweapon.ProjectileType = GameObjectType.PROJECTILE_ENEMY_FREEZING;
                    multiDirShottyweapon.CoolDown = 3f;
                    multiDirShottyweapon.projectileVelocities.Add(new Vector3(0, -50, 0));
                    multiDirShottyweapon.projectileVelocities.Add(new Vector3(-17f, -46.5f, 0));
                    multiDirShottyweapon.projectileVelocities.Add(new Vector3(17f, -46.5f, 0));
                    multiDirShottyweapon.projectileSpawnPoints.Add(new Vector3(0, -10, 0));
                    multiDirShottyweapon.projectileSpawnPoints.Add(new Vector3(-5, -9.3f, 0));
                    multiDirShottyweapon.projectileSpawnPoints.Add(new Vector3(5, -9.3f, 0));
                    break;
                case ComponentSettings.EnumElements.Lightning:
                    multiDirShottyweapon.ProjectileType = GameObjectType.PROJECTILE_ENEMY_LIGHTNING_BOSS;
                    multiDirShottyweapon.CoolDown = 5f;
                    multiDirShottyweapon.projectileVelocities.Add(new Vector3(0, -50, 0));
                    multiDirShottyweapon.projectileVelocities.Add(new Vector3(-17f, -46.5f, 0));
                    multiDirShottyweapon.projectileVelocities.Add(new Vector3(17f, -46.5f, 0));
                    multiDirShottyweapon.projectileSpawnPoints.Add(new Vector3(0, -10, 0));
                    multiDirShottyweapon.projectileSpawnPoints.Add(new Vector3(-5, -9.3f, 0));
                    multiDirShottyweapon.projectileSpawnPoints.Add(new Vector3(5, -9.3f, 0));
                    break;
                case ComponentSettings.EnumElements.Magma:
                    multiDirShottyweapon.ProjectileType = GameObjectType.PROJECTILE_ENEMY_MAGMA_SPAWNER;
                    multiDirShottyweapon.CoolDown = 5f;
                    multiDirShottyweapon.projectileVelocities.Add(new Vector3(50, -50, 0));
                    multiDirShottyweapon.projectileVelocities.Add(new Vector3(-50, -50, 0));
                    multiDirShottyweapon.projectileVelocities.Add(new Vector3(-20, -80, 0));
                    multiDirShottyweapon.projectileVelocities.Add(new Vector3(20, -80, 0));
                    multiDirShottyweapon.projectileSpawnPoints.Add(new Vector3(8, -10, 0));
                    multiDirShottyweapon.projectileSpawnPoints.Add(new Vector3(-8, -10, 0));
                    multiDirShottyweapon.projectileSpawnPoints.Add(new Vector3(-5, -10, 0));
                    multiDirShottyweapon.projectileSpawnPoints.Add(new Vector3(5, -10, 0));
                    break;
                case ComponentSettings.EnumElements.Mud:
                    multiDirShottyweapon.ProjectileType = GameObjectType.PROJECTILE_ENEMY_MUD_BOSS;
                    multiDirShottyweapon.CoolDown = 5f;
                    multiDirShottyweapon.rotateProjectile = true;
                    multiDirShottyweapon.projectileVelocities.Add(new Vector3(0, -50, 0));
                    multiDirShottyweapon.projectileSpawnPoints.Add(new Vector3(0, -10, 0));
                    break;
            }
        }

        // The renderer is reinitialised so the new texture shows without waiting for another setup
        // pass.
        GetComponent<ComponentPlaneSpriteRenderer>().Texture = mCrystalTextures[(int)elem];
        GetComponent<ComponentPlaneSpriteRenderer>().InitRenderer();

    }

    public void SpawnEarthTraps()
    {
        // The listener is dropped before the job is queued, so several damage messages arriving
        // together only spawn one set of traps.
        CompMessenger.Remove(ComponentMessages.DAMAGE_RECEIVED, SpawnEarthTraps);

        UpdateManager.Instance.AddCreationJob(this);
    }

    public void OnWeaponFire()
    {
        if (mCrystalType == ElementCrystalType.CRYSTAL)
        {
            ComponentWeaponMultiDirShot multiDirShottyweapon = gameObject.GetComponent<ComponentWeaponMultiDirShot>();
            switch (mElement)
            {
                case ComponentSettings.EnumElements.Wind: 
                        // The count is read before the lists are cleared, because it is the only
                        // record of which pattern was last used.
                        int originalProjectiles = multiDirShottyweapon.projectileVelocities.Count;
                        multiDirShottyweapon.projectileVelocities.Clear();
                        multiDirShottyweapon.projectileSpawnPoints.Clear();

                        // The three-shot pattern from SetElement alternates with a two-shot pair
                        // angled left and right, so each shot switches between the two spreads.
                        if (originalProjectiles == 3) // for phase 2 when damaged.
                        {
                            multiDirShottyweapon.projectileVelocities.Add(new Vector3(-19f, -46f, 0));
                            multiDirShottyweapon.projectileVelocities.Add(new Vector3(19f, -46f, 0));
                            multiDirShottyweapon.projectileSpawnPoints.Add(new Vector3(-2.5f, -9.7f, 0));
                            multiDirShottyweapon.projectileSpawnPoints.Add(new Vector3(2.5f, -9.7f, 0));                 
                        }
                        else
                        {
                            multiDirShottyweapon.projectileVelocities.Add(new Vector3(0, -50, 0));
                            multiDirShottyweapon.projectileVelocities.Add(new Vector3(-35.5f, -35.5f, 0));
                            multiDirShottyweapon.projectileVelocities.Add(new Vector3(35.5f, -35.5f, 0));
                            multiDirShottyweapon.projectileSpawnPoints.Add(new Vector3(0, -10, 0));
                            multiDirShottyweapon.projectileSpawnPoints.Add(new Vector3(-5, -9.3f, 0));
                            multiDirShottyweapon.projectileSpawnPoints.Add(new Vector3(5, -9.3f, 0));
                        }                   
                    break;
            }
        }
    }

    public override void DoCreate()
    {
        // Bases never spawn geysers, even when a creation job is queued for them.
        if (mCrystalType == ElementCrystalType.CRYSTAL)
        {
            CameraManager.Instance.ShakeCamera(2f);
            {
                // The geysers are positioned relative to the crystal: two straight below at 200
                // and 100 units, and two alternates 180 below and 50 to either side. Each copies
                // the crystal's rotation.
                GameObject spawnt = GameObjectManager.Instance.CreateGameObject(GameObjectType.OBSTACLE_MAGMA_GEYSER, false);
                spawnt.transform.position = this.transform.position + new Vector3(0, -200, 0);
                spawnt.transform.rotation = this.transform.rotation;

                // POSITION_UPDATED is published only after the position and rotation are set, so
                // listeners see the final placement.
                GameObjectManager.Instance.Publish(spawnt, ComponentMessages.POSITION_UPDATED);

                spawnt = GameObjectManager.Instance.CreateGameObject(GameObjectType.OBSTACLE_MAGMA_GEYSER, false);
                spawnt.transform.position = this.transform.position + new Vector3(0, -100, 0);
                spawnt.transform.rotation = this.transform.rotation;

                GameObjectManager.Instance.Publish(spawnt, ComponentMessages.POSITION_UPDATED);

                spawnt = GameObjectManager.Instance.CreateGameObject(GameObjectType.OBSTACLE_MAGMA_GEYSER_ALT, false);
                spawnt.transform.position = this.transform.position + new Vector3(-50, -180, 0);
                spawnt.transform.rotation = this.transform.rotation;

                GameObjectManager.Instance.Publish(spawnt, ComponentMessages.POSITION_UPDATED);

                spawnt = GameObjectManager.Instance.CreateGameObject(GameObjectType.OBSTACLE_MAGMA_GEYSER_ALT, false);
                spawnt.transform.position = this.transform.position + new Vector3(50, -180, 0);
                spawnt.transform.rotation = this.transform.rotation;

                GameObjectManager.Instance.Publish(spawnt, ComponentMessages.POSITION_UPDATED);
            }
        }
    }
}
