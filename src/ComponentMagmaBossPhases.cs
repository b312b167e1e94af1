using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// This is a custom boss component that does all the logic
/// on handling what the boss would do in each phase.
/// </summary>
public class ComponentMagmaBossPhases : ComponentBossPhases
{
	public int startAtPhase = 1;
	public int gridX = 4;
	public int gridY = 4;
	public int minimumDistance = 2;
	public ComponentMessages messageNextPhase;
	public ComponentMessages messageToFire;
	public ComponentMessages messageToReposition;
	public ComponentMessages messageOnNoMorePhases;
	public ComponentMessages messageOnNewPhaseStart;
	public float[] phaseCooldowns;
	public float phaseIntervals;
	public Vector2 attackRange;
	
	int m_noOfPhase;
	int m_currentPhase;
	float m_phaseCoolDownTimer;
	GameObject m_hpBar;
	bool m_bEnabled = false;
	bool m_bIsInPhase = true;
	bool m_OriginalPosSaved = false;
	Vector3 m_OriginalPos;
	
	/// <summary>
	/// Initialize the component.
	/// </summary>
	public override void Init()
	{
		// This value is overwritten in OnEnable by the clamped starting phase.
		m_currentPhase = startAtPhase;
		Family = ComponentFamily.ATTRIBUTES;
		
		// Set the listener for class and check for trigger collisions
		CompMessenger.Listen(messageNextPhase, OnMessage);
		CompMessenger.Listen(messageToReposition, OnReposition);
		CompMessenger.Listen(ComponentMessages.SYS_ENABLE, OnEnable);
		CompMessenger.Listen(ComponentMessages.SYS_DISABLE, OnDisable);
	}
	
	/// <summary>
	/// Enabling of component.
	/// </summary>
	public void OnEnable()
	{
		m_noOfPhase = phaseCooldowns.Length;
		m_currentPhase = (startAtPhase <= m_noOfPhase)? startAtPhase: m_noOfPhase;
		m_phaseCoolDownTimer = phaseIntervals;
		m_bEnabled = true;
		CompMessenger.Remove(messageNextPhase, OnMessage);
		CompMessenger.Listen(messageNextPhase, OnMessage);
		EnableUpdates();
		// HP stays disabled through the opening interval and is re-enabled only when the boss
		// fires.
		GetComponent<ComponentHP>().OnHPDisable();
	}
	
	/// <summary>
	/// Unity's Start Function.
	/// </summary>
	void Start()
	{
		PublishPhaseChange(m_currentPhase-1);
	}
	
	/// <summary>
	/// Disabling of component.
	/// </summary>
	public void OnDisable()
	{
		CompMessenger.Remove(messageNextPhase, OnMessage);
		DisableUpdates();
	}
	
	/// <summary>
	/// Cleaning up of component.
	/// </summary>
	public override void CleanUp()
	{
		CompMessenger.Remove(messageNextPhase, OnMessage);
		CompMessenger.Remove(messageToReposition, OnReposition);
		CompMessenger.Remove(ComponentMessages.SYS_ENABLE, OnEnable);
		CompMessenger.Remove(ComponentMessages.SYS_DISABLE, OnDisable);
	}
	
	/// <summary>
	/// Publish the phase messages.
	/// </summary>
	/// <param name="phase">Phase to trigger.</param>
	void PublishPhaseChange(int phase)
	{
		if( phase < messageOnPhaseReady.Length )
		{
			CompMessenger.Publish(messageOnPhaseReady[phase]);
			Transform thisTransform = transform;
			for( int index = 0; index < thisTransform.childCount; ++index )
			{
				GameObjectManager.Instance.Publish( thisTransform.GetChild(index).gameObject, messageOnPhaseReady[phase] );
			}
		}
	}
	
	/// <summary>
	/// Phase increment on message.
	/// </summary>
	void OnMessage()
	{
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
		m_bIsInPhase = false;
	}
	
	/// <summary>
	/// Updates the phases every update loop.
	/// </summary>
	/// <param name="deltaTime">Delta time.</param>
	public override void DoUpdate(float deltaTime)
	{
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
				// HP is disabled again on every cooldown tick, so damage cannot land between
				// phases.
				GetComponent<ComponentHP>().OnHPDisable();
			}
		}
		else
		{
			UpdatePhase(deltaTime);
		}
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
			CompMessenger.Publish(messageToFire);
			// Firing opens the boss to damage until the next interval turns HP off again.
			GetComponent<ComponentHP>().OnHPEnable();
			// Phase n uses phaseCooldowns[n-1] as the delay until the next shot.
			m_phaseCoolDownTimer = phaseCooldowns[ m_currentPhase-1 ];
		}
		else
		{
			m_phaseCoolDownTimer -= deltaTime;
		}
	}
	
	/// <summary>
	/// Repositions the boss.
	/// </summary>
	void OnReposition()
	{
		// The first reposition fixes the anchor; all later positions are picked around that same
		// original point, not around the last one.
		if( !m_OriginalPosSaved )
		{
			m_OriginalPos = transform.position;
			m_OriginalPosSaved = true;
		}
			
		// The attack area is 2 * attackRange wide, split into grid cells; with attackRange.x 4 and
		// gridX 4 each step is 2 units.
		float gridStepSizeX = attackRange.x*2 / gridX;
		float gridStepSizeY = attackRange.y*2 / gridY;
		Vector3 previousPos = transform.position;
		Vector3 minimumVector = new Vector3(gridStepSizeX, gridStepSizeY, 0);
		// A new spot must be at least minimumDistance cells away, measured along the cell
		// diagonal; with steps 2 by 2 and distance 2 that is about 5.66 units.
		minimumVector = minimumVector * minimumDistance;
		// The upper bound multiplies the X step by both range components, so it is compared only
		// by squared length against the minimum.
		Vector3 maximumVector = new Vector3(gridStepSizeX*attackRange.x, gridStepSizeX*attackRange.y, 0);
		if( minimumVector.sqrMagnitude >= maximumVector.sqrMagnitude )
		{
			if( Debug.isDebugBuild )
			{
				Debug.LogError ("[Magma Boss] Error! Minimum Distance is more than attack range");
			}
			return;
		}
		
		// Generate the position
		int count = 0;
		// Because previousPos starts at the current position, the loop always runs at least once
		// and retries until the pick is far enough away.
		while( Vector3.Distance(previousPos, transform.position) < minimumVector.magnitude )
		{
			// X covers columns from -attackRange.x up to one step short of +attackRange.x around
			// the anchor.
			previousPos.x = m_OriginalPos.x + (UnityEngine.Random.Range(0, gridX) * gridStepSizeX) - attackRange.x;
			// Y only ever goes downward from the anchor, from 0 to gridY-1 steps below it.
			previousPos.y = m_OriginalPos.y + (UnityEngine.Random.Range(0, gridY) * gridStepSizeY) * -1;
			previousPos.z = transform.position.z;
			++count;
			
			// After 1000 tries the last candidate is used even if it is too close.
			if( count > 1000 )
			{
				if( Debug.isDebugBuild )
				{
					Debug.LogError("[Magma Boss] Taking too many iterations to find new position!");
				}
				break;
			}
		}

		// Change transform
		transform.position = previousPos;
		
		// Keeps the spawn-position attribute in step with the new location for other components
		// reading it.
		SetAttribute<Vector3>(AttributeKeys.BOSS_SPAWN_POS, transform.position);
	}
}
