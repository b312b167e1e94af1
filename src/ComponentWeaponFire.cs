/*
 * Drives a weapon whose behaviour switches by element on top of ComponentWeaponSingleShot. Setting
 * CurrElem runs ResetParams, which rewrites the inherited projectile type, cooldown, spawn point,
 * parenting and fire message, and rebuilds m_projectileVectors. DoCreate spawns one projectile per
 * entry of m_projectileVectors, using that entry as its velocity. Players start as Dark in Init,
 * while other agents build a fan of ProjectileNumber velocities from ProjectileVelocity once in
 * Init. OnEnable and OnResetCoolDown seed the inherited cooldown timer per element and agent
 * number so agents fire out of step. Ice and Water skip the base enable and disable handling and
 * make their own unfreeze and burst-darklet calls instead.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ComponentWeaponFire : ComponentWeaponSingleShot
{
    /// <summary>
    /// Count of projectiles per shot. DoCreate indexes m_projectileVectors up to this count, so the
    /// array must hold at least this many entries. ResetParams overwrites it for each element it
    /// handles.
    /// </summary>
    public int   ProjectileNumber;
    /// <summary>
    /// Fan spacing in degrees, converted with Deg2Rad. It is used by the non-player fan in Init and
    /// by the Dark element.
    /// </summary>
    public float AngleBetweenProjectile;
    /// <summary>
    /// Velocity for each projectile, matched by index to ProjectileNumber. Fan entries keep only
    /// the x and y of ProjectileVelocity, so their z is 0.
    /// </summary>
    public Vector3[]  m_projectileVectors;

    private ComponentSettings.EnumElements m_currElem;

    public ComponentSettings.EnumElements CurrElem
    {
        get { return m_currElem; }
        // Every assignment reruns ResetParams, even when the element does not change. The base
        // OnEnable subscribes Fire under messageToFire. OnDisable calls Remove with whatever value
        // messageToFire holds at that later time.
        set
        {
            m_currElem = value;
            ResetParams();
        }
    }

    public override void Init()
    {
        base.Init();
        
        // Players are set up through the element setter, which also fills m_projectileVectors, so
        // their inspector ProjectileNumber is replaced by Dark's 3.
        if (isPlayer)
        {
            CurrElem = ComponentSettings.EnumElements.Dark;
        }
        else
        {
            // fan shaped between each projectile is 'angleBetweenProjectile'
            float angleBetweenProjectileRad   = AngleBetweenProjectile*Mathf.Deg2Rad;
            // Total spread from the first projectile to the last; starting at minus half of it
            // centres the fan on ProjectileVelocity. Example: 3 projectiles at 15 degrees give a
            // spread of 30 and offsets of -15, 0 and +15 degrees (in radians) for i = 0, 1, 2. A
            // single projectile gets offset 0.
            float accumalatedAngleRad         = angleBetweenProjectileRad*(ProjectileNumber-1);
            
            // A negative ProjectileNumber makes this allocation throw. Zero leaves an empty array,
            // and DoCreate then spawns nothing.
            m_projectileVectors = new Vector3[ProjectileNumber];
            
            Vector2 v2 = new Vector2(ProjectileVelocity.x, ProjectileVelocity.y);
            for(int i = 0; i < ProjectileNumber; i++)
            {  
                Vector2 dir = Polygon.RotatePoint(v2, Vector2.zero, -accumalatedAngleRad*0.5f+i*angleBetweenProjectileRad);
                m_projectileVectors[i] = new Vector3(dir.x, dir.y);
            }
        }
        
        // extra messaging for agents that want to enable/disable themselves
        CompMessenger.Listen(ComponentMessages.SYS_ENABLE,  OnEnable);
        // CleanUp removes this same pair after base.CleanUp.
        CompMessenger.Listen(ComponentMessages.SYS_DISABLE, OnDisable);
    }

    public override void OnEnable()
    {
        base.OnEnable();
        
        if (isPlayer)
        {
            // This runs after the base has reset the timer, so these values override it for
            // players, and a shot fires once the timer reaches CoolDown. Dark, with CoolDown 1.4,
            // puts agents with an even agentNumber at 0.7 and odd ones at 0, so even agents fire
            // 0.7 seconds earlier. Wind and Lightning have CoolDown 4: odd Wind agents and
            // Lightning start at 4 and fire on the first enabled update, even Wind agents half a
            // second later. Dark and Wind need a ComponentElement on the same object.
            switch (m_currElem)
            {
                case ComponentSettings.EnumElements.Dark:
                    m_weaponCoolDownTimer.Value = GetComponent<ComponentElement>().agentNumber%2 == 0 ? CoolDown/2 : 0;
                    break;
                case ComponentSettings.EnumElements.Wind:
                    m_weaponCoolDownTimer.Value = GetComponent<ComponentElement>().agentNumber%2 == 0 ? 3.5f : 4;
                    break;
                case ComponentSettings.EnumElements.Lightning:
                    m_weaponCoolDownTimer.Value = 4;
                    break;
            }
        }
    }

    public override void OnResetCoolDown()
    {
        if (isPlayer)
        {
            switch (m_currElem)
            {
                // The staggering is the same as in OnEnable, and Magma is also set to 4, so it
                // fires on the next enabled update. The base version is not called. Player
                // elements without a case keep their current timer. Non-player agents restart from
                // 0 and wait a full CoolDown.
                case ComponentSettings.EnumElements.Dark:
                    m_weaponCoolDownTimer.Value = GetComponent<ComponentElement>().agentNumber%2 == 0 ? CoolDown/2 : 0;
                    break;
                case ComponentSettings.EnumElements.Wind:
                    m_weaponCoolDownTimer.Value = GetComponent<ComponentElement>().agentNumber%2 == 0 ? 3.5f : 4;
                    break;
                case ComponentSettings.EnumElements.Magma:
                case ComponentSettings.EnumElements.Lightning:
                    m_weaponCoolDownTimer.Value = 4;
                    break;
            }
        }
        else
        {
            m_weaponCoolDownTimer.Value = 0;
        }
    }

    public override void DoCreate()
    {
        if (isPlayer)
        {
            // Ice, Water and any other element without a case fall through this switch and spawn
            // nothing.
            switch (m_currElem)
            {
                case ComponentSettings.EnumElements.Dark:
                case ComponentSettings.EnumElements.Wind:
                case ComponentSettings.EnumElements.Earth:
                case ComponentSettings.EnumElements.Mud:
                case ComponentSettings.EnumElements.Magma:
                case ComponentSettings.EnumElements.Lightning:

                    // Each projectile is placed at the spawn offset from this object, turned to
                    // face its velocity, and given that velocity through its VELOCITY attribute.
                    for (int i = 0; i < ProjectileNumber; ++i)
                    {
                        GameObject go = GameObjectManager.Instance.CreateGameObject(ProjectileType);
                        Transform projCharTransform = go.transform;
                        Utility.SetPosition(projCharTransform, m_transform.position + projectileSpawnPoint);

                        float rotation = Mathf.Atan2(m_projectileVectors[i].y, m_projectileVectors[i].x);
                        rotation *= Mathf.Rad2Deg;
                        // Converts the heading to a z rotation with straight up as zero. For
                        // example, (0, 75) gives Atan2 of 90 degrees and a rotation of 0. The zero
                        // vector used by Earth and Magma gives Atan2 of 0 and a rotation of -90.
                        rotation -= 90.0f;
                        projCharTransform.localEulerAngles = new Vector3(0, 0, rotation);
                        
                        ComponentAttributes attr = GameObjectManager.Instance.GetAttributes(go);
                        attr.SetAttribute<Vector3>(AttributeKeys.VELOCITY, m_projectileVectors[i]);

                        // Assigning Transform.parent keeps the world position and rotation, so the
                        // rotation set above still holds in world space. The non-player branch
                        // parents first, which makes its rotation relative to this object.
                        if(parentProjectile)
                            projCharTransform.parent = m_transform;
                        
                        if(isPlayer && go.GetComponent<ComponentLevelMaterial>() != null)
                            go.GetComponent<ComponentLevelMaterial>().UpdateMaterialLevel();
                    }
                    break;
                case ComponentSettings.EnumElements.Fire:
                    GameObject go1 = GameObjectManager.Instance.CreateGameObject(ProjectileType);
                    Transform projCharTransform1 = go1.transform;
                    Utility.SetPosition(projCharTransform1, m_transform.position + projectileSpawnPoint);
                    
                    // Fire ignores m_projectileVectors and ProjectileNumber. It spawns one
                    // projectile moving 250 units up, tilted by a random angle of up to 33 degrees
                    // either way; a Range result of 0.5 tilts it by 16.5 degrees. The same
                    // quaternion turns both the velocity and the transform, so the projectile
                    // faces the way it moves.
                    Vector3 fireProjectileVelocity = new Vector3(0f, 250f, 0f);
                    float angle  = UnityEngine.Random.Range(-1f , 1f);
                    Quaternion rot   = Quaternion.Euler(0, 0, 33 * angle);
                    fireProjectileVelocity          = rot * fireProjectileVelocity;
                    projCharTransform1.localEulerAngles = rot.eulerAngles;
                    
                    ComponentAttributes attr1 = GameObjectManager.Instance.GetAttributes(go1);
                    attr1.SetAttribute<Vector3>(AttributeKeys.VELOCITY, fireProjectileVelocity);

                    if(parentProjectile)
                        projCharTransform1.parent = m_transform;
                        
                    break;
            }
        }
        else
        {
            // The non-player path uses the fan built in Init. Parenting happens before the
            // rotation is set, so with parentProjectile the angle is local to this object.
            for(int i = 0; i < ProjectileNumber; i++)
            {
                GameObject go = GameObjectManager.Instance.CreateGameObject(ProjectileType);
                Transform t = go.transform;
                Utility.SetPosition(t, m_transform.position+projectileSpawnPoint);
                if(parentProjectile)
                    t.SetParent(m_transform);

                float rotation = Mathf.Atan2(m_projectileVectors[i].y, m_projectileVectors[i].x);
                rotation *= Mathf.Rad2Deg;
                rotation -= 90.0f;
                t.localEulerAngles = new Vector3(0, 0, rotation);
                ComponentAttributes attr = GameObjectManager.Instance.GetAttributes(go);
                attr.SetAttribute<Vector3>(AttributeKeys.VELOCITY, m_projectileVectors[i]);
            }
        }
    }

    public override void CleanUp()
    {
        base.CleanUp();

        // remove extra messaging for agents that want to enable/disable themselves
        CompMessenger.Remove(ComponentMessages.SYS_ENABLE,  OnEnable);
        CompMessenger.Remove(ComponentMessages.SYS_DISABLE, OnDisable);
    }

    private void ResetParams()
    {
        // Every element starts from BONUS_ON as its fire message, and Dark and Wind switch it to
        // NONE. Elements without a case below, such as Ice and Water, get only this assignment and
        // keep every other setting from the previous element.
        messageToFire = ComponentMessages.BONUS_ON;
        switch (m_currElem)
        {
            case ComponentSettings.EnumElements.Dark:
                ProjectileNumber      = 3;
                CoolDown              = 1.4f;
                ProjectileType        = GameObjectType.PROJECTILE_PLAYER_DARK_BREAK;
                projectileSpawnPoint  = new Vector3(0f, 10f, 0f);
                parentProjectile      = true;
                messageToFire = ComponentMessages.NONE;
        
                // fan shaped between each projectile is 'angleBetweenProjectile'
                float angleBetweenProjectileRad   = AngleBetweenProjectile*Mathf.Deg2Rad;
                float accumalatedAngleRad         = angleBetweenProjectileRad*(ProjectileNumber-1);
            
                m_projectileVectors = new Vector3[ProjectileNumber];
            
                Vector2 v2 = new Vector2(ProjectileVelocity.x, ProjectileVelocity.y);
                for(int i = 0; i < ProjectileNumber; i++)
                {  
                    Vector2 dir = Polygon.RotatePoint(v2, Vector2.zero, -accumalatedAngleRad*0.5f+i*angleBetweenProjectileRad);
                    m_projectileVectors[i] = new Vector3(dir.x, dir.y);
                }
                break;

            case ComponentSettings.EnumElements.Lightning:
                // Each remaining element uses a single fixed velocity, which keeps
                // m_projectileVectors at length 1 to match ProjectileNumber.
                ProjectileNumber      = 1;
                CoolDown              = 4;
                ProjectileType        = GameObjectType.PROJECTILE_PLAYER_LIGHTNING_BREAK;
                projectileSpawnPoint  = new Vector3(0f, 85f, 0f);
                parentProjectile      = true;
                m_projectileVectors   = new Vector3[] {new Vector3 (0f, 10f, 0f) };
                break;
            case ComponentSettings.EnumElements.Wind:
                ProjectileNumber      = 1;
                CoolDown              = 4;
                ProjectileType        = GameObjectType.PROJECTILE_PLAYER_WIND_BREAK;
                projectileSpawnPoint  = new Vector3(0f, 30f, 0f);
                parentProjectile      = true;
                messageToFire = ComponentMessages.NONE;
                m_projectileVectors   = new Vector3[] { new Vector3(0f, 75f, 0f) };
                break;
            case ComponentSettings.EnumElements.Fire:
                ProjectileNumber      = 1;
                CoolDown              = 0.25f;
                ProjectileType        = GameObjectType.PROJECTILE_PLAYER_FIRE_BREAK;
                projectileSpawnPoint  = new Vector3(0f, 10f, 0f);
                parentProjectile      = true;
                m_projectileVectors   = new Vector3[] { new Vector3(0f, 250f, 0f)  };
                break;
            case ComponentSettings.EnumElements.Magma:
                ProjectileNumber      = 1;
                CoolDown              = 4;
                ProjectileType        = GameObjectType.PROJECTILE_PLAYER_MAGMA_BREAK;
                projectileSpawnPoint  = new Vector3(0, 0f, 0f);
                parentProjectile      = true;
                // Magma and Earth give their projectile a zero VELOCITY attribute and spawn it at
                // this object's own position.
                m_projectileVectors   = new Vector3[] { new Vector3(0f, 0f, 0f) };
                break;
            case ComponentSettings.EnumElements.Mud:
                ProjectileNumber      = 1;
                CoolDown              = 0.33f;
                ProjectileType        = GameObjectType.PROJECTILE_PLAYER_MUD_BREAK;
                projectileSpawnPoint  = new Vector3(0, 5f, 0f);
                // Mud is the only element whose projectiles are not parented to this object.
                parentProjectile      = false;
                m_projectileVectors   = new Vector3[] {new Vector3 (0, 100, 0)  };
                break;
            case ComponentSettings.EnumElements.Earth:
                ProjectileNumber      = 1;
                CoolDown              = 4;
                ProjectileType        = GameObjectType.PROJECTILE_PLAYER_EARTH_BREAK;
                projectileSpawnPoint  = new Vector3(0, 0f, 0f);
                parentProjectile      = true;
                m_projectileVectors   = new Vector3[] {new Vector3 (0, 0, 0)  };
                break;
        }
    }

    public override void OnWeaponEnable()
    {
        if (isPlayer)
        {
             // For players, Ice does nothing on enable and leaves weaponEnabled unchanged. Water
             // asks FlockManager for a burst darklet instead of enabling the weapon. Other
             // elements and non-player agents set weaponEnabled through the base, and players also
             // get their timer reseeded by SetWeaponTimings.
             if (m_currElem == ComponentSettings.EnumElements.Ice)
             {
                 return;
             }
            else if (m_currElem == ComponentSettings.EnumElements.Water)
            {
                FlockManager.Instance.CreateWaterBurstDarklet();
            }
            else
            {
                base.OnWeaponEnable();
            }
        }
        else
        {
            base.OnWeaponEnable();
        }
    }

    public override void OnWeaponDisable()
    {
        if (isPlayer)
        {
            // Disabling Ice clears the frozen flags on both the enemy manager and the update
            // manager before the normal disable. Water removes the burst darklet but leaves
            // weaponEnabled as it was.
            if (m_currElem == ComponentSettings.EnumElements.Ice)
            {
                EnemyManager.Instance.IsFrozen  = false;
                UpdateManager.Instance.IsFrozen = false;
                base.OnWeaponDisable();
            }
            else if (m_currElem == ComponentSettings.EnumElements.Water)
            {
                FlockManager.Instance.DestroyWaterBurstDarklet();
            }
            else
            {
                 base.OnWeaponDisable();   
            }
        }
        else
        {
            base.OnWeaponDisable();
        }
    }
    
    public override void DoUpdate(float deltaTime)
    {
        // Cooldown counting and firing are left entirely to the base.
        base.DoUpdate(deltaTime);
    }
}
