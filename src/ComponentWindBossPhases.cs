/*
 * Runs a phased boss: five child parts are spawned in an arc under the boss, and while a phase
 * runs, a timer makes a random set of live parts fire at that phase's interval. While parts are
 * counted as alive, damage to the boss is halved and the parts flash a blocked colour. When the
 * count reaches zero, the boss's own damage blink is switched on. A next-phase message moves to
 * the next phase: it publishes that phase's ready message to the boss and its children, revives
 * the parts and restarts the cooldown. After the last phase it publishes the no-more-phases
 * message and stops updating. Start reads m_currentPhase, which OnEnable sets.
 */
using UnityEngine;
using System.Collections.Generic;

public class ComponentWindBossPhases : ComponentBossPhases
{
	public ComponentMessages messageNextPhase;
	public ComponentMessages messageToFire;
	public ComponentMessages messageOnNoMorePhases;
	public ComponentMessages messageOnNewPhaseStart;
	public float[] phaseCooldowns;
	public int[]	noOfFiringParts;
    public float phaseIntervals;
    public int startAtPhase = 1;

	private readonly int m_NUM_OF_PARTS = 5;
	private int	m_noOfPhase;
	private int	m_currentPhase;

	private Transform	m_transform;
	private float		m_weaponTimer;
    private float m_phaseCoolDownTimer;
	private bool m_bIsInPhase = true;
	private GameObject[] m_parts;
	private int			m_activeParts;
	private ComponentBlink m_blinkComponent;
	private GameObject m_hpBar;
    private bool m_bEnabled;
	private Dictionary<int, GameObject> m_selectedToFire = new Dictionary<int, GameObject>();

	public override void Init()
	{
		m_transform = transform;
		Family		= ComponentFamily.ATTRIBUTES;
		CompMessenger.Listen(messageNextPhase, new ComponentMessenger.ReceiveMessageDelegate(OnMessage));
		CompMessenger.Listen(ComponentMessages.DAMAGE_RECEIVED,
			new ComponentMessenger.ReceiveMessageDelegate(OnDamage));
        CompMessenger.Listen(ComponentMessages.SYS_ENABLE, 
            new ComponentMessenger.ReceiveMessageDelegate(OnEnable));
        CompMessenger.Listen(ComponentMessages.SYS_DISABLE,
            new ComponentMessenger.ReceiveMessageDelegate(OnDisable));
		CompMessenger.Listen(ComponentMessages.UPDATE_LEVELS,
			new ComponentMessenger.ReceiveMessageDelegate(OnBossPartDeath));
	}

    public void OnEnable()
    {
		// Phases are 1-based and limited by the shorter array: with 3 cooldowns and 4 firing
		// counts there are 3 phases, and a startAtPhase of 5 is clamped to 3.
		m_noOfPhase	= Mathf.Min(phaseCooldowns.Length, noOfFiringParts.Length);
		m_currentPhase	= (startAtPhase <= m_noOfPhase) ? startAtPhase : m_noOfPhase;
		m_weaponTimer	= 0;
        m_phaseCoolDownTimer = phaseIntervals;
		// Removing before listening keeps a repeated enable from adding a second OnMessage
		// registration.
		CompMessenger.Remove(messageNextPhase, new ComponentMessenger.ReceiveMessageDelegate(OnMessage));
		CompMessenger.Listen(messageNextPhase, new ComponentMessenger.ReceiveMessageDelegate(OnMessage));
		// The first enable spawns the parts; later enables revive the ones already owned.
		if(m_parts == null) InitParts(); else ReactivateParts();
		// The blink that reacts to DAMAGE_RECEIVED is the boss's own damage flash; if several
		// match, the last one wins. It stays off until OnBossPartDeath counts every part dead.
		ComponentBlink[] blinks = GetComponents<ComponentBlink>();
		for(int ii = 0; ii < blinks.Length; ii++)
		{
			if(blinks[ii].MessageToBlink == ComponentMessages.DAMAGE_RECEIVED)
			{
				m_blinkComponent = blinks[ii];
			}
		}
		m_blinkComponent.DisableUpdates();
        m_bEnabled = true;
		EnableUpdates();

    }

