/*
 * Each element class reconfigures the weapons on the object that owns a ComponentElement. Every
 * element sets ComponentWeaponFire.CurrElem for every prefab type, but only for the SpritePlayer
 * prefab does it rewrite the projectile type, velocity, spawn point and cooldown of the shared
 * single-shot or multi-direction weapon. Init registers TURN_ON as the weapon's enabler and starts
 * the weapon at once when the parent's ENABLED attribute is true. CleanUp disables the weapon,
 * sets messageToEnable back to NONE and unregisters TURN_ON. All elements write into the same
 * weapon components, so a field that one element sets and its CleanUp does not reset stays until
 * another element's Init overwrites it. Lightning and Water also create child objects that their
 * CleanUp destroys, and Fire re-aims its shot on every Update.
 */
using UnityEngine;

public class LightningElement : BaseElement
{
    /// <summary>
    /// Init creates this aura object and CleanUp destroys it; it exists only for the SpritePlayer
    /// prefab.
    /// </summary>
    UnityEngine.GameObject mAuraGO;
    public override void Init(ComponentElement parentComponent)
    {
        mParent = parentComponent;
        // This is set before the prefab check, so non-player prefabs get the element setting but
        // no weapon changes. It expects a ComponentWeaponFire on the object, unlike DarkElement,
        // which checks for one first.
        mParent.gameObject.GetComponent<ComponentWeaponFire>().CurrElem = ComponentSettings.EnumElements.Lightning;

        if (parentComponent.prefabType == ComponentSettings.EnumElementsPrefab.SpritePlayer)
        {
            ComponentWeaponMultiDirShot w = mParent.gameObject.GetComponent<ComponentWeaponMultiDirShot>();

            // The velocity list is emptied and no fixed direction is added back, which leaves the
            // target list filled below as the only aim data this element sets.
            w.projectileVelocities.Clear();

            w.targetObjects = true;
            w.rotateProjectile = true;
            w.targetObjectsOffsetDistance = 10;
            w.randomizeStartTime = true;

            w.CoolDown = 1f;
            w.parentProjectile = false;
            w.ProjectileType = GameObjectType.PROJECTILE_PLAYER_LIGHTNING;

            w.messageToEnable = ComponentMessages.TURN_ON;
            // Registers TURN_ON as an enabler; CleanUp passes false for the same message to undo
            // it.
            w.RegisterEnabler(ComponentMessages.TURN_ON, true);

            //Target every other agent
            int[] list = FlockManager.Instance.GetAgentIDList();
            // The target list is a snapshot taken once at Init, so agents added later are not
            // targeted. Init adds to the list without clearing it, and CleanUp is what empties it.
            for (int i = 0; i < list.Length; i++)
            {
                GameObject go = FlockManager.Instance.GetAgent(list[i]);
                AgentBody body = GameObjectManager.Instance.GetAttribute<AgentBody>(go, AttributeKeys.AGENT_BODY).Value;
                // The flock includes this object's own agent, which is skipped here.
                if (body.GameObject == mParent.gameObject)
                    // Do not target self
                    continue;
                
                w.m_projectileTargets.Add(body.GameObject);
            }


            //Create Aura
            mAuraGO = GameObjectManager.Instance.CreateGameObject(GameObjectType.PROJECTILE_PLAYER_LIGHTNING_AURA);

            // The aura is parented to the element's object so it follows it, sitting 12.5 units
            // below its origin with no rotation.
            mAuraGO.transform.SetParent(mParent.transform);
            mAuraGO.transform.localPosition = new Vector3(0, -12.5f, 0);
            mAuraGO.transform.localEulerAngles = new Vector3(0, 0, 0);

            mAuraGO.GetComponent<ComponentLevelMaterial>().UpdateMaterialLevel();

            // The weapon starts right away only if the owner is already enabled; otherwise it
            // waits for TURN_ON.
            if (mParent.GetAttribute<bool>(AttributeKeys.ENABLED).Value)
            {
                w.weaponEnabled = true;
                w.OnEnable();
            }

        }
    }

