/*
 * Fires a volley each time a cooldown elapses. Normally it spawns one projectile per entry of
 * projectileSpawnPoints, using the velocity at the same index. With targetObjects it spawns one
 * per object in m_projectileTargets, placed on the line towards that object. DoUpdate counts the
 * WEAPON_TIMER attribute up by scaled frame time and calls Fire at CoolDown; Fire announces
 * WEAPON_FIRING and queues a creation job, and DoCreate does the spawning. Inspector messages
 * switch firing on and off, reset the cooldown or fire directly, and flockTracking re-aims the
 * single velocity at the flock before each shot.
 */
using System.Collections.Generic;
using UnityEngine;

public class ComponentWeaponMultiDirShot : ComponentBase
{
    public float CoolDown;
    /// <summary>
    /// Paired by index with projectileSpawnPoints. DoCreate loops over the spawn points and reads
    /// this list at the same index, so it must be at least as long.
    /// </summary>
    public List<Vector3> projectileVelocities;
    public List<Vector3> projectileSpawnPoints;
    public GameObjectType ProjectileType;
    public float TimeFactor = 1.0f;
    public bool rotateProjectile = true;

    public ComponentMessages messageToEnable;
    public ComponentMessages messageToDisable;
    public ComponentMessages messageToResetCoolDown;
    public ComponentMessages messageToFire;

    public bool isPlayer;
    public bool startCooledDown;
    public bool randomizeStartTime;
    public bool parentProjectile;
    public bool flockTracking;
    public bool targetObjects;

    public float        targetObjectsOffsetDistance;
    /// <summary>
    /// Targets for targetObjects mode. OnWeaponEnable reads Count here in either mode, so the list
    /// must exist when that handler runs.
    /// </summary>
    public List<GameObject>   m_projectileTargets;

    protected Attribute<float>            m_weaponCoolDownTimer;
    protected List<Vector3>               m_projectileVelocities;
    protected Transform                   m_transform;

    public bool weaponEnabled = true;

    public override void Init()
    {
        Family = ComponentFamily.WEAPON;
        m_transform = transform;
        // By default the timer starts full, so the first enabled update fires at once. With
        // startCooledDown it starts at 0 and waits a whole CoolDown. randomizeStartTime picks a
        // point in between so that agents spread out.
        m_weaponCoolDownTimer = AddAttribute<float>(AttributeKeys.WEAPON_TIMER, CoolDown);

        if (startCooledDown)
        {
            m_weaponCoolDownTimer.Value = 0.0f;
        }
        else if (randomizeStartTime)
        {
            m_weaponCoolDownTimer.Value = UnityEngine.Random.value * CoolDown;
        }

        // This holds the same list object, not a copy, so the flockTracking rewrites in DoCreate
        // also change projectileVelocities.
        m_projectileVelocities = projectileVelocities;

        CompMessenger.Listen(messageToEnable, OnWeaponEnable);
        CompMessenger.Listen(messageToDisable, OnWeaponDisable);
        CompMessenger.Listen(messageToResetCoolDown, OnResetCoolDown);
        CompMessenger.Listen(ComponentMessages.SYS_ENABLE, OnEnable);
        CompMessenger.Listen(ComponentMessages.SYS_DISABLE, OnDisable);

        // A count mismatch is only logged, and only in debug builds; the weapon still fires.
        if (projectileSpawnPoints.Count != projectileVelocities.Count && Debug.isDebugBuild)
        {
            Debug.LogError("EnemyWeaponMultiDir Velocities and Points count mismatch");
        }

    }

    /// <summary>
    /// Lets other components add or remove extra messages that switch firing on, alongside
    /// messageToEnable.
    /// </summary>
    public void RegisterEnabler(ComponentMessages msg, bool enable)
    {
        if (enable)
        {
            CompMessenger.Listen(msg, OnWeaponEnable);
        }
        else
        {
            CompMessenger.Remove(msg, OnWeaponEnable);
        }
    }

