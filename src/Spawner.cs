using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One spawn order of a level: once EnemyManager activates it (the camera reaches its trigger
/// line), it waits its delay and then spawns quantity enemies of its type, one every interval, on
/// its waypoints. Each spawned enemy's ComponentEnemyController follows this spawner's script, or
/// the preset script of its behaviour mode. Marked once all are out, so EnemyManager drops it.
/// </summary>
public class Spawner
{
    private float m_interval;
    private float m_weaponCooldown;
    private int m_quantity;
    private List<Vector3> m_wayPoints;
    private GameObjectType m_type;
    private float m_triggerLine;
    private float m_delay;
    private ProjectileDirection m_direction;
    private EnemyBehaviourMode m_mode;
    private List<EnemyScript> m_script;

    private bool m_active;
    private bool m_marked;
    private int m_spawned;
    private float m_timer;

    public Spawner(float interval, float weaponCooldown, int quantity, List<Vector3> wayPoints, GameObjectType type, float triggerLine, float delay, ProjectileDirection direction, EnemyBehaviourMode mode)
        : this(interval, weaponCooldown, quantity, wayPoints, type, triggerLine, delay, direction, mode, null)
    {
    }

    public Spawner(float interval, float weaponCooldown, int quantity, List<Vector3> wayPoints, GameObjectType type, float triggerLine, float delay, ProjectileDirection direction, EnemyBehaviourMode mode, List<EnemyScript> script)
    {
        m_interval = interval;
        m_weaponCooldown = weaponCooldown;
        m_quantity = quantity;
        m_wayPoints = wayPoints;
        m_type = type;
        m_triggerLine = triggerLine;
        m_delay = delay;
        m_direction = direction;
        m_mode = mode;
        m_script = script;
    }

    public bool Active
    {
        get { return m_active; }
        set { m_active = value; }
    }

    public bool Marked
    {
        get { return m_marked; }
    }

    public float TriggerLine
    {
        get { return m_triggerLine; }
    }

    public List<Vector3> WayPoints
    {
        get { return m_wayPoints; }
    }

    public EnemyBehaviourMode Mode
    {
        get { return m_mode; }
    }

    /// <summary>
    /// The steps an enemy of this spawner follows: the spawner's own script when its mode is
    /// BEHAVE_SCRIPT and it has one, else the preset for its mode.
    /// </summary>
    public List<EnemyScript> Script
    {
        get
        {
            if (m_mode == EnemyBehaviourMode.BEHAVE_SCRIPT && m_script != null)
            {
                return m_script;
            }
            return EnemyManager.Instance.GeneratePresetScript(m_mode, m_wayPoints.Count);
        }
    }

    public void DoUpdate(float deltaTime)
    {
        if (m_marked)
        {
            return;
        }

        m_timer += deltaTime;
        while (m_spawned < m_quantity && m_timer >= m_delay + m_spawned * m_interval)
        {
            GameObject enemy = EnemyManager.Instance.SpawnEnemy(m_wayPoints, m_type, m_weaponCooldown, m_direction);
            ComponentEnemyController controller = enemy.GetComponent<ComponentEnemyController>();
            if (controller != null)
            {
                controller.SetUp(this);
            }
            m_spawned++;
        }

        if (m_spawned >= m_quantity)
        {
            m_marked = true;
        }
    }
}