    public override void CleanUp()
    {
        if (mParent.prefabType == ComponentSettings.EnumElementsPrefab.SpritePlayer)
        {
            ComponentWeaponMultiDirShot w = mParent.gameObject.GetComponent<ComponentWeaponMultiDirShot>();
            // Disables the weapon first, then resets the targeting and random-start flags that
            // Init turned on. rotateProjectile, the cooldown and the emptied velocity list are
            // left as Init set them.
            w.OnDisable();
            w.targetObjects = false;
            w.m_projectileTargets.Clear();
            w.randomizeStartTime = false;

            w.messageToEnable = ComponentMessages.NONE;
            w.RegisterEnabler(ComponentMessages.TURN_ON, false);

            // Init creates the aura only for this prefab, so the destroy call sits behind the same
            // check.
            GameObjectManager.Instance.DestroyGameObject(mAuraGO);
        }
    }
}

public class MudElement : BaseElement
{
    public override void Init(ComponentElement parentComponent)
    {
        mParent = parentComponent;
        mParent.gameObject.GetComponent<ComponentWeaponFire>().CurrElem = ComponentSettings.EnumElements.Mud;

        if (parentComponent.prefabType == ComponentSettings.EnumElementsPrefab.SpritePlayer)
        {
            ComponentWeaponSingleShot w = mParent.gameObject.GetComponent<ComponentWeaponSingleShot>();
            w.CoolDown = 3f;
            // A slower shot than the other single-shot elements: 60 units upward from 1.5 above
            // the origin, every 3 seconds, parented to the owner.
            w.ProjectileVelocity = new Vector3(0, 60, 0);
            w.projectileSpawnPoint = new Vector3(0, 1.5f, 0);
            w.parentProjectile = true;
            w.ProjectileType = GameObjectType.PROJECTILE_PLAYER_MUD;
            w.messageToEnable = ComponentMessages.TURN_ON;
            w.RegisterEnabler(ComponentMessages.TURN_ON, true);
            if (mParent.GetAttribute<bool>(AttributeKeys.ENABLED).Value)
            {
                w.weaponEnabled = true;
                w.OnEnable();
            }
        }
    }
    public override void CleanUp()
    {
        if (mParent.prefabType == ComponentSettings.EnumElementsPrefab.SpritePlayer)
        {
            ComponentWeaponSingleShot w = mParent.gameObject.GetComponent<ComponentWeaponSingleShot>();
            w.OnDisable();
            w.messageToEnable = ComponentMessages.NONE;
            w.RegisterEnabler(ComponentMessages.TURN_ON, false);
        }
    }
}

public class WindElement : BaseElement
{
    public override void Init(ComponentElement parentComponent)
    {
        mParent = parentComponent;
        mParent.gameObject.GetComponent<ComponentWeaponFire>().CurrElem = ComponentSettings.EnumElements.Wind;

        if (parentComponent.prefabType == ComponentSettings.EnumElementsPrefab.SpritePlayer)
        {
            ComponentWeaponMultiDirShot w = mParent.gameObject.GetComponent<ComponentWeaponMultiDirShot>();
            w.projectileVelocities.Clear();
            // A single straight shot at 100 units upward, fired from 2 units above the origin once
            // per second.
            w.projectileVelocities.Add(new Vector3(0, 100, 0));
            w.CoolDown = 1f;
            w.projectileSpawnPoints.Clear();
            w.projectileSpawnPoints.Add(new Vector3(0, 2, 0));
            w.parentProjectile = true;
            w.ProjectileType = GameObjectType.PROJECTILE_PLAYER_WIND;
            w.messageToEnable = ComponentMessages.TURN_ON;
            w.RegisterEnabler(ComponentMessages.TURN_ON, true);
            if (mParent.GetAttribute<bool>(AttributeKeys.ENABLED).Value)
            {
                w.weaponEnabled = true;
                w.OnEnable();
            }
        }
    }
    public override void CleanUp()
    {
        if (mParent.prefabType == ComponentSettings.EnumElementsPrefab.SpritePlayer)
        {
            ComponentWeaponMultiDirShot w = mParent.gameObject.GetComponent<ComponentWeaponMultiDirShot>();
            w.OnDisable();
            w.messageToEnable = ComponentMessages.NONE;
            w.RegisterEnabler(ComponentMessages.TURN_ON, false);
        }
    }
}

