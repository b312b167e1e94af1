using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// This is a custom boss component that does all the logic
/// on handling what the boss would do in each phase.
/// </summary>
public class ComponentLightningBossPhases : ComponentBossPhases
{
	public int startAtPhase = 1;
	public ComponentMessages messageNextPhase;
	public ComponentMessages messageOnNoMorePhases;
	public ComponentMessages messageOnNewPhaseStart;
	public ComponentMessages messageToBurst;
	public ComponentMessages messageOnRestore;
	public float[] phaseCooldowns;
	public float phaseIntervals;
	public float damageToBurst = 500;
	
	int m_noOfPhase;
	int m_currentPhase;
	float m_phaseCoolDownTimer;
	GameObject m_hpBar;
	bool m_bEnabled = false;
	bool m_bIsInPhase = true;
    bool m_isPositionInitialized = false;

    #region BASE COMPONENT SYSTEM

	/// <summary>
	/// Initialize the component.
	/// </summary>
	public override void Init()
	{
		Family = ComponentFamily.ATTRIBUTES;
        
		// Set the listener for class and check for trigger collisions
		CompMessenger.Listen(messageNextPhase, OnNextPhase);
        CompMessenger.Listen(messageOnRestore, RestoreBoss);
		CompMessenger.Listen(ComponentMessages.DAMAGE_RECEIVED, OnDamageTaken);
		CompMessenger.Listen(ComponentMessages.SYS_ENABLE, OnEnable);
		CompMessenger.Listen(ComponentMessages.SYS_DISABLE, OnDisable);
	}
	
	/// <summary>
	/// Enabling of component.
	/// </summary>
	public void OnEnable()
	{
		m_noOfPhase = phaseCooldowns.Length;
		// Clamps the starting phase to the number of cooldown entries, so startAtPhase 5 with
		// three cooldowns starts at phase 3. A value below 1 is not clamped.
		m_currentPhase = (startAtPhase <= m_noOfPhase)? startAtPhase: m_noOfPhase;
		m_phaseCoolDownTimer = phaseIntervals;
		m_bEnabled = true;
		CompMessenger.Remove(messageNextPhase, OnNextPhase);
		CompMessenger.Listen(messageNextPhase, OnNextPhase);
		EnableUpdates();
	}
	
	/// <summary>
	/// Unity's Start Function.
	/// </summary>
	void Start()
	{
		// Phases are 1-based while messageOnPhaseReady is indexed from 0, so phase 1 publishes
		// messageOnPhaseReady[0].
		PublishPhaseChange(m_currentPhase-1);
	}
	
	/// <summary>
	/// Disabling of component.
	/// </summary>
	public void OnDisable()
	{
		CompMessenger.Remove(messageNextPhase, OnNextPhase);
		DisableUpdates();
	}
	
	/// <summary>
	/// Cleaning up of component.
	/// </summary>
	public override void CleanUp()
	{
		CompMessenger.Remove(messageNextPhase, OnNextPhase);
        CompMessenger.Remove(messageOnRestore, RestoreBoss);
		CompMessenger.Remove(ComponentMessages.SYS_ENABLE, OnEnable);
		CompMessenger.Remove(ComponentMessages.SYS_DISABLE, OnDisable);
	}
	
	/// <summary>
	/// Publish the phase messages.
	/// </summary>
	/// <param name="phase">Phase to trigger.</param>
	void PublishPhaseChange(int phase)
	{
		// Phases beyond the length of messageOnPhaseReady publish nothing, and the phase still
		// advances.
		if( phase < messageOnPhaseReady.Length )
		{
			CompMessenger.Publish(messageOnPhaseReady[phase]);
			Transform thisTransform = transform;
			for( int index = 0; index < thisTransform.childCount; ++index )
			{
				// Each direct child also receives the phase message through the manager;
				// grandchildren do not.
				GameObjectManager.Instance.Publish( thisTransform.GetChild(index).gameObject, messageOnPhaseReady[phase] );
			}
		}
	}
	
	/// <summary>
	/// Phase increment on message.
	/// </summary>
	void OnNextPhase()
	{
		// On the last phase the counter stays put and only messageOnNoMorePhases is sent; the
		// update loop then stops because m_bEnabled is cleared.
		if( m_currentPhase >= m_noOfPhase )
		{
			CompMessenger.Publish(messageOnNoMorePhases);
			
			// Disable the component
			m_bEnabled = false;
		}
		else
		{
			++m_currentPhase;
			PublishPhaseChange(m_currentPhase-1);
			m_phaseCoolDownTimer = phaseIntervals;
		}
		// Both branches drop back into the between-phase cooldown, which counts down
		// phaseIntervals before messageOnNewPhaseStart.
		m_bIsInPhase = false;
	}
	
	/// <summary>
	/// Updates the phases every update loop.
	/// </summary>
	/// <param name="deltaTime">Delta time.</param>
	public override void DoUpdate(float deltaTime)
	{
        // The spawn position is recorded on the first update, even while the component is
        // disabled, so BOSS_SPAWN_POS holds wherever the boss stood then.
        if (!m_isPositionInitialized)
        {
            SetAttribute<Vector3>(AttributeKeys.BOSS_SPAWN_POS, transform.position);
            m_isPositionInitialized = true;
        }

		if( !m_bEnabled ) { return; }

		if( !m_bIsInPhase )
		{
			// Cooldown until next phase
			if( m_phaseCoolDownTimer <= 0 )
			{
				CompMessenger.Publish(messageOnNewPhaseStart);
				m_bIsInPhase = true;
			}
			else
			{
				m_phaseCoolDownTimer -= deltaTime;
			}
		}
		else
		{
			UpdatePhase(deltaTime);
		}
	}

	#endregion

	/// <summary>
	/// On taking damage, shorten the current phase cooldown.
	/// </summary>
	void OnDamageTaken()
	{
		// Each damage message takes one whole second off the timer, whatever the damage amount,
		// and the timer may go below zero.
		--m_phaseCoolDownTimer;
	}
	
	/// <summary>
	/// Updates the phase.
	/// </summary>
	/// <param name="deltaTime">Delta time.</param>
	void UpdatePhase(float deltaTime)
	{
		// Cooldown until next phase
		if( m_phaseCoolDownTimer <= 0 )
		{
			CompMessenger.Publish(messageToBurst);

			// Should disable the component
			m_bEnabled = false;
			
			// After the burst the timer is reloaded with the current phase's cooldown, but updates
			// stay halted until messageOnRestore sets m_bEnabled again.
			m_phaseCoolDownTimer = phaseCooldowns[ m_currentPhase-1 ];
		}
		else
		{
			m_phaseCoolDownTimer -= deltaTime;
		}
	}

    /// <summary>
    /// Restores the boss.
    /// </summary>
    void RestoreBoss()
    {
        // Only the enabled flag is restored; the phase and timer keep the values left by the
        // burst.
        m_bEnabled = true;
    }
}
