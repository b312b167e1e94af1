using UnityEngine;

/// <summary>
/// Move this object when it receives the specified
/// message to a certain position (experimental).
/// </summary>
public class ComponentMoveToOnMessage : ComponentBase
{
	public ComponentMessages messageTrigger;
	public Vector3 targetPosition = Vector3.zero;
	bool m_bIsEnabled = false;
	Vector3 m_oriPos = Vector3.zero;
	float m_elapseTime = 0.0f;
	
	/// <summary>
	/// Initialize the GameObject variables.
	/// </summary>
	public override void Init()
	{
		base.Init();
	}
	
	/// <summary>
	/// Enabling of the component.
	/// </summary>
	public void OnEnable()
	{
		Family = ComponentFamily.ANIMATION;
		CompMessenger.Listen(messageTrigger, OnMessage);
		EnableUpdates();
	}
	
	/// <summary>
	/// Disabling of the component.
	/// </summary>
	public void OnDisable()
	{
		CompMessenger.Remove(messageTrigger, OnMessage);
		DisableUpdates();
	}
	
	/// <summary>
	/// Starts moving on message call.
	/// </summary>
	public void OnMessage()
	{
		m_bIsEnabled = true;
		m_elapseTime = 0.0f;
		m_oriPos = transform.position;
	}
	
	/// <summary>
	/// Updates the position of the GameObject each
	/// game loop.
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
			// Duration is fixed at one second.
			if( m_elapseTime < 1.0f )
			{
				// A target (3,0) from the origin is at 1.5 after 0.5 s.
				newPos.x = Mathf.Lerp( m_oriPos.x, targetPosition.x, m_elapseTime / 1.0f );
				newPos.y = Mathf.Lerp( m_oriPos.y, targetPosition.y, m_elapseTime / 1.0f );
			}
			else
			{
				// The final snap uses targetPosition as an absolute world position, as does the move
				// toward it.
				newPos = targetPosition;
				m_bIsEnabled = false;
                // Used to disable themselves if they are acting as some kind of cutscene
				gameObject.SetActive(false);
			}
			transform.position = newPos;
		}
	}
}
