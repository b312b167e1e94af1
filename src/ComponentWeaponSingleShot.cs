/*
 * Fires one projectile per cooldown from a fixed offset. Its velocity lives in the
 * PROJECTILE_VELOCITY attribute, so ComponentWeaponTrackFlock can re-aim it between shots.
 * DoUpdate counts WEAPON_TIMER up and calls Fire when it reaches CoolDown; Fire publishes
 * WEAPON_FIRING and queues a creation job for DoCreate. Inspector messages enable, disable and
 * reset the weapon, and SYS_ENABLE and SYS_DISABLE subscribe the fire message and start or stop
 * updates. Players get staggered start times by projectile type. ComponentWeaponFire overrides the
 * virtual handlers.
 */
using UnityEngine;
using System.Collections.Generic;

public class ComponentWeaponSingleShot : ComponentBase
{
    public float        CoolDown;
    public Vector3      ProjectileVelocity;
    public Vector3      projectileSpawnPoint;
    public GameObjectType ProjectileType;
    public float        TimeFactor = 1.0f;
    public bool         rotateProjectile = true;

    public ComponentMessages   messageToEnable;
    public ComponentMessages   messageToDisable;
    public ComponentMessages   messageToResetCoolDown;
    public ComponentMessages   messageToFire;
    
    public  bool isPlayer;
    public  bool startCooledDown;
    public  bool parentProjectile;

    /// <summary>
    /// The timer counts up towards CoolDown, and a shot fires when it gets there. Subclasses write
    /// it directly.
    /// </summary>
    public  Attribute<float>            m_weaponCoolDownTimer;
    protected Attribute<Vector3>          m_projectileVelocity;
    protected Transform                   m_transform;

    public bool weaponEnabled = true;
    
    public override void Init()
    {
        Family        = ComponentFamily.WEAPON;
        m_transform   = transform;
        // startCooledDown means ready to fire here: the timer starts at CoolDown, so the first
        // enabled update shoots. Otherwise the first shot waits a full CoolDown.
        m_weaponCoolDownTimer = AddAttribute(AttributeKeys.WEAPON_TIMER, startCooledDown ? CoolDown : 0f);
        m_projectileVelocity  = AddAttribute(AttributeKeys.PROJECTILE_VELOCITY, ProjectileVelocity);

        CompMessenger.Listen(messageToEnable,           OnWeaponEnable);
        CompMessenger.Listen(messageToDisable,          OnWeaponDisable);
        CompMessenger.Listen(messageToResetCoolDown,    OnResetCoolDown);
        CompMessenger.Listen(ComponentMessages.SYS_ENABLE,   OnEnable);
        CompMessenger.Listen(ComponentMessages.SYS_DISABLE,  OnDisable);
    }

    public override void CleanUp()
    {

        RemoveAttribute(AttributeKeys.WEAPON_TIMER);
        RemoveAttribute(AttributeKeys.PROJECTILE_VELOCITY);
        
        CompMessenger.Remove(messageToEnable,           OnWeaponEnable);
        CompMessenger.Remove(messageToDisable,          OnWeaponDisable);
        CompMessenger.Remove(messageToResetCoolDown,    OnResetCoolDown);
        CompMessenger.Remove(ComponentMessages.SYS_ENABLE,   OnEnable);
        CompMessenger.Remove(ComponentMessages.SYS_DISABLE,  OnDisable);
    }

    public virtual void OnEnable()
    {
        // This is to ensure a wind agent will not fire the instan it transforms to a dark deamon and vice versa
        m_weaponCoolDownTimer.Value = startCooledDown ? CoolDown : 0f;
        
        // Restores the configured velocity, discarding any re-aiming done before the disable.
        m_projectileVelocity.Value  = ProjectileVelocity;
        
        CompMessenger.Listen(messageToFire, Fire);
        
        EnableUpdates();
    }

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
	