public class FireElement : BaseElement
{
    /// <summary>
    /// Base direction for fire shots; Update rotates a copy of it and never changes this field.
    /// </summary>
    Vector3 shootingVector = new Vector3(0,150,0);
    public override void Init(ComponentElement parentComponent)
    {
        mParent = parentComponent;
        mParent.gameObject.GetComponent<ComponentWeaponFire>().CurrElem = ComponentSettings.EnumElements.Fire;

        if (parentComponent.prefabType == ComponentSettings.EnumElementsPrefab.SpritePlayer)
        {
            ComponentWeaponMultiDirShot w = mParent.gameObject.GetComponent<ComponentWeaponMultiDirShot>();
            w.projectileVelocities.Clear();
            w.projectileSpawnPoints.Clear();
            w.parentProjectile = true;
            w.ProjectileType = GameObjectType.PROJECTILE_PLAYER_FIRE;
            w.messageToEnable = ComponentMessages.TURN_ON;
            w.RegisterEnabler(ComponentMessages.TURN_ON, true);

            // Index 0 of the velocity list is the entry that Update overwrites on each call.
            w.projectileVelocities.Add(shootingVector);
            w.projectileSpawnPoints.Add(new Vector3(0, 10, 0));

            w.CoolDown = 0.5f;
            if (mParent.GetAttribute<bool>(AttributeKeys.ENABLED).Value)
            {
                w.weaponEnabled = true;
                w.OnEnable();
            }
        }
    }
    public override void CleanUp()
    {
        if (mParent.prefabType == ComponentSettings.EnumElementsPrefab.SpritePlayer)
        {
            ComponentWeaponMultiDirShot w = mParent.gameObject.GetComponent<ComponentWeaponMultiDirShot>();
            w.OnDisable();
            w.messageToEnable = ComponentMessages.NONE;
            w.RegisterEnabler(ComponentMessages.TURN_ON, false);
        }
    }

    /// <summary>
    /// Re-aims the single fire shot on each call by rotating the base vector about z by a random
    /// angle within ±33 degrees. Example: rand 0.5 gives 16.5 degrees and a velocity of about
    /// (-42.6, 143.8, 0). Only the SpritePlayer prefab is changed, and index 0 exists because Init
    /// added exactly one velocity.
    /// </summary>
    public override void Update(float deltaTime)
    {
        float rand;
        // This value is overwritten below for the player prefab; for other prefabs it goes unused.
        Vector3 shootingVectorCopy = new Vector3(0, 150, 0);
        if (mParent.prefabType == ComponentSettings.EnumElementsPrefab.SpritePlayer)
        {
            ComponentWeaponMultiDirShot w = mParent.gameObject.GetComponent<ComponentWeaponMultiDirShot>();
            rand = Random.Range(-1.0f, 1.0f);

            shootingVectorCopy = Quaternion.Euler(0, 0, 33 * rand) * shootingVector;
            w.projectileVelocities[0] = shootingVectorCopy;
        }
    }
}

public class EarthElement : BaseElement
{
    public override void Init(ComponentElement parentComponent)
    {
        mParent = parentComponent;
        mParent.gameObject.GetComponent<ComponentWeaponFire>().CurrElem = ComponentSettings.EnumElements.Earth;

        if (parentComponent.prefabType == ComponentSettings.EnumElementsPrefab.SpritePlayer)
        {
            ComponentWeaponSingleShot w = mParent.gameObject.GetComponent<ComponentWeaponSingleShot>();
            w.CoolDown = 1f;
            // With zero velocity and zero spawn offset, the earth projectile starts at the owner's
            // origin, parented to it.
            w.ProjectileVelocity = new Vector3(0, 0, 0);
            w.projectileSpawnPoint = new Vector3(0, 0, 0);
            w.parentProjectile = true;
            w.ProjectileType = GameObjectType.PROJECTILE_PLAYER_EARTH;
            w.messageToEnable = ComponentMessages.TURN_ON;
            w.RegisterEnabler(ComponentMessages.TURN_ON, true);
            if (mParent.GetAttribute<bool>(AttributeKeys.ENABLED).Value)
            {
                // Earth, Ice and Dark start the weapon by calling OnEnable followed by
                // OnWeaponEnable, instead of setting weaponEnabled as the other elements do.
                w.OnEnable();
                w.OnWeaponEnable();
            }
        }
    }
    public override void CleanUp()
    {
        if (mParent.prefabType == ComponentSettings.EnumElementsPrefab.SpritePlayer)
        {
            ComponentWeaponSingleShot w = mParent.gameObject.GetComponent<ComponentWeaponSingleShot>();
            w.OnDisable();
            w.messageToEnable = ComponentMessages.NONE;
            w.RegisterEnabler(ComponentMessages.TURN_ON, false);
        }
    }
}

