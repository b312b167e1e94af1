/*
 * Runs the fire boss's attack cycle. After a cooldown the boss enters a phase. It then repeatedly
 * jumps to a lane taken from a shuffled order, fires two shots and dashes across the view until
 * the phase's lane quota is used, then waits and starts a new round. messageNextPhase advances the
 * phase, notifies child objects and sends the boss back toward its start position. Lane geometry
 * comes from the camera viewport in Init, and the start position is captured on the first update
 * after enable. Movement itself happens elsewhere: other components read TARGET_POS and react to
 * the move and dash messages.
 */
using UnityEngine;
using System.Collections.Generic;

public class ComponentFireBossPhases : ComponentBossPhases {

	public ComponentMessages messageNextPhase;
	public ComponentMessages messageOnFire;
	public ComponentMessages messageToFireWeapon;
	public ComponentMessages messageOnMoveStart;
	public ComponentMessages messageOnMoveStop;
	public ComponentMessages messageOnNoMorePhases;
	public ComponentMessages messageOnNewPhaseStart;
	
	public float[] phaseCooldowns;
	public int startAtPhase = 1;
	public float moveDuration = 2.5f;
	public float moveInterval = 1f;
	public float moveTimer;
	public bool isMoving;
	public bool isShowing;
	public float laneHeight = 150f;
	public int currentLane;
	
	private float xRange;
	private float yRange;
	private int laneCount;
	private List<int> laneSequence;
	
	private Vector3 m_initialPosition;
	private float m_verticalTop;
	private float m_verticalBottom;
	private float m_topLaneY;
	private Vector3 m_targetVector;
	
	public int m_noOfPhase;
	public int m_currentPhase;
	public float m_phaseCoolDownTimer = 0f;
	public float m_durationTimer;
	public bool m_bIsInPhase = false;
	public bool m_isInitialized = false;

	GameObject m_hpBar;

	public override void Init() {
		Family = ComponentFamily.ATTRIBUTES;

		// The viewport rect's height is negative (its yMin is the top edge), so it is negated here
		// and yRange is half the view's height less a margin. laneCount follows from it, so
		// viewport size decides how many horizontal lanes exist.
		yRange = (-CameraManager.Instance.GetViewportRect().height - 30) / 2;
		xRange = CameraManager.Instance.GetViewportRect().width / 2 + 40;
		
		// Example: yRange 300 and laneHeight 150 give laneCount = floor(600 / 150) = 4 horizontal
		// lanes.
		laneCount = Mathf.FloorToInt(yRange * 2f / laneHeight);
		if(Debug.isDebugBuild) {
			Debug.Log(laneCount + " lanes for total Y range of " + (yRange * 2));
		}
		laneSequence = new List<int>();
		// Two extra values, laneCount and laneCount + 1, stand for straight downward dashes and a
		// third, laneCount + 2, for a diagonal one (see Reposition), so the sequence holds
		// laneCount + 3 entries.
		for(int x = 0; x < laneCount + 3; x++) {
			laneSequence.Add(x);
		}
		// One entry per phase. Each round shuffles and walks only the first laneLevels entries of
		// laneSequence, so with laneCount 4 a round has 4, 6 or 7 dashes.
		laneLevels = new int[3] {laneCount, laneCount + 2, laneCount + 3};
		
		CompMessenger.Listen(messageNextPhase, OnMessage);
		CompMessenger.Listen(ComponentMessages.SYS_ENABLE, OnEnable);
		CompMessenger.Listen(ComponentMessages.SYS_DISABLE, OnDisable);
	}

	bool m_bEnabled = false;
	public void OnEnable() {
		m_noOfPhase = phaseCooldowns.Length;
		// startAtPhase is clamped down to the phase count. It must be at least 1 because it
		// indexes phaseCooldowns at startAtPhase - 1.
		m_currentPhase = startAtPhase <= m_noOfPhase ? startAtPhase : m_noOfPhase;
		m_phaseCoolDownTimer = phaseCooldowns[m_currentPhase - 1];
		GetComponent<ComponentHP>().OnHPDisable();
		m_bEnabled = true;
		// OnMessage is removed before it is added, so enabling again does not add a second
		// subscription.
		CompMessenger.Remove(messageNextPhase, OnMessage);
		CompMessenger.Listen(messageNextPhase, OnMessage);

		EnableUpdates();
	}

