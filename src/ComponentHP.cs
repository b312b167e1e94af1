/*
 * Tracks an object's hit points in the shared HP attribute and reacts to damage, reset, enable and
 * disable messages chosen per instance. Each SYS_ENABLE recomputes the starting HP; for a boss in
 * power boss mode it scales that HP from the save game and splits it across phases.
 * OnDamageReceived subtracts the DAMAGE_RECEIVED attribute, publishes the change, and at zero
 * switches damage off and publishes the zero message. Toggling damage also swaps boss hit
 * feedback, and OverrideBossPhase tells the element's phase component where to start.
 */
using UnityEngine;

/// <summary>
/// Upon receiving a Damage attribute, it will either block the damage or
/// update its own internal HP attribute with the damage value.
/// </summary>
public class ComponentHP : ComponentBase
{
    /// <summary>
    /// Full HP for one life or phase; in power boss mode OnEnable overwrites it with the scaled,
    /// per-phase value that OnReset later restores.
    /// </summary>
    public float HP;
    public ComponentMessages messageOnHPZero;
    public ComponentMessages messageToDamage = ComponentMessages.DAMAGE_RECEIVED;
    public ComponentMessages messageReset;
    public ComponentMessages messageOnHPChange;
    public ComponentMessages messageToEnable;
    public ComponentMessages messageToDisable;
    public bool HPEnable = true;

    public float currentHP;

    /// <summary>
    /// Shared HP attribute read and written by other components; currentHP mirrors its value after
    /// each change.
    /// </summary>
    Attribute<float> m_hp;
    bool m_bEnable;

    /// <summary>
    /// Incremented on every reset; OnEnable seeds it with the number of phases already passed when
    /// a power boss starts midway.
    /// </summary>
    public int resetCounter = 0;
    public bool IsEnabled { get { return m_bEnable; } }
    bool triggeredBySelf = false;
    /// <summary>
    /// Inspector HP before any power boss scaling; m_bBaseHPSet makes sure it is captured only
    /// once.
    /// </summary>
    float m_baseHP;
    bool m_bBaseHPSet = false;

	public override void Init()
	{
        Family = ComponentFamily.ATTRIBUTES;

        CompMessenger.Listen(messageToDamage, OnDamageReceived);
        CompMessenger.Listen(messageReset, OnReset);
        CompMessenger.Listen(messageToEnable, OnHPEnable);
        CompMessenger.Listen(messageToDisable, OnHPDisable);
        CompMessenger.Listen(ComponentMessages.SYS_ENABLE, OnEnable);
        m_hp = AddAttribute<float>(AttributeKeys.HP, HP);
	}

    public override void CleanUp()
    {
        RemoveAttribute(AttributeKeys.HP);
        CompMessenger.Remove(messageToDamage, OnDamageReceived);
        CompMessenger.Remove(messageReset, OnReset);
        CompMessenger.Remove(messageToEnable, OnHPEnable);
        CompMessenger.Remove(messageToDisable, OnHPDisable);
        CompMessenger.Remove(ComponentMessages.SYS_ENABLE, OnEnable);
    }

    public void OnEnable()
    {
        m_bEnable = HPEnable;

        //Only apply HP modifications for a boss in power boss mode
        //Split the scaled HP total across 1, 2 or 3 phases
        if (tag == "Boss" &&
            (LevelManager.Instance.StartMode == StartModeType.POWERBOSS))
        {
            SaveGame save = SaveGameManager.Instance.SaveGame;
            int hpMultiplier = save.PowerBossLevel[(int)save.CurrPowerBossElem];

            // HP is overwritten below, so without this guard a second enable would scale and
            // divide an already scaled value.
            if (!m_bBaseHPSet)
            {
                m_baseHP = HP;
                m_bBaseHPSet = true;
            }
            // Each level above 1 adds 30 percent, applied twice: level 3 gives 1.6 × 1.6 = 2.56,
            // so a base of 100 becomes 256.
            HP = Mathf.Round(m_baseHP * (1f + (hpMultiplier - 1) * 0.3f) * (1f + (hpMultiplier - 1) * 0.3f));
            // Levels 1 to 3 keep a single phase; 4 to 6 split the total in two; anything else,
            // including values below 1, splits it in three.
            if (hpMultiplier >= 1 && hpMultiplier < 4)
            {
                // PowerBossProgress scales the starting HP, e.g. 0.5 of 256 gives 128.
                currentHP = HP * save.PowerBossProgress;
                resetCounter = 0;

            }
            else if (hpMultiplier >= 4 && hpMultiplier < 7)
            {
                HP = HP / 2;
                // Progress at or below one half starts in phase 2, rescaled to the full phase:
                // 0.25 becomes 0.5 of the halved HP.
                if (save.PowerBossProgress <= 0.5f)
                {
                    currentHP = HP * (save.PowerBossProgress * 2.0f);
                    OverrideBossPhase(2);
                    resetCounter = 1;

                }
                else
                {
                    currentHP = HP * ((save.PowerBossProgress - 0.5f) * 2.0f);
                    resetCounter = 0;
                }
            }
            else
            {
                HP /= 3;
                // Same mapping for thirds: progress 0.5 gives (0.5 − 1/3) × 3 = 0.5 of the
                // per-phase HP, starting in phase 2.
                if (save.PowerBossProgress <= (1.0f / 3.0f))
                {
                    currentHP = HP * (save.PowerBossProgress * 3.0f);
                    OverrideBossPhase(3);
                    resetCounter = 2;
                }
                else if (save.PowerBossProgress <= (2.0f / 3.0f))
                {
                    currentHP = HP * ((save.PowerBossProgress - (1.0f / 3.0f)) * 3.0f);
                    OverrideBossPhase(2);
                    resetCounter = 1;
                }
                else
                {
                    currentHP = HP * ((save.PowerBossProgress - (2.0f / 3.0f)) * 3.0f);
                    resetCounter = 0;
                }
            }
        }
        else
        {
            currentHP = HP;
            resetCounter = 0;
        }
        m_hp.Value = currentHP;
    }

