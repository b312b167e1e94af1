/*
 * Runs a boss fight as a series of numbered phases, each made of a repeating attack cycle driven
 * by one countdown timer. Start lays out vertical lanes, gives the multi-direction weapon one
 * upward shot per lane, creates two fist children and announces the first phase. Between phases,
 * DoUpdate counts down phaseIntervals with HP switched off and then enters the phase. Inside a
 * phase, UpdatePhase steps through the cycle: left punch, right punch, left punch, move back,
 * wave, return to origin. The next-phase message advances the phase or, after the last one,
 * publishes the end message and disables DoUpdate's work.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ComponentMudBossPhases : ComponentBossPhases {
	public ComponentMessages messageNextPhase;
	public ComponentMessages messageOnNoMorePhases;
	public ComponentMessages messageOnNewPhaseStart;
	public ComponentMessages messageOnPunchLeft;
	public ComponentMessages messageOnPunchRight;
	public ComponentMessages messageOnMoveBack;
	public ComponentMessages messageOnMoveToOrigin;
	public ComponentMessages messageOnWave;
	public ComponentMessages meesageOnRotateFistLeft;
	public ComponentMessages meesageOnRotateFistRight;
    public float phaseIntervals, verticalLaneWidth = 50;
    /// <summary>
    /// Counted from 1. Start announces index startAtPhase - 1 of messageOnPhaseReady.
    /// </summary>
    public int startAtPhase = 1;
	public Vector3 moveBackOffset = new Vector3 (0, ComponentSettings.MudBoss_DefaultYOffset);
	public float punchInterval = 5f, wavePause = 5f, waveDuration = 5f,
		attackCooldown = 5f, rotationTime = 2f;

	private bool m_fistsRotating = false;
	private GameObject m_leftFist, m_rightFist;

	public enum MUDBOSSACTIONS {
		PUNCHING1, PUNCHING2, PUNCHING3, WAVEPREP, WAVING, IDLING
	}
	public MUDBOSSACTIONS m_currentAction = MUDBOSSACTIONS.IDLING;

    private int m_noOfPhase;
    private int m_currentPhase;
	/// <summary>
	/// Shared by the between-phase countdown, every attack step and the fist-rotation check; it
	/// only ever counts down.
	/// </summary>
	public float m_timer;
	private bool m_bIsInPhase;
	private Vector3 m_originPosition;
	private Vector3 m_wavingPosition;
    private List<float> m_mudslideLanes;
	/// <summary>
	/// Indexes of lanes already targeted in the current cycle, so punches avoid repeating a lane
	/// until every lane has been used.
	/// </summary>
	private List<int> m_punchedLanes;
	private GameObject m_hpBar;

	private bool m_bEnabled;

    public override void Init() {		
        m_currentPhase = startAtPhase;
        // The number of phases comes from the length of the inherited messageOnPhaseReady array.
        m_noOfPhase = messageOnPhaseReady.Length;
        Family = ComponentFamily.ATTRIBUTES;
        m_mudslideLanes = new List<float>();
		m_punchedLanes = new List<int>();
        CompMessenger.Listen(messageNextPhase, OnMessage);
        CompMessenger.Listen(ComponentMessages.SYS_ENABLE, OnEnable);
        CompMessenger.Listen(ComponentMessages.SYS_DISABLE, OnDisable);
    }

    public void OnEnable() {
		m_timer = phaseIntervals;
		m_bEnabled = true;
        // Removing the handler before listening again keeps it from being registered twice, since
        // Init already listened.
        CompMessenger.Remove(messageNextPhase, OnMessage);
        CompMessenger.Listen(messageNextPhase, OnMessage);
        EnableUpdates();
	}

	private void Start() {
		// Initialize must come first, because announcing a phase presets fist targets, and that
		// needs the fists and lanes Initialize creates.
		Initialize ();
		PublishPhaseChange (m_currentPhase - 1);
	}

    public void OnDisable() {
        CompMessenger.Remove(messageNextPhase, OnMessage);
        DisableUpdates();
    }
	
	public override void CleanUp() {
        CompMessenger.Remove(messageNextPhase, OnMessage);
        CompMessenger.Remove(ComponentMessages.SYS_ENABLE, OnEnable);
        CompMessenger.Remove(ComponentMessages.SYS_DISABLE, OnDisable);
	}

	private void PublishPhaseChange(int phase) {
		// Only the upper bound is checked, so an index past the last phase announces nothing.
		if(phase < messageOnPhaseReady.Length) {            
			m_punchedLanes.Clear ();
			m_currentAction = MUDBOSSACTIONS.IDLING;
			PresetHandTargets ();
			m_fistsRotating = false;
			CompMessenger.Publish(messageOnPhaseReady[phase]);
			Transform t = transform;
			int childCount = t.childCount;
			// The phase message also goes to each direct child, which includes both fists.
			for(int i = 0; i < childCount; i++) {
				GameObjectManager.Instance.Publish(t.GetChild(i).gameObject,
					messageOnPhaseReady[phase]);
			}
		}
	} 

    private void OnMessage() {
        // With 3 phases and m_currentPhase at 3, the message ends the fight instead of advancing.
        // At 2, it moves to phase 3 and announces index 2.
        if (m_currentPhase >= m_noOfPhase) {
            CompMessenger.Publish(messageOnNoMorePhases);
            m_bEnabled = false;
        } else {
            m_currentPhase++;
			if(UnityEngine.Debug.isDebugBuild) {
				Debug.Log ("Phase Change! Phase: " + m_currentPhase);
			}
			
			// If the phase ends during the wave steps, the wave message is published once more and
			// the boss is given a target displacement back to its origin before the new phase is
			// announced.
			if(m_currentAction == MUDBOSSACTIONS.WAVEPREP || m_currentAction == MUDBOSSACTIONS.WAVING) {
				CompMessenger.Publish (messageOnWave);
				SetAttribute (AttributeKeys.TARGET_POS, m_originPosition - transform.position);
				CompMessenger.Publish (messageOnMoveToOrigin);
			}
			PublishPhaseChange(m_currentPhase - 1);
            m_timer = phaseIntervals;
        }

		// This is set in both branches, so the next DoUpdate returns to the between-phase
		// countdown.
		m_bIsInPhase = false;
    }

	public override void DoUpdate(float deltaTime) {
		if(!m_bEnabled) return;
		if(!m_bIsInPhase) {
			if(m_timer <= 0) {
				if(UnityEngine.Debug.isDebugBuild) {
					Debug.Log ("Entering phase");
				}
				CompMessenger.Publish (messageOnNewPhaseStart);
				m_currentAction = MUDBOSSACTIONS.IDLING;
				// The timer is zeroed so the next UpdatePhase call starts the first punch without
				// waiting.
				m_timer = 0;
				m_bIsInPhase = true;
			}else {
                m_timer -= deltaTime;
                // HP is switched off on every countdown frame. It is switched on again only when
                // UpdatePhase leaves IDLING to throw a punch.
                gameObject.GetComponent<ComponentHP>().OnHPDisable();
			}
		}else {
			UpdatePhase (deltaTime);
		}

		//Fists rotation
		if(m_currentAction == MUDBOSSACTIONS.IDLING || MUDBOSSACTIONS.PUNCHING1 == m_currentAction ||
			m_currentAction == MUDBOSSACTIONS.PUNCHING2) {
			if(!m_fistsRotating) {
				// The fist that punches next is rotated: left before the punches thrown from
				// IDLING and PUNCHING2, right before the one thrown from PUNCHING1. Because the
				// timer counts down, rotation starts once fewer than rotationTime seconds remain;
				// with punchInterval 5 and rotationTime 2, that is 3 seconds into the wait.
				if(m_currentAction == MUDBOSSACTIONS.IDLING || m_currentAction == MUDBOSSACTIONS.PUNCHING2) {
					if(m_timer < rotationTime) {
						CompMessenger.Publish(meesageOnRotateFistLeft);
						m_fistsRotating = true;
					}
				}else {
					if(m_timer < rotationTime) {
						CompMessenger.Publish(meesageOnRotateFistRight);
						m_fistsRotating = true;
					}
				}
			}
		}
	}

	private void UpdatePhase(float deltaTime) {
		// A step fires on the first call that finds the timer at zero or below. Until then each
		// call only subtracts deltaTime, so a step lasts its interval plus up to one frame.
		if(m_timer <= 0) {
			switch(m_currentAction) {
                case MUDBOSSACTIONS.IDLING:
                    gameObject.GetComponent<ComponentHP>().OnHPEnable();
                    CompMessenger.Publish(messageOnPunchLeft);
                    m_timer = punchInterval;
                    m_currentAction = MUDBOSSACTIONS.PUNCHING1;
                    // PresetHandTargets runs after the action changes, so it aims the fist for the
                    // next punch. That is the right fist here, and the left fist after PUNCHING2
                    // begins and after the return to IDLING.
                    PresetHandTargets();
                    break;
                case MUDBOSSACTIONS.PUNCHING1:
                    CompMessenger.Publish(messageOnPunchRight);
                    m_timer = punchInterval;
                    m_currentAction = MUDBOSSACTIONS.PUNCHING2;
                    PresetHandTargets();
                    break;
                case MUDBOSSACTIONS.PUNCHING2:
                    CompMessenger.Publish(messageOnPunchLeft);
                    m_timer = punchInterval;
                    m_currentAction = MUDBOSSACTIONS.PUNCHING3;
                    // No preset is made here, because this punch is the last one of the cycle.
                    break;
                case MUDBOSSACTIONS.PUNCHING3:
                    // TARGET_POS holds a displacement from the boss's current position, not a
                    // world point.
                    SetAttribute(AttributeKeys.TARGET_POS, m_wavingPosition - transform.position);
                    CompMessenger.Publish(messageOnMoveBack);
                    m_timer = wavePause;
                    m_currentAction = MUDBOSSACTIONS.WAVEPREP;
                    break;
                case MUDBOSSACTIONS.WAVEPREP:
                    CompMessenger.Publish(messageOnWave);
                    m_timer = waveDuration;
                    m_currentAction = MUDBOSSACTIONS.WAVING;
                    break;
                case MUDBOSSACTIONS.WAVING:
                    SetAttribute(AttributeKeys.TARGET_POS, m_originPosition - transform.position);
                    CompMessenger.Publish(messageOnMoveToOrigin);
                    m_timer = attackCooldown;
                    m_currentAction = MUDBOSSACTIONS.IDLING;
                    PresetHandTargets();
                    break;
			}
		}else {
			m_timer -= deltaTime;
		}
	}

	public void PresetHandTargets() {
		// Clearing the flag lets DoUpdate start a fresh rotation for the fist that has just been
		// aimed.
		m_fistsRotating = false;
		switch(m_currentAction) {
			case MUDBOSSACTIONS.IDLING:
				// A new cycle starts here, so all lanes become available again.
				m_punchedLanes.Clear ();
				Vector3 randomPoint = RandomPunchPosition ();
				GameObjectManager.Instance.SetAttribute (
					m_leftFist, 
					AttributeKeys.TARGET_POS, 
					randomPoint - m_leftFist.transform.position);

                // The left fist drops destructible muck in phase 3, and the right fist does so
                // only in phase 2; every other punch drops the plain boss obstacle.
                if(m_currentPhase == 3) {
                    GameObjectManager.Instance.SetAttribute (
					    m_leftFist, 
					    AttributeKeys.OBJECT_DROPPED, 
					    GameObjectType.OBSTACLE_DESTRUCTIBLE_MUCK); 
                }else {
                    GameObjectManager.Instance.SetAttribute (
					    m_leftFist, 
					    AttributeKeys.OBJECT_DROPPED, 
					    GameObjectType.OBSTACLE_MUDBOSS);    
                }				
				// The move component receives the opposite displacement, pointing from the punch
				// point back to the fist.
				m_leftFist.GetComponent<ComponentMoveToRelativeOnMessage>().targetPosition = 
						m_leftFist.transform.position - randomPoint;
			break;
			case MUDBOSSACTIONS.PUNCHING1:
				randomPoint = RandomPunchPosition ();
				GameObjectManager.Instance.SetAttribute (
					m_rightFist, 
					AttributeKeys.TARGET_POS, 
					randomPoint - m_rightFist.transform.position);

                if(m_currentPhase == 2) {
                    GameObjectManager.Instance.SetAttribute (
					    m_rightFist, 
					    AttributeKeys.OBJECT_DROPPED, 
					    GameObjectType.OBSTACLE_DESTRUCTIBLE_MUCK); 
                }else {
                    GameObjectManager.Instance.SetAttribute (
					    m_rightFist, 
					    AttributeKeys.OBJECT_DROPPED, 
					    GameObjectType.OBSTACLE_MUDBOSS);    
                }			
				m_rightFist.GetComponent<ComponentMoveToRelativeOnMessage>().targetPosition = 
						m_rightFist.transform.position - randomPoint;
			break;
			case MUDBOSSACTIONS.PUNCHING2:
				randomPoint = RandomPunchPosition ();
				GameObjectManager.Instance.SetAttribute (
					m_leftFist, 
					AttributeKeys.TARGET_POS, 
					randomPoint - m_leftFist.transform.position);

                if(m_currentPhase == 3) {
                    GameObjectManager.Instance.SetAttribute (
					    m_leftFist, 
					    AttributeKeys.OBJECT_DROPPED, 
					    GameObjectType.OBSTACLE_DESTRUCTIBLE_MUCK); 
                }else {
                    GameObjectManager.Instance.SetAttribute (
					    m_leftFist, 
					    AttributeKeys.OBJECT_DROPPED, 
					    GameObjectType.OBSTACLE_MUDBOSS);    
                }			
				m_leftFist.GetComponent<ComponentMoveToRelativeOnMessage>().targetPosition = 
						m_leftFist.transform.position - randomPoint;
			break;
		}
	}

	public void Initialize() {
		m_originPosition = transform.position;
		m_wavingPosition = m_originPosition + moveBackOffset;

		ComponentWeaponMultiDirShot wc = GetComponent<ComponentWeaponMultiDirShot>();
		// The weapon's lists are rebuilt with one entry per lane, so each spawn point matches its
		// velocity by index.
		wc.projectileVelocities.Clear ();
		wc.projectileSpawnPoints.Clear ();

        float viewportWidth = CameraManager.Instance.GetViewportRect().width;
        // With a viewport 320 wide and a lane width of 50, this gives 6 lanes at x 25, 75 and so
        // on up to 275. The spawn points are shifted by half the width, to -135 up to 115 around
        // the boss, and each shot's y velocity is a third of the viewport height.
        int noPoints = (int)(viewportWidth / verticalLaneWidth);
        float halfWidth = verticalLaneWidth * 0.5f, offset = halfWidth;
        float speed = CameraManager.Instance.GetViewportRect().height/ 3;
        for(int i = 0; i < noPoints; i++) {
            float x = offset + verticalLaneWidth * i; 
            m_mudslideLanes.Add(x);
            wc.projectileSpawnPoints.Add(new Vector3(x - viewportWidth / 2, 0));
            wc.projectileVelocities.Add(new Vector3(0, speed));
        }

		m_leftFist = GameObjectManager.Instance.CreateGameObject(GameObjectType.AGENT_ENEMY_MUD_BOSS_LEFT);
		m_leftFist.transform.parent = base.transform;
		// Each fist sits 40 units to one side of the boss, 15 below it and at z -5, in the boss's
		// local space.
		m_leftFist.transform.localPosition = new Vector3(-40, -15, -5);

		m_rightFist = GameObjectManager.Instance.CreateGameObject(GameObjectType.AGENT_ENEMY_MUD_BOSS_RIGHT);
		m_rightFist.transform.parent = base.transform;
		m_rightFist.transform.localPosition = new Vector3(40, -15, -5);
	}

	private Vector3 RandomPunchPosition() {
		Vector3 vec;
        List<int> candidates = new List<int>();
		for(int i=0; i<m_mudslideLanes.Count; ++i) {
			// Lanes already listed in m_punchedLanes are left out of the candidates.
			if(m_punchedLanes.IndexOf(i) != -1) continue;
            candidates.Add(i);
		}
		// When every lane has been used, all lanes become candidates again.
		if(candidates.Count == 0) {
			m_punchedLanes.Clear ();
			for(int i=0; i<m_mudslideLanes.Count; ++i) candidates.Add(i);
		}
		// The int overload of Range excludes its maximum, so it is passed the candidate count.
		int index = UnityEngine.Random.Range (0, candidates.Count);
		float y = -CameraManager.Instance.GetViewportRect().height;
        y *= 0.6f;
		// y is drawn between 50 and -0.6 times the viewport height, then subtracted from the
		// boss's y. With a height of 480, the second bound is -288.
		y = UnityEngine.Random.Range(50f, y);
        float offset = verticalLaneWidth;
		// The x position is the lane width plus the width times the lane index, so lane 2 at width
		// 50 gives 150. This needs at least one lane, which Initialize creates when the viewport
		// is at least one lane wide.
		vec = new Vector3 (offset + verticalLaneWidth * candidates[index], 
                    base.transform.position.y - y, base.transform.position.z);
		// Recording the lane keeps it out of later picks until the list is cleared.
		m_punchedLanes.Add(candidates [index]);
		return vec;
	}
}