	void Start() {
		// Unity runs Start after OnEnable has set m_currentPhase, so the ready message for the
		// starting phase goes out on the first frame.
		PublishPhaseChange(m_currentPhase - 1);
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
		// Phases past the end of messageOnPhaseReady publish nothing. Otherwise the message goes
		// both to this object's messenger and to each direct child.
		if(phase < messageOnPhaseReady.Length) {
			CompMessenger.Publish(messageOnPhaseReady[phase]);
			
			Transform myTransform = transform;
			int childCount = myTransform.childCount;
			for(int i = 0; i < childCount; i++) {
				GameObjectManager.Instance.Publish(myTransform.GetChild(i).gameObject, messageOnPhaseReady[phase]);
			}
		}
	}
	
	private void OnMessage() {
		// Past the last phase the boss publishes messageOnNoMorePhases and its DoUpdate stops
		// working. In both branches it leaves the phase and heads back to the position captured on
		// first update.
		if(m_currentPhase >= m_noOfPhase) {
			CompMessenger.Publish(messageOnNoMorePhases);
			m_bEnabled = false;
		} else {
			m_currentPhase++;
			PublishPhaseChange(m_currentPhase - 1);
			m_phaseCoolDownTimer = phaseCooldowns[m_currentPhase - 1];
			GetComponent<ComponentHP>().OnHPDisable();
		}

		m_bIsInPhase = false;
		m_targetVector = m_initialPosition;
		// TARGET_POS holds the offset from the current position to the target, not an absolute
		// point.
		SetAttribute<Vector3>(AttributeKeys.TARGET_POS, m_targetVector - transform.position);
		CompMessenger.Publish(messageOnMoveStart);
	}
	
	public override void DoUpdate(float deltaTime) {
		if (!m_bEnabled) {
			return;
		}

		// The reference position is captured on the first enabled update rather than in Init.
		// Example: start y 0, yRange 300 and laneHeight 150 put lane 0 at y -225 and lane k at
		// -225 + 150k.
		if (!m_isInitialized) {
			m_initialPosition = transform.position;
			m_topLaneY = m_initialPosition.y - yRange + laneHeight / 2;
			m_verticalTop = m_initialPosition.y + yRange;
			m_verticalBottom = m_initialPosition.y - yRange;
			m_isInitialized = true;
			ShuffleLanes();
		}

		if(!m_bIsInPhase) {
			if(m_phaseCoolDownTimer <= 0f) {
				CompMessenger.Publish(messageOnNewPhaseStart);
				m_bIsInPhase = true;
				// The same timer is reused inside the phase. UpdatePhase counts this 0.5 down only
				// after the lane quota is used up, then fires and reloads it with the phase
				// cooldown for the next round.
				m_phaseCoolDownTimer = 0.5f;
			} else {
				m_phaseCoolDownTimer -= deltaTime;
			}
		} else {
			UpdatePhase(deltaTime);
		}
	}

	private bool m_isRight;
	private bool m_isDown;
	private int[] laneLevels;

	private void UpdatePhase(float deltaTime) {
		// End of a round: publish messageOnFire, reshuffle, and restart from the first lane with
		// the full cooldown as the next post-lane wait.
		if (m_phaseCoolDownTimer <= 0f) {
			CompMessenger.Publish(messageOnFire);
			ShuffleLanes();
			isMoving = false;
			currentLane = 0;
			m_phaseCoolDownTimer = phaseCooldowns[m_currentPhase - 1];
		} else if (currentLane < laneLevels[m_currentPhase - 1]) {
			// Each lane alternates a wait and a move. During the wait, the boss jumps to the next
			// lane and fires on the frame moveTimer first exceeds 1. When the wait reaches
			// moveInterval, the move toward m_targetVector starts and HP is re-enabled. The move
			// ends after moveDuration.
			if (isMoving) {
				if (moveTimer < moveDuration) {
					moveTimer += deltaTime;
				} else {
					moveTimer = 0;
					isMoving = false;
					isShowing = false;
					CompMessenger.Publish(messageOnMoveStop);
				}
			} else {
				if (moveTimer < moveInterval) {
					moveTimer += deltaTime;
					if (!isShowing && moveTimer > 1) {
						isShowing = true;
						Reposition(laneSequence[currentLane]);
						FireWeapon();
						currentLane++;
						// Flipping m_isRight after firing alternates the side the boss appears on
						// from one lane to the next.
						m_isRight = !m_isRight;
					}
				} else {
					moveTimer = 0;
					isMoving = true;
					isShowing = false;
					SetAttribute<Vector3>(AttributeKeys.TARGET_POS, m_targetVector - transform.position);
					CompMessenger.Publish(messageOnMoveStart);
					GetComponent<ComponentHP>().OnHPEnable();
				}
			}
		} else {
			m_phaseCoolDownTimer -= deltaTime;
		}
	}