public class WaterElement : BaseElement
{
    UnityEngine.GameObject mTargetGO;
    public override void Init(ComponentElement parentComponent)
    {
        mParent = parentComponent;
        mParent.gameObject.GetComponent<ComponentWeaponFire>().CurrElem = ComponentSettings.EnumElements.Water;

        if (parentComponent.prefabType == ComponentSettings.EnumElementsPrefab.SpritePlayer)
        {
            ComponentWeaponMultiDirShot w = mParent.gameObject.GetComponent<ComponentWeaponMultiDirShot>();

            w.projectileVelocities.Clear();
            // An upward velocity with a z component of 10, fired from 1 unit below the origin.
            w.projectileVelocities.Add(new Vector3(0, 115, 10));
            w.CoolDown = 1f;
            w.projectileSpawnPoints.Clear();
            w.projectileSpawnPoints.Add(new Vector3(0, -1, 0));
            w.parentProjectile = true;
            w.ProjectileType = GameObjectType.PROJECTILE_PLAYER_WATER;

            w.messageToEnable = ComponentMessages.TURN_ON;
            w.RegisterEnabler(ComponentMessages.TURN_ON, true);

            // A child marker 100 units above the owner; it is created only for the player prefab
            // and destroyed in CleanUp.
            mTargetGO = GameObjectManager.Instance.CreateGameObject(GameObjectType.PROJECTILE_PLAYER_WATERTARGET);

            mTargetGO.transform.SetParent(mParent.transform);
            mTargetGO.transform.localPosition = new Vector3(0, 100, 0);


            if (mParent.GetAttribute<bool>(AttributeKeys.ENABLED).Value)
            {
                // This also switches the Unity component itself on, which no other element here
                // does.
                w.enabled = true;
                w.weaponEnabled = true;
                w.OnEnable();
            }

        }
    }

    public override void CleanUp()
    {
        if (mParent.prefabType == ComponentSettings.EnumElementsPrefab.SpritePlayer)
        {
            ComponentWeaponMultiDirShot w = mParent.gameObject.GetComponent<ComponentWeaponMultiDirShot>();
            w.OnDisable();

            w.messageToEnable = ComponentMessages.NONE;
            w.RegisterEnabler(ComponentMessages.TURN_ON, false);

            GameObjectManager.Instance.DestroyGameObject(mTargetGO);
        }
    }
}

public class MagmaElement : BaseElement
{
    public override void Init(ComponentElement parentComponent)
    {
        mParent = parentComponent;
        mParent.gameObject.GetComponent<ComponentWeaponFire>().CurrElem = ComponentSettings.EnumElements.Magma;

        if (parentComponent.prefabType == ComponentSettings.EnumElementsPrefab.SpritePlayer)
        {
            ComponentWeaponSingleShot w = mParent.gameObject.GetComponent<ComponentWeaponSingleShot>();
            w.CoolDown = 2f;
            // Zero velocity and no parenting: the magma projectile stays where it spawns, 10 units
            // below the owner, with rotation turned off.
            w.ProjectileVelocity = new Vector3(0, 0, 0);
            w.projectileSpawnPoint = new Vector3(0, -10, 0);
            w.ProjectileType = GameObjectType.PROJECTILE_PLAYER_MAGMA;
            w.parentProjectile = false;
            w.rotateProjectile = false;

            w.messageToEnable = ComponentMessages.TURN_ON;
            w.RegisterEnabler(ComponentMessages.TURN_ON, true);

            if (mParent.GetAttribute<bool>(AttributeKeys.ENABLED).Value)
            {
                w.weaponEnabled = true;
                w.OnEnable();
            }
        }
    }
    public override void CleanUp()
    {
        if (mParent.prefabType == ComponentSettings.EnumElementsPrefab.SpritePlayer)
        {
            ComponentWeaponSingleShot w = mParent.gameObject.GetComponent<ComponentWeaponSingleShot>();
            // Sets rotateProjectile back to true whatever value it held before Init changed it.
            w.rotateProjectile = true;
            w.OnDisable();
            w.messageToEnable = ComponentMessages.NONE;
            w.RegisterEnabler(ComponentMessages.TURN_ON, false);
        }
    }
}