    public virtual void OnDisable()
    {
        // OnEnable does not set weaponEnabled again, so firing resumes only after OnWeaponEnable.
        weaponEnabled = false;
        
        CompMessenger.Remove(messageToFire, Fire);
        
        DisableUpdates();
    }

    public override void DoUpdate(float deltaTime)
    {
		if (!weaponEnabled)
		{
			return;
		}

        // Subtracting CoolDown keeps the overshoot for the next shot, and at most one shot fires
        // per update.
        m_weaponCoolDownTimer.Value += deltaTime*TimeFactor;

        if (m_weaponCoolDownTimer.Value >= CoolDown)
        {
            Fire();
            m_weaponCoolDownTimer.Value -= CoolDown;
        }
    }
    
    public virtual void OnWeaponEnable()
    {
        weaponEnabled = true;
        if (isPlayer)
        {
            SetWeaponTimings();
        }
    }

    public virtual void OnWeaponDisable()
    {
        weaponEnabled = false;
    }
    
    public void SetWeaponTimings()
    {
        ComponentElement elem = GetComponent<ComponentElement>();
        switch (ProjectileType)
        {
            case GameObjectType.PROJECTILE_PLAYER_LIGHTNING:
                // Lightning spreads agents by their number: agent 6 starts at 0.5 and agent 12 at
                // 1. Earth starts even agents at 0.25. The ComponentElement is dereferenced only
                // in these two cases.
                m_weaponCoolDownTimer.Value = elem.agentNumber/12f;
                break;
            case GameObjectType.PROJECTILE_PLAYER_EARTH:
                m_weaponCoolDownTimer.Value = elem.agentNumber%2 == 0 ? 0.25f : 0;
                break;
            default:
                m_weaponCoolDownTimer.Value = 0;
                break;
        }
    }

    public virtual void OnResetCoolDown()
    {
        m_weaponCoolDownTimer.Value = 0f;
        if (isPlayer)
        {
            SetWeaponTimings();
        }
    }
    
    public void Fire()
    {
        CompMessenger.Publish(ComponentMessages.WEAPON_FIRING);

        UpdateManager.Instance.AddCreationJob(this);
    }

    public override void DoCreate()
    {
        // A ProjectileType of 0 is treated as invalid and nothing is spawned, although Fire has
        // already published WEAPON_FIRING.
        if (ProjectileType == 0)
        {
            return;
        }
        GameObject go   = GameObjectManager.Instance.CreateGameObject(ProjectileType);
        Transform t     = go.transform;
        
        Utility.SetPosition(t, m_transform.position+projectileSpawnPoint);
        
        // SetParent keeps the world position just set, and the rotation below is then local to
        // this object.
        if(parentProjectile)
            t.SetParent(m_transform);
        
        // The heading comes from the attribute, not the inspector field, so a re-aimed velocity is
        // used. A zero velocity leaves the projectile unrotated.
        if (rotateProjectile && m_projectileVelocity.Value.sqrMagnitude != 0)
        {
            float rotation = (Mathf.Atan2(m_projectileVelocity.Value.y, m_projectileVelocity.Value.x)*ComponentSettings.Transform180OverPI - 90.0f);
            t.localEulerAngles = new Vector3(0f, 0f, rotation);
        }
        else
        {
            t.localEulerAngles = new Vector3(0f, 0f, 0f);
        }
        
        ComponentAttributes attr = GameObjectManager.Instance.GetAttributes(go);
        
        attr.SetAttribute(AttributeKeys.VELOCITY, m_projectileVelocity.Value);
        
        if(isPlayer)
        {
            if(go.GetComponent<ComponentLevelMaterial>() != null)
                go.GetComponent<ComponentLevelMaterial>().UpdateMaterialLevel();
            
            if (m_projectileVelocity.Value.sqrMagnitude != 0)
            {
                Vector3 angle = t.localEulerAngles;
                t.localEulerAngles = angle;
            }
        }
    }
}