	public void FireWeapon() {
		ComponentWeaponMultiDirShot weapon = GetComponent<ComponentWeaponMultiDirShot>();
		weapon.projectileVelocities.Clear();
		weapon.projectileSpawnPoints.Clear();
		Vector3 vel1;
		Vector3 vel2;
		// Shots leave at roughly 30 degrees either side of the dash axis: down-left and down-right
		// for vertical dashes, otherwise back across the view from the side the boss appears on.
		// Each shot has speed 80 and spawns 50 units out along its direction.
		if (m_isDown) {
			vel1 = new Vector3(0.5f, -0.87f, 0f);
			vel2 = new Vector3(-0.5f, -0.87f, 0f);
		} else {
			if (m_isRight) {
				vel1 = new Vector3(-0.87f, 0.5f, 0f);
				vel2 = new Vector3(-0.87f, -0.5f, 0f);
			} else {
				vel1 = new Vector3(0.87f, 0.5f, 0f);
				vel2 = new Vector3(0.87f, -0.5f, 0f);
			}
		}
		weapon.projectileVelocities.Add(vel1.normalized * 80f);
		weapon.projectileVelocities.Add(vel2.normalized * 80f);
		weapon.projectileSpawnPoints.Add(vel1.normalized * 50f);
		weapon.projectileSpawnPoints.Add(vel2.normalized * 50f);
		CompMessenger.Publish(messageToFireWeapon);
	}
	
	public void ShuffleLanes() {
		// Only the current phase's first laneLevels entries are shuffled. Integer Random.Range
		// excludes its upper bound, so j is always below i and each step swaps position i with a
		// strictly earlier one.
		for (int i = laneLevels[m_currentPhase - 1] - 1; i > 0; i--) {
			int j = Random.Range(0, i);
			int temp = laneSequence[i];
			laneSequence[i] = laneSequence[j];
			laneSequence[j] = temp;
		}
	}
	
	public void Reposition(int lane) {
		float posY = 0f;
		float targetX = 0f;
		float initX = 0f;
		Vector3 targetVector = new Vector3();
		// Horizontal lane: the boss is placed at that lane's height on the edge picked by
		// m_isRight (right edge when set) and targets the opposite edge. It publishes DASH_LEFT
		// when it starts on the right and DASH_RIGHT when it starts on the left.
		if (lane >= 0 && lane < laneCount) {
			posY = m_topLaneY + laneHeight * lane;
			if (m_isRight) {
				targetX = m_initialPosition.x + xRange;
				initX = m_initialPosition.x - xRange;
				CompMessenger.Publish(ComponentMessages.FIREBOSS_DASH_LEFT);
			} else {
				targetX = m_initialPosition.x - xRange;
				initX = m_initialPosition.x + xRange;
				CompMessenger.Publish(ComponentMessages.FIREBOSS_DASH_RIGHT);
			}
			targetVector = new Vector3(initX, posY, m_initialPosition.z);
			m_isDown = false;
		} else if (lane >= laneCount && lane <= laneCount + 1) {
			posY = m_verticalTop;
			targetX = m_initialPosition.x - xRange/6;
			if (m_isRight) {
				targetX = m_initialPosition.x + xRange/6;
			}
			targetVector = new Vector3(targetX, m_verticalBottom, m_initialPosition.z);
			CompMessenger.Publish(ComponentMessages.FIREBOSS_DASH_DOWN);
			m_isDown = true;
		} else {
			// Diagonal drop from one third of xRange on one side of centre to one third on the
			// other side.
			posY = m_verticalTop;
			targetX = m_initialPosition.x - xRange/3;
			initX = m_initialPosition.x + xRange/3;
			if (m_isRight) {
				targetX = m_initialPosition.x + xRange/3;
				initX = m_initialPosition.x - xRange/3;
			}
			targetVector = new Vector3(initX, m_verticalBottom, m_initialPosition.z);
			CompMessenger.Publish(ComponentMessages.FIREBOSS_DASH_DOWN);
			m_isDown = true;
		}
		// The position changes immediately as a jump. The dash target is stored, and UpdatePhase
		// publishes it as an offset when the move starts.
		transform.position = new Vector3(targetX, posY, m_initialPosition.z);
		m_targetVector = targetVector;
	}
}