    public override void CleanUp()
    {

        // The Fire subscription is not removed here; OnDisable removes it.
        RemoveAttribute(AttributeKeys.WEAPON_TIMER);

        CompMessenger.Remove(messageToEnable, OnWeaponEnable);
        CompMessenger.Remove(messageToDisable, OnWeaponDisable);
        CompMessenger.Remove(messageToResetCoolDown, OnResetCoolDown);
        CompMessenger.Remove(ComponentMessages.SYS_ENABLE, OnEnable);
        CompMessenger.Remove(ComponentMessages.SYS_DISABLE, OnDisable);

    }

    public void OnEnable()
    {
        // The start-of-life timer rules from Init are applied again on each SYS_ENABLE.
        // weaponEnabled is left as it is, so after OnDisable has cleared it, only OnWeaponEnable
        // switches firing back on.
        m_weaponCoolDownTimer.Value = CoolDown;

        if (startCooledDown)
        {
            m_weaponCoolDownTimer.Value = 0f;
        }
        else if (randomizeStartTime)
        {
            m_weaponCoolDownTimer.Value = UnityEngine.Random.value * CoolDown;
        }

        m_projectileVelocities = projectileVelocities;


        // if the gameobject type is invalid (0), then don't register the singleshot component to fire at all, even if the messages are enabled for that component
        messageToFire = ( ProjectileType == 0? ComponentMessages.NONE : messageToFire);
        CompMessenger.Listen(messageToFire, Fire);


        EnableUpdates();
    }

    public void OnDisable()
    {
        weaponEnabled = false;

        // Removes Fire under the current messageToFire, the value OnEnable subscribed with.
        CompMessenger.Remove(messageToFire, Fire);

        DisableUpdates();
    }

    public override void DoUpdate(float deltaTime)
    {
        if (!weaponEnabled)
        {
            return;
        }

        // The remainder past CoolDown is kept. With CoolDown 1, a timer of 0.98 and a step of
        // 0.05, the weapon fires once and leaves 0.03. At most one shot happens per update,
        // however large the step. A TimeFactor of 2 fires twice as often.
        m_weaponCoolDownTimer.Value += deltaTime * TimeFactor;

        if (m_weaponCoolDownTimer.Value >= CoolDown)
        {
            Fire();
            m_weaponCoolDownTimer.Value -= CoolDown;
        }
    }

    public void OnWeaponEnable()
    {
        // Refuses to enable when both lists are empty, whichever mode targetObjects selects. In
        // that case the timer is left untouched.
        if (m_projectileTargets.Count == 0 && m_projectileVelocities.Count == 0)
        {
            if(Debug.isDebugBuild)
                Debug.LogWarning("ComponentWeaponMultiDirShot being enabled without targets or velocities. Ignoring!");
            return;
        }

        weaponEnabled = true;

        // Enabling restarts the cooldown from 0 or from a random point, so the first shot waits up
        // to a full CoolDown.
        if (randomizeStartTime)
            m_weaponCoolDownTimer.Value = UnityEngine.Random.value * CoolDown;
        else
            m_weaponCoolDownTimer.Value = 0.0f;
    }

    public void OnWeaponDisable()
    {
        weaponEnabled = false;
    }

    public void OnResetCoolDown()
    {
        m_weaponCoolDownTimer.Value = 0f;
    }

    public void Fire()
    {
        // WEAPON_FIRING goes out before the creation job is queued; DoCreate spawns the
        // projectiles, not this method.
        CompMessenger.Publish(ComponentMessages.WEAPON_FIRING);

        UpdateManager.Instance.AddCreationJob(this);
    }

