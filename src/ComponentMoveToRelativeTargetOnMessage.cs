using UnityEngine;

/// <summary>
/// Move this object to the target game object's
/// relative position when it receives the specified
/// message.
/// </summary>
public class ComponentMoveToRelativeTargetOnMessage : ComponentBase
{
	public ComponentMessages messageTrigger;
	public Vector3 targetPosition = Vector3.zero ;
	public float timeDuration = 1.0f;
	public bool rotateObject = false;
	bool m_bIsEnabled = false;
	Vector3 m_oriPos = Vector3.zero;
	float m_elapseTime = 0.0f;
	
	/// <summary>
	/// Initializes the GameObject.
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
	/// for OnMessage to trigger.
	/// </summary>
	public void OnMessage()
	{
		m_bIsEnabled = true;
		// A TARGET_POS attribute, if present, replaces the inspector offset permanently for later
		// triggers too.
		Attribute<Vector3> messagedPosition = GetAttribute<Vector3>(AttributeKeys.TARGET_POS);
		if(messagedPosition != null)
		{
			targetPosition = messagedPosition.Value;
		}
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
				// targetPosition is an offset added to the start point; with (0,4) and duration 2,
				// the object is 2 units up after 1 s.
				newPos.x = m_oriPos.x + (targetPosition.x * (m_elapseTime / timeDuration ));
				newPos.y = m_oriPos.y + (targetPosition.y * (m_elapseTime / timeDuration ));

                //Rotate the object based on the direction
				if( rotateObject == true )
				{
					if( targetPosition.sqrMagnitude != 0 )
					{
						float degrees = Mathf.Atan2 (targetPosition.y, targetPosition.x);
						degrees *= (180/Mathf.PI);
                        degrees += 90; // Because our model is 90 degree rotated by default
						transform.eulerAngles = new Vector3 (0, 0, degrees);
					}
					else
					{
						transform.eulerAngles = new Vector3 (0, 0, 0);
					}
				}
			}
			else
			{
				// Ends exactly on the start plus the offset, with no message on arrival.
				newPos = m_oriPos + targetPosition;
				m_bIsEnabled = false;
			}
			
			transform.position = newPos;
		}
	}
}
