/*
 * Holds a boss-rush object at a fixed x and sets its height each update from flock agent
 * positions. While travelling or shutting down, its height follows the flock; while skipping, it
 * is pinned just below the flock polygon's centre. TURN_OFF is published once per enable, as soon
 * as skipping is not active.
 */
using System.Collections.Generic;
using UnityEngine;

public class ComponentBossRushDash : ComponentBase
{
    bool m_isDestroying;
    bool m_isTravelling;
    
    public void OnEnable()
    {
        // Family is set before EnableUpdates because registration uses it.
        Family = ComponentFamily.DAMAGE;
        
        m_isTravelling = true;
        m_isDestroying = false;
        
        EnableUpdates();
    }
    public void OnDisable()
    {
        DisableUpdates();
    }
    public override void DoUpdate(float deltaTime)
    {
        base.DoUpdate(deltaTime);
        // Travel ends once the object reaches 20 units below the flock polygon's centre height.
        if (transform.localPosition.y >= Polygon.CentreOfPolygon(new List<Vector3>(FlockManager.Instance.GetFlockPointList())).y - 20 && m_isTravelling)
        {
            m_isTravelling = false;
        }

        if (BossRushManager.Instance.IsSkipping && !m_isTravelling)
        {
            transform.localPosition = new Vector3(
                162.5f,
                Polygon.CentreOfPolygon(new List<Vector3>(FlockManager.Instance.GetFlockPointList())).y - 20,
                -10.0f
            );
        }

        if (m_isTravelling || m_isDestroying)
        {
            // With no agents, y becomes 0, because float.MinValue plus float.MaxValue is 0.
            float maxOfAgents = float.MinValue;
            float minOfAgents = float.MaxValue;
            foreach (int id in FlockManager.Instance.GetAgentIDList())
            {
                Vector3 agentPos = FlockManager.Instance.GetAgentPosition(id);
                maxOfAgents = Mathf.Max(maxOfAgents, agentPos.y);
                minOfAgents = Mathf.Min(minOfAgents, agentPos.y);
            }

            transform.localPosition = new Vector3(162.5f, (maxOfAgents + minOfAgents) / 2.0f, -10.0f);
        }

        if (!BossRushManager.Instance.IsSkipping && !m_isDestroying)
        {
            CompMessenger.Publish(ComponentMessages.TURN_OFF);
            m_isDestroying = true;
        }
    }
}
