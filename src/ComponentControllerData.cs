/*
 * Moves a boss through numbered phases; each phase takes its behaviour, speed and waypoint offsets
 * from the same index of three parallel arrays. OnEnable counts the usable phases and picks the
 * starting one. InitData records the start position, publishes it as BOSS_SPAWN_POS and loads that
 * phase, and SetUpController hands the loaded values to ComponentEnemyController. The phase-start
 * message advances one phase and the phase-stop message sends the boss back to its recorded
 * position. InitData must run before either message, since both build paths from that position.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

[Serializable]
public class WaypointVectorsArray
{
    public Vector2[] wayPoints;
}

[RequireComponent(typeof(ComponentEnemyController))]
public class ComponentControllerData : ComponentBase
{
    public ComponentMessages      messageNextPhase, messagePhaseStart, messagePhaseStop;

    public EnemyBehaviourMode[]   behaviour;
    public float[]                movementSpeed;
    public WaypointVectorsArray[] WaypointData;

    /// <summary>
    /// Phases are counted from one; OnEnable lowers any value above the usable phase count to that
    /// count.
    /// </summary>
    public int                    startAtPhase = 1;

    private int                   m_currentPhase;
    private int                   m_noOfPhases;
    private Vector3               m_originalPosition;
    private Spawner               m_spawner;
    EnemyBehaviourMode            m_currentBehaviour;
    float                         m_currentSpeed;
    Vector2[]                     m_currentWaypoints;

    public override void Init()
	{
		base.Init();
	}

    void OnEnable()
    {
        this.Family = ComponentFamily.MOVEMENT;
        // The shortest array decides the count, so a phase exists only where all three arrays have
        // an entry; for example, lengths 3, 2 and 4 give 2 phases.
        m_noOfPhases = Mathf.Min(Mathf.Min(behaviour.Length, movementSpeed.Length), WaypointData.Length);

        m_currentPhase = startAtPhase <= m_noOfPhases ? startAtPhase : m_noOfPhases;

        CompMessenger.Listen(messagePhaseStart, OnPhaseStart);
        CompMessenger.Listen(messagePhaseStop, OnPhaseStop);
        EnableUpdates();
    }


    void OnDisable()
    {
        CompMessenger.Remove(messagePhaseStart, OnPhaseStart);
        CompMessenger.Remove(messagePhaseStop, OnPhaseStop);
        DisableUpdates();
    }


    public void InitData()
    {
        m_originalPosition = transform.position;
        // This is the same key ComponentBossMinionSpawner reads to place its minions and their
        // paths.
        AddAttribute<Vector3>(AttributeKeys.BOSS_SPAWN_POS, m_originalPosition);
        
        // Phases are counted from one, so phase 1 reads index 0.
        m_currentSpeed = movementSpeed[m_currentPhase - 1];
        m_currentBehaviour = behaviour[m_currentPhase - 1];
        m_currentWaypoints = WaypointData[m_currentPhase - 1].wayPoints;

    }
    public void SetUpController()
    {
        m_spawner = new Spawner(
            0,
            0,
            0,
            ArrayToList(m_currentWaypoints),
            GameObjectType.NULL,
            0,
            0,
            ProjectileDirection.NORTH,
            m_currentBehaviour
        );

        gameObject.GetComponent<ComponentEnemyController>().SetUp(
            m_spawner
        );

        gameObject.GetComponent<ComponentEnemyController>().MovementSpeed = m_currentSpeed;
    }

    void OnPhaseStop()
    {
        // Holds the boss at a single waypoint with zero offset, which is its recorded original
        // position, moving at speed 10 in cycle mode.
        m_currentSpeed = 10;
        m_currentBehaviour = EnemyBehaviourMode.BEHAVE_CYCLE;

        m_currentWaypoints = new Vector2[1] { Vector2.zero };

        SetUpController();

    }

    void OnPhaseStart()
    {
        // At the last phase, further start messages change nothing and the boss keeps its current
        // path.
        if (m_currentPhase >= m_noOfPhases)
            return;

        m_currentPhase++;

        m_currentSpeed = movementSpeed[m_currentPhase - 1];
        m_currentBehaviour = behaviour[m_currentPhase - 1];
        m_currentWaypoints = WaypointData[m_currentPhase - 1].wayPoints;

        SetUpController();

    }


    /// <summary>
    /// Example: an offset of (5, -2) with an original position of (0, 10, 3) gives (5, 8, 3); the z
    /// value always comes from the original position.
    /// </summary>
    List<Vector3> ArrayToList(Vector2[] wpts)
    {
        List<Vector3> controlPoints = new List<Vector3>();
        foreach (Vector2 point in wpts)
        {
            controlPoints.Add(new Vector3(point.x + m_originalPosition.x, point.y + m_originalPosition.y, m_originalPosition.z));
        }
        return controlPoints;
    }
}
