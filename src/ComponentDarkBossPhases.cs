/*
 * Runs a multi-phase boss fight; the number of phases is phaseIntervals.Length. OnEnable starts at
 * startAtPhase, clamped to that count, publishes that phase's ready message to the object and its
 * children, and loads the phase's waiting interval. DoUpdate counts the interval down and
 * publishes messageOnNewPhaseStart. UpdatePhase then steps a fixed action cycle on the same
 * m_timer: elementals, pause, darklings, shroud, then repeated weapon fire. messageNextPhase
 * advances the phase or, after the last one, publishes messageOnNoMorePhases and stops; a drop
 * below half HP restarts the cycle.
 */
using UnityEngine;
using System.Collections.Generic;

public class ComponentDarkBossPhases : ComponentBossPhases
{
	public ComponentMessages messageNextPhase;
	public ComponentMessages messageOnFire;
	public ComponentMessages messageOnSpawnElementals;
	public ComponentMessages messageOnPause;
	public ComponentMessages messageOnShroud;
	public ComponentMessages messageOnSpawnDarklings;
	public ComponentMessages messageOnHPHalf;
	public ComponentMessages messageOnNoMorePhases;
	public ComponentMessages messageOnNewPhaseStart;
	public ComponentMessages messageOnHPChange;

	/// <summary>
	/// Fetched in Init and used by PublishPhaseChange. It is active from phase index 1 onward, so
	/// it is off in the first phase.
	/// </summary>
	ComponentRandomSpawnInRegion m_shroudSpawner;

	int m_noOfPhase;
	/// <summary>
	/// The phase number is 1-based, so every array lookup uses m_currentPhase - 1.
	/// </summary>
	int m_currentPhase;

	enum DARKBOSSACTIONS : int
	{
		IDLE,
		SPAWNELEMENTALS,
		PAUSE,
		SPAWNDARKLINGS,
		SPAWNSHROUD,
		FIREWEAPON
	}
	DARKBOSSACTIONS m_currentAction;

	/// <summary>
	/// False while the phase interval is counting down and true while the action cycle runs;
	/// OnMessage clears it.
	/// </summary>
	bool m_bIsInPhase;
	
	/// <summary>
	/// One timer serves both states: it holds the phase interval before the cycle and the current
	/// action's duration during it.
	/// </summary>
	float m_timer;

	GameObject m_hpBar;

	bool m_bEnabled;

	/// <summary>
	/// Limits the half-HP reaction to once; it is cleared only when a new phase's cycle begins.
	/// </summary>
	bool m_isHalfHPTriggered;

	/// <summary>
	/// Holds the elementals from the latest SpawnElementals call; that call clears the list before
	/// refilling it.
	/// </summary>
	private List<GameObject> elementalList = new List<GameObject>();
	public float weaponFireCooldown = 3;
	public float spawnElementalsDuration = 3;
	public float pauseDuration = 1;
	public float spawnDarklingDuration = 3;
	public int startAtPhase = 1; // for debugging , except not all agents are spawned

	/// <summary>
	/// Each phase needs one waiting interval in seconds. startAtPhase must be at least 1, because
	/// lookups subtract 1.
	/// </summary>
	public float[] phaseIntervals = new float[3];

	public override void Init()
	{
		Family = ComponentFamily.ATTRIBUTES;

		m_shroudSpawner = GetComponent<ComponentRandomSpawnInRegion>();

		CompMessenger.Listen(messageNextPhase,new ComponentMessenger.ReceiveMessageDelegate(OnMessage));
		CompMessenger.Listen(messageOnHPChange, new ComponentMessenger.ReceiveMessageDelegate(OnDamage));

		CompMessenger.Listen(ComponentMessages.SYS_ENABLE,new ComponentMessenger.ReceiveMessageDelegate(OnEnable));
		CompMessenger.Listen(ComponentMessages.SYS_DISABLE,new ComponentMessenger.ReceiveMessageDelegate(OnDisable));
	}

