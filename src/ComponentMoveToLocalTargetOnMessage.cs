using UnityEngine;

/// <summary>
/// Move object to a local position target when we receive our messases.
/// Usually used to animate temparary objects such as coins pickup.
/// The local position target means that it will throw the object
/// to the target.
/// </summary>
public class ComponentMoveToLocalTargetOnMessage : ComponentBase
{
	public ComponentMessages messageTrigger;
	public Vector3 targetPosition = Vector3.zero ;
	public float timeDuration = 1.0f;
	public bool rotateObject = false;
	bool m_bIsEnabled = false;
	Vector3 m_oriPos = Vector3.zero;
	float m_elapseTime = 0.0f;
	
	/// <summary>
	/// Initialize the GameObject
	/// </summary>
	public override void Init()
	{
		base.Init();
	}

	public void OnEnable()
	{
		Family = ComponentFamily.ANIMATION;
		CompMessenger.Listen(messageTrigger, OnMessage);
		EnableUpdates();
	}
	
	public void OnDisable()
	{
		CompMessenger.Remove(messageTrigger, OnMessage);
		DisableUpdates();
	}
	
	public void OnMessage()
	{
		m_bIsEnabled = true;
		m_elapseTime = 0.0f;
		// The move is relative to the local position at trigger time, so the object moves in its
		// parent's space.
		m_oriPos = transform.localPosition;
	}

	public override void DoUpdate(float deltaTime)
	{
		base.DoUpdate(deltaTime);
		if( m_bIsEnabled )
		{
			m_elapseTime += deltaTime;
			Vector3 newPos = m_oriPos;
			if( m_elapseTime < timeDuration )
			{
				// Moves linearly by targetPosition over timeDuration; with target (2,0) and
				// duration 1, it sits 1 unit along at 0.5 s.
				newPos.x = m_oriPos.x + (targetPosition.x * (m_elapseTime / timeDuration ));
				newPos.y = m_oriPos.y + (targetPosition.y * (m_elapseTime / timeDuration ));

                //Rotate the object based on the direction
				if( rotateObject == true )
				{
					if( targetPosition.sqrMagnitude != 0 )
					{
						float degrees = Mathf.Atan2 (targetPosition.y, targetPosition.x);
						degrees *= (180/Mathf.PI);
						// The angle comes from the whole offset, so it is set once per frame and
						// stays constant during the move.
						degrees += 90; //Because our model is 90 degree rotated by default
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
				// Snaps exactly to the end so frame timing cannot leave it short; Z is added here
				// but not during the move.
				newPos = m_oriPos + targetPosition;
				m_bIsEnabled = false;
			}

            // Move the object
			transform.localPosition = newPos;
		}
	}
}
