/*
 * Reacts to a collision message by queueing a creation job instead of acting immediately. When
 * that job runs, it reads the collided object and checks whether it carries an agent body
 * attribute. For agents, it begins a path list at this object's position.
 */
using UnityEngine;

public class ComponentExtraAgent : ComponentBase
{


    public ComponentMessages MessageToExtraAgent = ComponentMessages.NONE;


    public void OnEnable()
    { 
        Family = ComponentFamily.COLLISION;

        CompMessenger.Listen(MessageToExtraAgent, OnCollision);
    }
    public void OnDisable()
    {
        CompMessenger.Remove(MessageToExtraAgent, OnCollision);
    }

    public override void DoCreate()
    {
        GameObject CollidedWith = GetAttribute<GameObject>(AttributeKeys.COLLIDED_WITH).Value;
        ComponentAttributes CollidedWithAttributes = CollidedWith.GetComponent<ComponentAttributes>();

        // Only for agents
        Attribute<AgentBody> projectileBody = CollidedWithAttributes.GetAttribute<AgentBody>(AttributeKeys.AGENT_BODY);
        // Objects without an AGENT_BODY attribute return here, before any path is built.
        if (projectileBody == null)         // not an agent
            return;

        System.Collections.Generic.List<Vector3> path = new System.Collections.Generic.List<Vector3>();

        // Path starts at this object's position
        path.Add(transform.position);
    }

    public void OnCollision()
    {
        UpdateManager.Instance.AddCreationJob(this);
    }
}