	private void Start()
	{
		PublishPhaseChange(m_currentPhase - 1);
	}

	public void OnDisable()
	{
		CompMessenger.Remove(messageNextPhase, new ComponentMessenger.ReceiveMessageDelegate(OnMessage));
		DisableUpdates();
	}

	public override void CleanUp()
	{
		CompMessenger.Remove(messageNextPhase, new ComponentMessenger.ReceiveMessageDelegate(OnMessage));
		CompMessenger.Remove(ComponentMessages.DAMAGE_RECEIVED,
			new ComponentMessenger.ReceiveMessageDelegate(OnDamage));
        CompMessenger.Remove(ComponentMessages.SYS_ENABLE, 
            new ComponentMessenger.ReceiveMessageDelegate(OnEnable));
        CompMessenger.Remove(ComponentMessages.SYS_DISABLE,
            new ComponentMessenger.ReceiveMessageDelegate(OnDisable));
		CompMessenger.Remove(ComponentMessages.UPDATE_LEVELS,
			new ComponentMessenger.ReceiveMessageDelegate(OnBossPartDeath));
	}

	private void InitParts()
	{
		m_parts				= new GameObject[m_NUM_OF_PARTS];
		// Local offsets under the boss, mirrored around x = 0.
		Vector3[]	partsPosition = new Vector3[] {
			new Vector3(65, -10, -1),
			new Vector3(40, -30, -1),
			new Vector3(0, -50, -1),
			new Vector3(-40, -30, -1),
			new Vector3(-65, -10, -1),
		};
		for(int ii = 0; ii < m_NUM_OF_PARTS; ii++)
		{
			m_parts[ii] =
                GameObjectManager.Instance.CreateGameObject(GameObjectType.AGENT_ENEMY_WIND_BOSS_PART, false);

			// The index suffix gives each spawned part a distinct name.
			m_parts[ii].name += " " + ii;
			m_parts[ii].transform.parent = m_transform;
			m_parts[ii].transform.localPosition = partsPosition[ii];
		}
		m_activeParts = m_NUM_OF_PARTS;
	}

	private void PublishPhaseChange(int phase)
	{
		// A phase index past the end of messageOnPhaseReady publishes nothing.
		if(phase < messageOnPhaseReady.Length)
		{
			CompMessenger.Publish(messageOnPhaseReady[phase]);

			Transform	ownTransform = transform;
			// The children include the parts parented in InitParts, so they also get the ready
			// message.
			for(int ii = 0, iiMax = ownTransform.childCount; ii < iiMax; ii++)
			{
				GameObjectManager.Instance.Publish(ownTransform.GetChild(ii).gameObject,
					messageOnPhaseReady[phase]);
			}
		}
	}

	private void OnMessage()
	{

		// Once the last phase has been reached, another next-phase message ends the fight:
		// m_bEnabled turns false and DoUpdate returns early from then on.
		if(m_currentPhase >= m_noOfPhase)
		{
			CompMessenger.Publish(messageOnNoMorePhases);
            m_bEnabled = false;
		}
		else
		{
			m_currentPhase++;
			PublishPhaseChange(m_currentPhase - 1);
			ReactivateParts();
			m_phaseCoolDownTimer = phaseIntervals;
			m_blinkComponent.DisableUpdates();
		}
		// Both branches stop firing; on advance, DoUpdate restarts it only after phaseIntervals
		// has counted down.
		m_bIsInPhase = false;
	}