    public void OnDamageReceived()
    {
        // Disabled HP drops the hit without publishing any change message.
        if (!m_bEnable)
        {
            return;
        }

        //Shield raised, publish block message
        if (gameObject.CompareTag("Player") && DarkletTeamManager.Instance.ShieldHit())
        {
            // Returns before reading the damage attribute, so a blocked hit never touches HP.
            CompMessenger.Publish(ComponentMessages.DAMAGE_BLOCKED);
            return;
        }

        // Other DAMAGE_RECEIVED listeners such as ComponentIceBossPhases.OnDamage rewrite this
        // attribute; the value used is whatever it holds when this listener runs.
        Attribute<float> damageAttrib = GetAttribute<float>(AttributeKeys.DAMAGE_RECEIVED);
        m_hp.Value -= damageAttrib.Value;
        currentHP = m_hp.Value;
        // Published before the clamp below, so listeners can see a negative value on the killing
        // hit.
        CompMessenger.Publish(messageOnHPChange);

        if (m_hp.Value <= 0)
        {
            m_hp.Value = 0;
            // Switching damage off stops further hits until a reset or the enable message turns it
            // back on.
            OnHPDisable();
            CompMessenger.Publish(messageOnHPZero);
        }
	}

    public void OnReset()
    {
        resetCounter++;

        if (triggeredBySelf)
        {
            return;
        }

        // Restores HP, which in power boss mode is the per-phase share, not the scaled total.
        m_hp.Value = HP;
        currentHP = m_hp.Value;
        OnHPEnable();
    }

    public void OnHPEnable()
    {
        m_bEnable = true;

        if (GetComponent<ComponentBossPhases>() != null)
        {
            ComponentBlink[] allBlinks = GetComponents<ComponentBlink>();

            foreach(ComponentBlink blink in allBlinks)
            {
                // Only blinks and sounds bound to a damage message change, so other feedback on
                // the boss is left alone.
                if (blink.MessageToBlink == ComponentMessages.DAMAGE_FILTERED || blink.MessageToBlink == ComponentMessages.DAMAGE_RECEIVED)
                {
                    blink.blinkColor = ComponentSettings.Blink_HurtColor;
                }
            }

            ComponentSound[] allSounds = GetComponents<ComponentSound>();

            foreach(ComponentSound sound in allSounds)
            {
                if (sound.message == ComponentMessages.DAMAGE_FILTERED || sound.message == ComponentMessages.DAMAGE_RECEIVED)
                {
                    sound.sound = SoundNames.SFX_GAME_BOSS_HIT;
                    sound.ResetClip();
                }
            }
        }
    }

    /// <summary>
    /// Mirror of OnHPEnable: damage off, shielded blink color and invulnerable hit sound.
    /// </summary>
    public void OnHPDisable()
    {
        m_bEnable = false;

        if (GetComponent<ComponentBossPhases>() != null)
        {
            ComponentBlink[] allBlinks = GetComponents<ComponentBlink>();

            foreach(ComponentBlink blink in allBlinks)
            {
                if (blink.MessageToBlink == ComponentMessages.DAMAGE_FILTERED || blink.MessageToBlink == ComponentMessages.DAMAGE_RECEIVED)
                {
                    blink.blinkColor = ComponentSettings.Blink_ShieldedColor;
                }
            }

            ComponentSound[] allSounds = GetComponents<ComponentSound>();

            foreach(ComponentSound sound in allSounds)
            {
                if (sound.message == ComponentMessages.DAMAGE_FILTERED || sound.message == ComponentMessages.DAMAGE_RECEIVED)
                {
                    sound.sound = SoundNames.SFX_GAME_OBJECT_INVUL_HIT;
                    sound.ResetClip();
                }
            }

        }
    }

    /// <summary>
    /// Requires the phase component matching the save game's current boss element; its startAtPhase
    /// is read when that component enables, as ComponentIceBossPhases.OnEnable does.
    /// </summary>
    public void OverrideBossPhase(int level)
    {
        SaveGame save = SaveGameManager.Instance.SaveGame;

        switch(save.CurrPowerBossElem)
        {
            case WorldElements.Earth:
                GetComponent<ComponentEarthBossPhases>().startAtPhase = level;
                break;
            case WorldElements.Fire:
                GetComponent<ComponentFireBossPhases>().startAtPhase = level;
                break;
            case WorldElements.Wind:
                GetComponent<ComponentWindBossPhases>().startAtPhase = level;
                break;
            case WorldElements.Water:
                GetComponent<ComponentWaterBossPhases>().startAtPhase = level;
                break;
            case WorldElements.Magma:
                GetComponent<ComponentMagmaBossPhases>().startAtPhase = level;
                break;
            case WorldElements.Ice:
                GetComponent<ComponentIceBossPhases>().startAtPhase = level;
                break;
            case WorldElements.Lightning:
                GetComponent<ComponentLightningBossPhases>().startAtPhase = level;
                break;
            case WorldElements.Mud:
                GetComponent<ComponentMudBossPhases>().startAtPhase = level;
                break;
        }

        if (GetComponent<ComponentControllerData>() != null)
        {
            GetComponent<ComponentControllerData>().startAtPhase = level;
        }
    }
}