	public void OnEnable()
	{
		// Pairs with the Listen in Init and the Remove in OnDisable; removing first keeps a
		// re-enable from stacking a second OnMessage subscription.
		CompMessenger.Remove(messageNextPhase,new ComponentMessenger.ReceiveMessageDelegate(OnMessage));
		CompMessenger.Listen(messageNextPhase,new ComponentMessenger.ReceiveMessageDelegate(OnMessage));

		m_noOfPhase = phaseIntervals.Length;
		// With startAtPhase 5 and three intervals, play starts at phase 3, which is index 2.
		m_currentPhase = (startAtPhase <= m_noOfPhase) ? startAtPhase : m_noOfPhase; // Debug
		PublishPhaseChange(m_currentPhase - 1); // phase starts from phase 1 , not 0
		m_timer = phaseIntervals[m_currentPhase - 1];

		m_bEnabled = true;

		EnableUpdates();
	}

	void Start()
	{
		// Unity calls Start once before the first Update; this republishes the ready message for
		// the current phase index.
		PublishPhaseChange(m_currentPhase - 1); // phase starts from phase 1 , not 0
	}

	public void OnDisable()
	{
		CompMessenger.Remove(messageNextPhase,new ComponentMessenger.ReceiveMessageDelegate(OnMessage));

		DisableUpdates();
	}

	public override void CleanUp()
	{
		CompMessenger.Remove(messageNextPhase,new ComponentMessenger.ReceiveMessageDelegate(OnMessage));

		CompMessenger.Remove(ComponentMessages.SYS_ENABLE,new ComponentMessenger.ReceiveMessageDelegate(OnEnable));
		CompMessenger.Remove(ComponentMessages.SYS_DISABLE,new ComponentMessenger.ReceiveMessageDelegate(OnDisable));
	}

	void PublishPhaseChange(int phase)
	{
		// messageOnPhaseReady comes from the base class. A phase index beyond its length publishes
		// nothing and leaves the spawner and HP bar unchanged.
		if(phase < messageOnPhaseReady.Length)
		{
			if ( phase >= 1 )
				m_shroudSpawner.IsActive = true;
			else
				m_shroudSpawner.IsActive = false;

			//turn off the hp bar once publish phase change
			GetComponent<ComponentHP>().OnHPDisable();
			// The HP bar is hidden at each phase change and shown again in the SPAWNSHROUD step.
			CompMessenger.Publish(messageOnPhaseReady[phase]);

			Transform trans = transform;
			int childCount = trans.childCount;

			// Each direct child gets the same phase message through GameObjectManager.
			for(int i = 0; i < childCount; ++i)
			{
				GameObjectManager.Instance.Publish(trans.GetChild(i).gameObject,
					messageOnPhaseReady[phase]);
			}
		}
	}

	void OnMessage()
	{
		// With three phases, a next-phase message in phase 3 publishes messageOnNoMorePhases and
		// stops DoUpdate instead of indexing past the array.
		if(m_currentPhase >= m_noOfPhase) // so it wont go overboard
		{
			CompMessenger.Publish(messageOnNoMorePhases);
			m_bEnabled = false;
		}
		else
		{
			m_currentPhase++;
			PublishPhaseChange(m_currentPhase - 1); // phase starts from phase 1 , not 0
			m_timer = phaseIntervals[m_currentPhase - 1];
		}

		// Sends DoUpdate back to counting down the new interval before the cycle restarts.
		m_bIsInPhase = false;
	}

	public override void DoUpdate(float deltaTime)
	{
		if(!m_bEnabled) return;

			// The timer only falls while out of phase. At zero, the new-phase message fires once
			// and UpdatePhase runs the IDLE step in the same frame.
			if(m_timer <= 0)
			{
				if(!m_bIsInPhase )
				{
					CompMessenger.Publish(messageOnNewPhaseStart);
					m_bIsInPhase = true;
					m_isHalfHPTriggered = false; // just in case we somehow missed the half hp re enable

					m_currentAction = DARKBOSSACTIONS.IDLE;


				}
			}
			else if(!m_bIsInPhase)
				m_timer -= deltaTime;

			if(m_bIsInPhase)
			{
				UpdatePhase(deltaTime);
			}
	}