public class IceElement : BaseElement
{
    public override void Init(ComponentElement parentComponent)
    {
        mParent = parentComponent;
        mParent.gameObject.GetComponent<ComponentWeaponFire>().CurrElem = ComponentSettings.EnumElements.Ice;

        if (parentComponent.prefabType == ComponentSettings.EnumElementsPrefab.SpritePlayer)
        {
            ComponentWeaponSingleShot w = mParent.gameObject.GetComponent<ComponentWeaponSingleShot>();
            w.ProjectileVelocity = new Vector3(0, 100, 0);
            // Same shot speed as Dark, but spawned 10 units ahead instead of 1.5.
            w.projectileSpawnPoint = new Vector3(0, 10, 0);
            w.CoolDown = 1f;
            w.parentProjectile = true;
            w.ProjectileType = GameObjectType.PROJECTILE_PLAYER_ICE;
            w.messageToEnable = ComponentMessages.TURN_ON;
            w.RegisterEnabler(ComponentMessages.TURN_ON, true);
            if (mParent.GetAttribute<bool>(AttributeKeys.ENABLED).Value)
            {
                w.OnEnable();
                w.OnWeaponEnable();
            }
        }

       
    }
    public override void CleanUp()
    {
        if (mParent.prefabType == ComponentSettings.EnumElementsPrefab.SpritePlayer)
        {
            ComponentWeaponSingleShot w = mParent.gameObject.GetComponent<ComponentWeaponSingleShot>();
            w.OnDisable();
            w.messageToEnable = ComponentMessages.NONE;
            w.RegisterEnabler(ComponentMessages.TURN_ON, false);
        }
    }
}

public class DarkElement : BaseElement
{
    public override void Init(ComponentElement parentComponent)
    {
        mParent = parentComponent;
        // This is the only element that checks for ComponentWeaponFire, so it can be set up on
        // objects that lack one.
        if (mParent.gameObject.GetComponent<ComponentWeaponFire>() != null)
        {
            mParent.gameObject.GetComponent<ComponentWeaponFire>().CurrElem = ComponentSettings.EnumElements.Dark;
        }

        if (parentComponent.prefabType == ComponentSettings.EnumElementsPrefab.SpritePlayer)
        {
            ComponentWeaponSingleShot w = mParent.gameObject.GetComponent<ComponentWeaponSingleShot>();
            w.CoolDown = 1f;
            w.ProjectileVelocity = new Vector3(0, 100, 0);
            w.projectileSpawnPoint = new Vector3(0, 1.5f, 0);
            w.parentProjectile = true;
            w.ProjectileType = GameObjectType.PROJECTILE_PLAYER_DARK;
            w.messageToEnable = ComponentMessages.TURN_ON;
            w.RegisterEnabler(ComponentMessages.TURN_ON, true);
            if (mParent.GetAttribute<bool>(AttributeKeys.ENABLED).Value)
            {
                w.OnEnable();
                w.OnWeaponEnable();
            }
        }
    }
    public override void CleanUp()
    {
        if (mParent.prefabType == ComponentSettings.EnumElementsPrefab.SpritePlayer)
        {
            ComponentWeaponSingleShot w = mParent.gameObject.GetComponent<ComponentWeaponSingleShot>();
            w.OnDisable();
            w.messageToEnable = ComponentMessages.NONE;
            w.RegisterEnabler(ComponentMessages.TURN_ON, false);
        }
    }
}
