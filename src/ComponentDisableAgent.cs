using UnityEngine;
/// <summary>
/// This component disables an agent form updating when a message is fired
/// Useful for agents that need to switch active state quickly
/// </summary>
[RequireComponent(typeof(ComponentCollision))]
public class ComponentDisableAgent : ComponentBase
{
    /// <summary>
    /// Which messages to enable the agent,
    /// in this case it'll be between enable and disable
    /// </summary>
    public ComponentMessages messageToEnable = ComponentMessages.NONE;
    public ComponentMessages messageToDisable = ComponentMessages.NONE;
    public ComponentMessages messageOnEnable = ComponentMessages.NONE;
    public ComponentMessages messageOnDisable = ComponentMessages.NONE;
    /// <summary>
    /// Tracks the state through the ENABLED attribute so other components can read it; duplicate
    /// messages are ignored.
    /// </summary>
    private Attribute<bool> m_enabled;

    public bool agentEnabled = true;
    
    /// <summary>
    /// Which messages will enabling change the collision tag to.
    /// Player can pass through when the agent is disabled,
    /// </summary>
    public CollisionTag collisionTagEnabled = CollisionTag.NONE;
    public CollisionTag collisionTagDisabled = CollisionTag.NONE;
    
    public void OnEnable()
    {
        Family = ComponentFamily.DESTRUCTION;

        CompMessenger.Listen(messageToEnable, OnMessageEnable);
        CompMessenger.Listen(messageToDisable, OnMessageDisable);
        // The initial state comes from the inspector field agentEnabled.
        m_enabled = AddAttribute<bool>(AttributeKeys.ENABLED, agentEnabled);
    }
	public void OnDisable()
	{
		CompMessenger.Remove(messageToEnable, OnMessageEnable);
		CompMessenger.Remove(messageToDisable, OnMessageDisable);
        RemoveAttribute(AttributeKeys.ENABLED);
	}

    public void OnMessageEnable()
    {
        // Ignores repeat enables so only one creation job is queued.
        if (m_enabled.Value == true)
            return;

        m_enabled.Value = true;
        UpdateManager.Instance.AddCreationJob(this);
    }

    public void OnMessageDisable()
    {
        // Ignores repeat disables so only one destruction job is queued.
        if (m_enabled.Value == false)
            return;

        m_enabled.Value = false;
        UpdateManager.Instance.AddDestructionJob(this);
    }



    public override void DoCreate()
    {
        AgentBody agent;

        // Collision is re-initialised with the enabled tag, e.g. so the player can no longer pass
        // through.
        CollisionManager.Instance.CollisionInit(gameObject, collisionTagEnabled);
        CompMessenger.Publish(messageOnEnable);

        // Requires an AGENT_BODY attribute on this object, otherwise Value dereferences null.
        agent = GetAttribute<AgentBody>(AttributeKeys.AGENT_BODY).Value;
        MessageAgentEnabled me = new MessageAgentEnabled(agent.ID);
    }

    public override void DoDestroy()
    {
        AgentBody agent;

        // Swapping to the disabled tag is what lets the player pass through while the agent is
        // off.
        CollisionManager.Instance.CollisionInit(gameObject, collisionTagDisabled);
		CompMessenger.Publish(messageOnDisable);

		agent = GetAttribute<AgentBody>(AttributeKeys.AGENT_BODY).Value;
        MessageAgentDead md = new MessageAgentDead(agent.ID);
    }
}
