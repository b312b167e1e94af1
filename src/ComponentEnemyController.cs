using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Moves an enemy by the script of the Spawner it was set up with, one step at a time: M_WAYPT
/// moves to a waypoint at MovementSpeed units a second, M_HOLD waits its waitTime (-1 for good),
/// M_STOP ends the script, GOTO jumps back to its LABEL. W_START and W_STOP name other enemies and
/// are passed over.
/// </summary>
public class ComponentEnemyController : ComponentBase
{
    public float MovementSpeed = ComponentSettings.EnemyController_DefaultMovementSpeed;

    private Spawner m_spawner;
    private List<EnemyScript> m_script;
    private int m_line;
    private float m_holdTimer;

    public override void Init()
    {
        Family = ComponentFamily.MOVEMENT;
    }

    public override void CleanUp()
    {
        DisableUpdates();
    }

    public void SetUp(Spawner spawner)
    {
        m_spawner = spawner;
        m_script = spawner.Script;
        m_line = 0;
        m_holdTimer = 0f;
        EnableUpdates();
    }

    public override void DoUpdate(float deltaTime)
    {
        if (!enabled || m_script == null)
        {
            return;
        }

        // Steps that take no time run in the same update; a script of only such steps stops after
        // one pass.
        for (int steps = 0; steps <= m_script.Count && m_line < m_script.Count; steps++)
        {
            EnemyScript step = m_script[m_line];
            switch (step.type)
            {
                case EnemyScriptType.M_STOP:
                    m_script = null;
                    return;
                case EnemyScriptType.M_HOLD:
                    m_holdTimer += deltaTime;
                    if (step.waitTime < 0f || m_holdTimer < step.waitTime)
                    {
                        return;
                    }
                    m_holdTimer = 0f;
                    m_line++;
                    break;
                case EnemyScriptType.M_WAYPT:
                    if (!MoveTowards(m_spawner.WayPoints[step.waypointID], deltaTime))
                    {
                        return;
                    }
                    m_line++;
                    return;
                case EnemyScriptType.GOTO:
                    m_line = FindLabel(step.labelName);
                    break;
                default:
                    m_line++;
                    break;
            }
        }
    }

    private bool MoveTowards(Vector3 target, float deltaTime)
    {
        Vector3 position = transform.position;
        target.z = position.z;
        Vector3 toTarget = target - position;
        float step = MovementSpeed * deltaTime;
        if (toTarget.magnitude <= step)
        {
            transform.position = target;
            GameObjectManager.Instance.Publish(gameObject, ComponentMessages.POSITION_UPDATED);
            return true;
        }
        transform.position = position + toTarget.normalized * step;
        GameObjectManager.Instance.Publish(gameObject, ComponentMessages.POSITION_UPDATED);
        return false;
    }

    private int FindLabel(string labelName)
    {
        for (int i = 0; i < m_script.Count; i++)
        {
            if (m_script[i].type == EnemyScriptType.LABEL && m_script[i].labelName == labelName)
            {
                return i + 1;
            }
        }
        return m_script.Count;
    }
}