    public override void DoCreate()
    {
        if (targetObjects)
        {
            for (int i = 0; i < m_projectileTargets.Count; ++i)
            {
                // Wind player targets are skipped while their ENABLED attribute is false. All
                // other targets are always fired at.
                GameObjectType type =
                    GameObjectManager.Instance.GetAttribute<GameObjectType>(m_projectileTargets[i],
                        AttributeKeys.OBJECT_TYPE).Value;
                if (type == GameObjectType.AGENT_PLAYER_WIND)
                {   
                    bool enabled =
                        GameObjectManager.Instance.GetAttribute<bool>(m_projectileTargets[i], AttributeKeys.ENABLED)
                            .Value;
                    if (!enabled)
                        continue;
                }

                GameObject go = GameObjectManager.Instance.CreateGameObject(ProjectileType);
                Transform t = go.transform;

                // Direction from this weapon to the target. If both share a position, normalized
                // gives a zero vector and the rotation below falls back to 0.
                Vector3 direction = (m_projectileTargets[i].transform.position - transform.position).normalized;
                // The position adds the new object's starting position, this weapon's position,
                // and targetObjectsOffsetDistance along the direction. Target mode sets TARGET_OBJ
                // but no VELOCITY attribute.
                Vector3 offset = t.position + direction*targetObjectsOffsetDistance;

                Utility.SetPosition(t, m_transform.position + offset);
                GameObjectManager.Instance.SetAttribute(go, AttributeKeys.TARGET_OBJ, m_projectileTargets[i]);

                if (parentProjectile)
                    t.SetParent(m_transform);

                if (rotateProjectile && direction.sqrMagnitude != 0)
                {
                    float rotation = Mathf.Atan2(direction.y, direction.x)*ComponentSettings.Transform180OverPI - 90.0f;
                    t.localEulerAngles = new Vector3(0, 0, rotation);
                }
                else
                {
                    t.localEulerAngles = new Vector3(0, 0, 0);
                }

                if (isPlayer)
                {
                    if (go.GetComponent<ComponentLevelMaterial>() != null)
                        go.GetComponent<ComponentLevelMaterial>().UpdateMaterialLevel();

	                if (parentProjectile)
	                {
		                Vector3 angle = t.localEulerAngles;
		                t.localEulerAngles = angle;
	                }
                }
            }
        }
        else
        {
            for (int i = 0; i < projectileSpawnPoints.Count; i++)
            {
                if (flockTracking)
                {
                    // Flock tracking supports exactly one spawn point. With any other count it
                    // logs only in debug builds and abandons the whole volley before spawning.
                    if (projectileSpawnPoints.Count != 1)
                    {
                        if (Debug.isDebugBuild)
                            Debug.Log("Error: flockTracking only accepts 1 bullet");
                        return;
                    }
                    ComponentFlockController controller = FlockManager.Instance.GetFlock().GetComponent<ComponentFlockController>();
                    float magnitude = m_projectileVelocities[i].magnitude;

                    // Aims at the flock's mean agent position in the XY plane while keeping the
                    // configured speed. For example, speed 100 towards a flock 3 right and 4 up
                    // gives (60, 80, 0). If the flock's mean position is this object's position,
                    // Normalize gives zero.
                    Vector3 newDeg = controller.GetMeanAgentsPosition() - m_transform.position;
                    newDeg.z = 0;
                    newDeg.Normalize();
                    newDeg *= magnitude;

                    // The result is written back into the shared list, so a zero result here stays
                    // zero on later volleys.
                    m_projectileVelocities[i] = newDeg;
                }    

                GameObject go = GameObjectManager.Instance.CreateGameObject(ProjectileType);
                Transform t = go.transform;
                Utility.SetPosition(t, m_transform.position + projectileSpawnPoints[i]);

                if (parentProjectile)
                    t.SetParent(m_transform);

                // A zero velocity has no heading, so the projectile is left unrotated.
                if (rotateProjectile)
                {
                    if (m_projectileVelocities[i].sqrMagnitude != 0)
                    {
                        float rotation = Mathf.Atan2(m_projectileVelocities[i].y, m_projectileVelocities[i].x) * ComponentSettings.Transform180OverPI - 90.0f;
                        t.localEulerAngles = new Vector3(0, 0, rotation);
                    }
                    else
                    {
                        t.localEulerAngles = new Vector3(0, 0, 0);
                    }
                }
                else
                {
                    t.localEulerAngles = new Vector3(0, 0, 0);
                }

                if (isPlayer)
                {
                    if (go.GetComponent<ComponentLevelMaterial>() != null)
                        go.GetComponent<ComponentLevelMaterial>().UpdateMaterialLevel();

                    if (parentProjectile)
                    {
                        Vector3 angle = t.localEulerAngles;
                        t.localEulerAngles = angle;
                    }
                }

                ComponentAttributes attr = GameObjectManager.Instance.GetAttributes(go);
                attr.SetAttribute<Vector3>(AttributeKeys.VELOCITY, m_projectileVelocities[i]);
            }
        }
    }
}
