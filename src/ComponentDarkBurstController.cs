using UnityEngine;

/// <summary>
/// Times a burst shared by all flock agents: starting sends burst start to every agent, and expiry
/// or messageTriggerEnd sends burst end.
/// </summary>
public class ComponentDarkBurstController : ComponentBase 
{
	public ComponentMessages messageTrigger;
	/// <summary>
	/// Defaults to SWITCH_OFF so an external switch-off ends an active burst early.
	/// </summary>
	public ComponentMessages messageTriggerEnd = ComponentMessages.SWITCH_OFF;
	public ComponentMessages messageDarkBurstStart;
	public ComponentMessages messageDarkBurstEnd;
	public ComponentMessages messageEnableController;
	public ComponentMessages messageDisableController;

	public bool burstEnabled = true;

	public float darkBurstDuration;
	float m_timer;

	bool m_bEnabled;
	
	public void OnEnable()
	{
		m_bEnabled = burstEnabled;

		Family = ComponentFamily.WEAPON;
		
		CompMessenger.Listen(messageTrigger,new ComponentMessenger.ReceiveMessageDelegate(OnDarkBurst));
		CompMessenger.Listen(messageTriggerEnd,new ComponentMessenger.ReceiveMessageDelegate(OnEndDarkBurst));

		Messenger.Listen(typeof(MessageAgentEnabled), new Messenger.ReceiveMessageDelegate(OnAgentEnabled));

		CompMessenger.Listen(messageEnableController, new ComponentMessenger.ReceiveMessageDelegate(OnControllerEnable));
		CompMessenger.Listen(messageDisableController, new ComponentMessenger.ReceiveMessageDelegate(OnControllerDisable));

		EnableUpdates();
	}
	
	public void OnDisable()
	{
		CompMessenger.Remove(messageTrigger,new ComponentMessenger.ReceiveMessageDelegate(OnDarkBurst));
		CompMessenger.Remove(messageTriggerEnd,new ComponentMessenger.ReceiveMessageDelegate(OnEndDarkBurst));

		Messenger.Remove(typeof(MessageAgentEnabled), new Messenger.ReceiveMessageDelegate(OnAgentEnabled));

		CompMessenger.Remove(messageEnableController, new ComponentMessenger.ReceiveMessageDelegate(OnControllerEnable));
		CompMessenger.Remove(messageDisableController, new ComponentMessenger.ReceiveMessageDelegate(OnControllerDisable));

		DisableUpdates();
	}

	void OnControllerEnable()
	{
		m_bEnabled = true;
	}
	void OnControllerDisable()
	{
		m_bEnabled = false;
	}
	
	void OnEndDarkBurst()
	{
		// this is to prevent it from triggering end to what is not active
		if(!isDarkBurstOn()) return;

		PublishMessageToFlock(messageDarkBurstEnd);

		// Zeroing the timer is what marks the burst as off.
		m_timer = 0;
	}
	
	void OnDarkBurst()
	{
		if(!isDarkBurstOn())
			PublishMessageToFlock(messageDarkBurstStart);

		//by default this cooldown system wonts care if its enable or disable, please disable it in the inspector
		m_timer = darkBurstDuration;
	}

	void OnAgentEnabled(Message msg)
	{
		MessageAgentEnabled agentEnabledMsg = (MessageAgentEnabled)msg;

		// Agents enabled mid-burst join it so the whole flock stays in sync.
		if(isDarkBurstOn())
		{
			GameObjectManager.Instance.Publish(
				FlockManager.Instance.GetAgent(agentEnabledMsg.AgentEnabled),
				messageDarkBurstStart
			);
		}
	}

	public override void DoUpdate(float deltaTime)
	{
		// A disabled controller freezes the countdown, so an active burst does not expire until
		// re-enabled.
		if(!m_bEnabled) return;

		if(isDarkBurstOn())
		{
			m_timer -= deltaTime;

			// this may sometime send out two kill message because the cleanse come before the flocks are killed, but it wont have effect
			if(m_timer <= 0)
			{
				// Once at or below zero the burst counts as off, so this end message is sent only
				// once per expiry.
				PublishMessageToFlock(messageDarkBurstEnd);
			}
		}
	}

	bool isDarkBurstOn()
	{
		return m_timer > 0;
	}

	//reason for this is because gameobjectmanager get class is boolean and not if it is active in scene
	void PublishMessageToFlock(ComponentMessages msg)
	{
		int[] attID = FlockManager.Instance.GetAgentIDList();

		foreach(int id in attID)
		{
			GameObjectManager.Instance.Publish(FlockManager.Instance.GetAgent(id),
				msg);
		}
	}
}
