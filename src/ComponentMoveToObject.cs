using UnityEngine;

/// <summary>
/// Move the object to a specified object.
/// Flag the check box "Fixed Speed" to move the object
/// towards the target object at a fixed speed. Uncheck
/// will allow the object to follow the target object after
/// a fixed duration but can be stopped instantly by setting
/// the private member variable m_isTriggered to false instead
/// of a fixed duration. Usually used to animate temparary objects 
/// such as coins pickup.
/// </summary>
public class ComponentMoveToObject : ComponentBase
{
	public ComponentMessages messageToEnable;
	public ComponentMessages messageToDisable;
	public ComponentMessages messageOnReach;
	public GameObject targetObject;
	public bool fixedSpeed;
	public float fixedSpeedDetectionRadius = 10.0f;
	public float speed;
	public float timeDuration = 1.0f;
	public bool rotateObject = false;
	public bool isEnabled = true;
	bool m_isTriggered = false;
	bool m_isEnabled = true;
	Vector3 m_oriPos = Vector3.zero;
	float m_elapseTime = 0.0f;

	#region BaseComponentSystem
	
	/// <summary>
	/// Initialize this component.
	/// </summary>
	public override void Init()
	{
		Family = ComponentFamily.ANIMATION;
		CompMessenger.Listen(messageToEnable, OnMessageEnable);
		CompMessenger.Listen(messageToDisable, OnMessageDisable);
		CompMessenger.Listen(ComponentMessages.SYS_ENABLE, OnEnable);
		CompMessenger.Listen(ComponentMessages.SYS_DISABLE, OnDisable);
	}

	/// <summary>
	/// Same as init but call when this state is disabled to shut down
	/// any connections.
	/// </summary>
	public override void CleanUp()
	{
		CompMessenger.Remove(messageToEnable, OnMessageEnable);
		CompMessenger.Remove(messageToDisable, OnMessageDisable);
		CompMessenger.Remove(ComponentMessages.SYS_ENABLE, OnEnable);
		CompMessenger.Remove(ComponentMessages.SYS_DISABLE, OnDisable);
	}

    /// <summary>
    /// Enable the component when it receives the system onenable
    /// message.
    /// </summary>
	public void OnEnable()
	{
		// Re-enabling restores the inspector isEnabled choice, discarding any earlier
		// messageToDisable.
		m_isEnabled = isEnabled;
		EnableUpdates();
	}

    /// <summary>
    /// Disables the component when it receives the system
    /// ondisable message.
    /// </summary>
	public void OnDisable()
	{
		DisableUpdates();
	}
	
	/// <summary>
	/// Message to start moving. The OnMessage recieves the Message 
	/// and trigger the component
	/// </summary>
	public void OnMessageEnable()
	{
		m_isEnabled = true;
		// The target comes from the TARGET_OBJ attribute, which must be set before messageToEnable
		// is sent.
		Attribute<GameObject> moveToObject = GetAttribute<GameObject>(AttributeKeys.TARGET_OBJ);
		if( moveToObject == null )
		{
			if( Debug.isDebugBuild )
			{
				Debug.LogError("ComponentMoveToObject of " + gameObject + " not set.");
			}
			return;
		}
		targetObject = moveToObject.Value;
		m_isTriggered = true;
		m_elapseTime = 0.0f;
		// World position is the start point for the timed mode.
		m_oriPos = transform.position;
	}
	
	/// <summary>
	/// Message to stop moving. Receives the Message and disable the 
	/// component
	/// </summary>
	public void OnMessageDisable()
	{
		m_isEnabled = false;
	}


	/// <summary>
	/// Updates the GameObject's position each game loop
	/// if it is permited to move (OnMessage channel)
	/// </summary>
	/// <param name="deltaTime">The number of seconds passed since the last overall update.</param>
	public override void DoUpdate(float deltaTime)
	{
		if( !m_isEnabled ) { return; }

		if( m_isTriggered )
		{
            Vector3 newTargetPos;
			// A destroyed target leaves the goal at the world origin.
			newTargetPos = new Vector3 ();

            // Target object can be destroyed before toMoveObject
			if( targetObject != null )
			{
				newTargetPos.x = targetObject.transform.position.x;
				newTargetPos.y = targetObject.transform.position.y;
				newTargetPos.z = targetObject.transform.position.z;
			}
			
			if( fixedSpeed )
			{
				Vector3 currentPos = transform.position;

				Vector3 direction = newTargetPos - currentPos;

				// Within the radius messageOnReach is published every frame and movement stops;
				// the trigger stays set.
				if( direction.magnitude < fixedSpeedDetectionRadius )
				{
					CompMessenger.Publish(messageOnReach);
					return;
				}
				
				// Normalize
				direction.Normalize();
				
				// Rotate the object based on the direction
				if( rotateObject == true )
				{
					float degrees = Mathf.Atan2 (direction.y, direction.x);
					degrees *= (180/Mathf.PI);
					degrees += 90; // Because our model is 90 degree rotated by default
					transform.eulerAngles = new Vector3 (0, 0, degrees);
				}
				
				// Get new position
				currentPos = currentPos + (direction * speed * deltaTime);
				
				// Move the object
				transform.position = currentPos;
			}
			else
			{
				m_elapseTime += deltaTime;
				Vector3 newPos = m_oriPos;
				if( m_elapseTime < timeDuration )
				{
					// In timed mode the object moves from the start point towards the target's
					// world position.
					Vector3 offset = newTargetPos - m_oriPos;
					newPos.x = m_oriPos.x + (offset.x * (m_elapseTime / timeDuration ));
					newPos.y = m_oriPos.y + (offset.y * (m_elapseTime / timeDuration ));

                    //Rotate the object based on the direction
					if( rotateObject == true )
					{
						if( offset.sqrMagnitude != 0 )
						{
							float degrees = Mathf.Atan2 (offset.y, offset.x);
							degrees *= (180/Mathf.PI);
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
					// At the end the object lands on the target position and messageOnReach
					// fires once.
					newPos = newTargetPos;
					m_isTriggered = false;
					CompMessenger.Publish(messageOnReach);
				}
				
                // Move the object
				transform.position = newPos;
			}

		}
	}

	#endregion
}