	private void OnDamage()
	{
		if(m_activeParts > 0)
		{
			// The boss takes half damage while parts are counted alive, e.g. 10 becomes 5.
			float	damageFactor = GetAttribute<float>(AttributeKeys.DAMAGE_RECEIVED).Value;
			damageFactor *= 0.5f;
			SetAttribute<float>(AttributeKeys.DAMAGE_RECEIVED, damageFactor);
			foreach(GameObject part in m_parts)
			{
				// Each part flashes the blocked colour, then its colour goes back to the hurt
				// colour for its own later blinks.
				part.GetComponent<ComponentBlink>().blinkColor = ComponentSettings.Blink_BlockedColor;
				part.GetComponent<ComponentBlink>().OnTrigger();
				part.GetComponent<ComponentBlink>().blinkColor = ComponentSettings.Blink_HurtColor;
			}
		}
	}

	public override void DoUpdate(float deltaTime)
	{
        if(!m_bEnabled)
        {
            return;
        }

		// m_bIsInPhase starts true and only OnMessage clears it, so firing runs from the start
		// until the first next-phase message. After that it waits for this cooldown, and the same
		// frame that sets it true also fires.
		if(m_phaseCoolDownTimer <= 0)
		{
			if(!m_bIsInPhase)
			{
				CompMessenger.Publish(messageOnNewPhaseStart);
				m_bIsInPhase = true;
			}
		}
		else
		{
			m_phaseCoolDownTimer -= deltaTime;
		}

		if(m_bIsInPhase)
		{
			UpdatePhase(deltaTime);
		}
	}

	private void ReactivateParts()
	{
		foreach(GameObject part in m_parts)
		{
			// Each part gets TURN_OFF before it is made active again, and the live count is reset
			// to all five.
			GameObjectManager.Instance.Publish(part, ComponentMessages.TURN_OFF);
			part.SetActive(true);
		}
		m_activeParts = m_NUM_OF_PARTS;
	}

	private void UpdatePhase(float deltaTime)
	{
		m_weaponTimer += deltaTime;
		// Subtracting the cooldown keeps any overshoot. With a cooldown of 2 and a timer of 2.1,
		// the parts fire and the timer becomes 0.1. At most one volley is fired per frame.
		if(m_weaponTimer >= phaseCooldowns[m_currentPhase - 1])
		{
			PartsFireWeapon();
			m_weaponTimer -= phaseCooldowns[m_currentPhase - 1];
		}
	}

	/// <summary>
	/// Runs on UPDATE_LEVELS. When the count falls to zero or below, the boss's damage flash is
	/// enabled.
	/// </summary>
	private void OnBossPartDeath()
	{
		m_activeParts--;
		if(m_activeParts <= 0)
		{
			m_blinkComponent.EnableUpdates();
		}
	}

	private void PartsFireWeapon()
	{
		// The live count is rebuilt from activeSelf on each volley, which corrects any drift from
		// OnBossPartDeath.
		m_activeParts = m_NUM_OF_PARTS;
		foreach(GameObject part in m_parts)
		{
			if(!part.activeSelf)
			{
				m_activeParts--;
			}
		}

		// LASER_FIRED is published even when no part is left to fire.
		CompMessenger.Publish(ComponentMessages.LASER_FIRED);

		int	rand = -1;
		if(m_activeParts == 0)
		{
			return;
		}

		// The clamp lets the loop end: if a phase asks for 3 parts and 2 are alive, 2 fire.
		var	partsToFire = Mathf.Min(noOfFiringParts[m_currentPhase - 1], m_activeParts);
		while(m_selectedToFire.Count < partsToFire)
		{
			rand = Random.Range(0, m_parts.Length);
			// From a random start, the index steps forward and wraps until it finds an active part
			// that has not been chosen yet.
			for(; m_selectedToFire.ContainsKey(rand) || !m_parts[rand].activeSelf;
				rand = (rand + 1) % m_parts.Length) { }
			m_selectedToFire.Add(rand, m_parts[rand]);
			
			GameObjectManager.Instance.Publish(m_parts[rand], messageToFire);
		}
		// Clearing the dictionary lets the next volley choose from all parts again.
		m_selectedToFire.Clear();
	}
}