	void UpdatePhase(float deltaTime)
	{
		// Each step runs when the timer reaches zero and sets the next action and its duration.
		// With the defaults, that is elementals for 3 s, a pause of 1 s and darklings for 3 s,
		// then fire every 3 s.
		if(m_timer <= 0)
		{
			switch(m_currentAction)
			{
			case DARKBOSSACTIONS.IDLE:
				// Records the boss position as BOSS_SPAWN_POS when a cycle starts.
				SetAttribute(AttributeKeys.BOSS_SPAWN_POS, transform.position);

				m_currentAction = DARKBOSSACTIONS.SPAWNELEMENTALS;
				SpawnElementals();
				CompMessenger.Publish(messageOnSpawnElementals);
				m_timer = spawnElementalsDuration;
				break;

			case DARKBOSSACTIONS.SPAWNELEMENTALS:
				m_currentAction = DARKBOSSACTIONS.PAUSE;
				DestroyElementals();
				CompMessenger.Publish(messageOnPause);
				m_timer = pauseDuration;
				break;

			case DARKBOSSACTIONS.PAUSE:
				m_currentAction = DARKBOSSACTIONS.SPAWNDARKLINGS;
				CompMessenger.Publish(messageOnSpawnDarklings);
				m_timer = spawnDarklingDuration;
				break;

			case DARKBOSSACTIONS.SPAWNDARKLINGS:
				m_currentAction = DARKBOSSACTIONS.SPAWNSHROUD;
				CompMessenger.Publish(messageOnShroud);

				// No timer is set, so the timer stays at or below zero and the SPAWNSHROUD step
				// runs on the next frame.
				break;

			case DARKBOSSACTIONS.SPAWNSHROUD:
				m_currentAction = DARKBOSSACTIONS.FIREWEAPON;
				// At zero, the first fire happens on the next frame. FIREWEAPON then repeats until
				// the phase changes or the half-HP reset.
				m_timer = 0;

				//turn on hp bar here

				GetComponent<ComponentHP>().OnHPEnable();
				break;

			case DARKBOSSACTIONS.FIREWEAPON:
				CompMessenger.Publish(messageOnFire);
				m_timer = weaponFireCooldown;
				break;
			}
		}
		else
			m_timer -= deltaTime;
	}

	void DestroyElementals()
	{
		// Each elemental is asked to remove itself with REMOVE_SELF; the list is left for the next
		// spawn to clear.
		for(int i = 0; i < elementalList.Count; ++i)
		{
			GameObjectManager.Instance.Publish(elementalList[i],
				ComponentMessages.REMOVE_SELF);
		}
	}

