using UnityEngine;

/// <summary>
/// Move this object to a relative position when it receives
/// the specified message.
/// </summary>
public class ComponentMoveToRelativeOnMessage : ComponentBase
{
	public ComponentMessages messageTrigger;
	public ComponentMessages messageOnMoveEnd;
	public Vector3 targetPosition = Vector3.zero ;
	public float timeDuration = 1.0f;
	bool m_bIsEnabled = false;
	Vector3 m_oriPos = Vector3.zero;
	float m_elapseTime = 0.0f;
	
	/// <summary>
	/// Initializes the component.
	/// </summary>
	public override void Init()
	{
		base.Init();
	}
	
	/// <summary>
	/// Enables the component.
	/// </summary>
	public void OnEnable()
	{
		Family = ComponentFamily.ANIMATION;
		CompMessenger.Listen(messageTrigger, OnMessage);
		EnableUpdates();
	}
	
	/// <summary>
	/// Disables the OnMessage and the updates.
	/// </summary>
	public void OnDisable()
	{
		CompMessenger.Remove(messageTrigger, OnMessage);
		DisableUpdates();
	}
	
	/// <summary>
	/// Starts moving once it receives the specified message.
	/// </summary>
	public void OnMessage()
	{
		m_bIsEnabled = true;
		m_elapseTime = 0.0f;
		m_oriPos = transform.position;
	}
	
	/// <summary>
	/// Updates the position of the GameObject.
	/// </summary>
	/// <param name="deltaTime">
	/// The number of seconds since the last overall update.
	/// </param>
	public override void DoUpdate(float deltaTime)
	{
		base.DoUpdate(deltaTime);
		if( m_bIsEnabled )
		{
			m_elapseTime += deltaTime;
			Vector3 newPos = m_oriPos;
			if( m_elapseTime < timeDuration )
			{
				// Moves linearly by targetPosition over timeDuration from where it stood when
				// triggered.
				newPos.x = m_oriPos.x + (targetPosition.x * (m_elapseTime / timeDuration ));
				newPos.y = m_oriPos.y + (targetPosition.y * (m_elapseTime / timeDuration ));
			}
			else
			{
				// Snaps exactly to the end, including Z, since the per-frame steps leave Z
				// unchanged.
				newPos = m_oriPos + targetPosition;
				m_bIsEnabled = false;
				// NIL means no end message is sent.
				if( messageOnMoveEnd != ComponentMessages.NONE )
				{
					CompMessenger.Publish(messageOnMoveEnd);
				}
			}
			transform.position = newPos;
		}
	}
}