	void SpawnElementals() // spawn element that is hardcoded and publish all the element that are going to come
	{
		// Places four elementals at offsets (±100, ±20) from the boss. Phase 2 adds two at (±110,
		// 0) and phase 3 adds two at (±90, 35).
		elementalList.Clear();

		List<Vector3> dummyPath = new List<Vector3>();
		dummyPath.Add(transform.position);
		Vector3 spawnPosition = transform.position;
		Vector3 offSetIco1 = new Vector3(-100, -20);

		GameObject elem = EnemyManager.Instance.SpawnEnemy(dummyPath,
			GameObjectType.AGENT_ENEMY_WIND_TYPE1, 0.0f, ProjectileDirection.NORTH);

		Utility.SetPosition(elem.transform, new Vector3(offSetIco1.x, offSetIco1.y, 0) + spawnPosition);

		// One Spawner is shared by every SetUp call. Its path is the single boss position, with
		// BEHAVE_STOP_AT_END.
		Spawner s = new Spawner(0, 0, 0, dummyPath, GameObjectType.NULL, 0, 0, ProjectileDirection.NORTH, EnemyBehaviourMode.BEHAVE_STOP_AT_END, null);

		elem.GetComponent<ComponentEnemyController>().SetUp(
			s);

		elementalList.Add(elem);

		offSetIco1 = new Vector3(100, -20);

		elem = EnemyManager.Instance.SpawnEnemy(dummyPath,
			GameObjectType.AGENT_ENEMY_EARTH_TYPE1, 0.0f, ProjectileDirection.NORTH);

		Utility.SetPosition(elem.transform, new Vector3(offSetIco1.x, offSetIco1.y, 0) + spawnPosition);

		elem.GetComponent<ComponentEnemyController>().SetUp(
			s);

		elementalList.Add(elem);

		offSetIco1 = new Vector3(-100, 20);

		elem = EnemyManager.Instance.SpawnEnemy(dummyPath,
			GameObjectType.AGENT_ENEMY_FIRE_TYPE1, 0.0f, ProjectileDirection.NORTH);

		Utility.SetPosition(elem.transform, new Vector3(offSetIco1.x, offSetIco1.y, 0) + spawnPosition);

		elem.GetComponent<ComponentEnemyController>().SetUp(
			s);

		elementalList.Add(elem);

		offSetIco1 = new Vector3(100, 20);


		elem = EnemyManager.Instance.SpawnEnemy(dummyPath,
			GameObjectType.AGENT_ENEMY_WATER_TYPE1, 0.0f, ProjectileDirection.NORTH);

		Utility.SetPosition(elem.transform, new Vector3(offSetIco1.x, offSetIco1.y, 0) + spawnPosition);

		elem.GetComponent<ComponentEnemyController>().SetUp(
			s);

		elementalList.Add(elem);

		if (m_currentPhase == 2)
		{
			offSetIco1 = new Vector3(110,0);

			elem = EnemyManager.Instance.SpawnEnemy(dummyPath,
				GameObjectType.AGENT_ENEMY_MUD_TYPE1, 0.0f, ProjectileDirection.NORTH);

			Utility.SetPosition(elem.transform, new Vector3(offSetIco1.x, offSetIco1.y, 0) + spawnPosition);
			elem.GetComponent<ComponentEnemyController>().SetUp(
				s);

			elementalList.Add(elem);

			offSetIco1 = new Vector3(-110,0);
			elem = EnemyManager.Instance.SpawnEnemy(dummyPath,
				GameObjectType.AGENT_ENEMY_MAGMA_TYPE1, 0.0f, ProjectileDirection.NORTH);

			Utility.SetPosition(elem.transform, new Vector3(offSetIco1.x, offSetIco1.y, 0) + spawnPosition);
			elem.GetComponent<ComponentEnemyController>().SetUp(
				s);

			elementalList.Add(elem);
		}

		if (m_currentPhase == 3)
		{
			offSetIco1 = new Vector3(90,35);

			elem = EnemyManager.Instance.SpawnEnemy(dummyPath,
				GameObjectType.AGENT_ENEMY_LIGHTNING_TYPE1, 0.0f, ProjectileDirection.NORTH);

			Utility.SetPosition(elem.transform, new Vector3(offSetIco1.x, offSetIco1.y, 0) + spawnPosition);
			elem.GetComponent<ComponentEnemyController>().SetUp(
				s);

			elementalList.Add(elem);

			offSetIco1 = new Vector3(-90,35);
			elem = EnemyManager.Instance.SpawnEnemy(dummyPath,
				GameObjectType.AGENT_ENEMY_ICE_TYPE1, 0.0f, ProjectileDirection.NORTH);

			Utility.SetPosition(elem.transform, new Vector3(offSetIco1.x, offSetIco1.y, 0) + spawnPosition);
			elem.GetComponent<ComponentEnemyController>().SetUp(
				s);
			elementalList.Add(elem);
		}
	}

	void OnDamage()
	{
		ComponentHP hpTemp = GetComponent<ComponentHP>();
		if(hpTemp == null)
		{
			if(Debug.isDebugBuild)
				Debug.LogError("GetComponent ComponentHP in DarkBossPhases returned null?");

			return;
		}

		// ComponentHP.HP is compared with the HP attribute. With 1000, an attribute of 499
		// triggers because 500 > 499, while exactly 500 does not.
		float localHp = hpTemp.HP;
		float tempHP = GetAttribute<float>(AttributeKeys.HP).Value;
		bool isHpHalf = ((localHp * 0.5f) > tempHP);

		if(isHpHalf && !m_isHalfHPTriggered)
		{
			CompMessenger.Publish(messageOnHPHalf);

			// Elementals are removed here only during their own step; at any other step the pause
			// step has already removed them.
			if(m_currentAction == DARKBOSSACTIONS.SPAWNELEMENTALS)
				DestroyElementals();
			m_currentAction = DARKBOSSACTIONS.IDLE;
			// The phase interval restarts, but m_bIsInPhase stays true. UpdatePhase counts it down
			// and reruns the cycle from IDLE without a new-phase message.
			m_timer = phaseIntervals[m_currentPhase - 1];

			m_isHalfHPTriggered = true;
			//disable hp bar here as well
			GetComponent<ComponentHP>().OnHPDisable();
		}
	}
}
