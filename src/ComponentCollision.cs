/*
 * Filters Unity 2D trigger events on this object through a bitmask of collision tags and turns the
 * contacts it accepts into component messages. Init makes the rigidbody kinematic for every tag
 * except PLAYER_UNIT, records the starting tag and subscribes the enable, disable and tag-change
 * handlers. OnEnable, which runs on SYS_ENABLE, resets the contact count and passes the object and
 * its tag to CollisionManager.CollisionInit. Enter and stay events that pass the mask store the
 * other object under COLLIDED_WITH and publish messages. Exit events count contacts down and
 * publish COLLISION_STOPPED at zero; SWITCH-tagged objects keep a list so each object counts once
 * until it leaves.
 */
using UnityEngine;

using System.Collections.Generic;

[RequireComponent(typeof(Rigidbody2D))]
public class ComponentCollision : ComponentBase
{
	/// <summary>
	/// The mask is ANDed with CollisionManager.ConvertToBitValue of the other object's tag, and a
	/// non-zero result accepts the contact; a mask of 0 accepts nothing.
	/// </summary>
	public int CollisionMask
	{
		get 
		{ 
			return m_collisionMask; 
		}
		set
		{
			m_collisionMask = value;
		}
	}

	public ComponentMessages messageToEnable;
	public ComponentMessages messageToDisable;
	public ComponentMessages messageCollisionTagChanged;

	/// <summary>
	/// This is the number of counted contacts after which OnCollision turns handling off, and 0
	/// means no limit. With 3, the third accepted contact raises m_inContact to 3 and disables
	/// handling.
	/// </summary>
	public int contactLimit;

	public CollisionTag collisionTag = CollisionTag.NONE;

	public bool collisionEnabled = true;
	/// <summary>
	/// All three trigger callbacks check this runtime switch. OnEnable reloads it from
	/// collisionEnabled, and the enable and disable messages set it directly.
	/// </summary>
	public bool m_bEnabled;

	int m_collisionMask;

	/// <summary>
	/// OnCollision increments this count, OnTriggerExit2D decrements it and OnEnable resets it to
	/// zero.
	/// </summary>
	public int m_inContact;
    /// <summary>
    /// The list is created only when Init sees the SWITCH tag. It holds the objects currently
    /// counted, so a repeated OnCollision from the same object is ignored.
    /// </summary>
    private List<GameObject> m_switchContactList;

    /// <summary>
    /// OnEnable restores this tag. It is captured in Init and replaced by OnCollisionChanged.
    /// </summary>
    private CollisionTag originalCollisionTag = CollisionTag.NONE;

	public override void Init()
	{
		base.Init();

		//switch collision to kenimatic for all object so that no physic can be applied between custom objects
		if ( collisionTag != CollisionTag.PLAYER_UNIT )
			gameObject.GetComponent<Rigidbody2D>().isKinematic = true;
		else
			gameObject.GetComponent<Rigidbody2D>().isKinematic = false;

		//Init the original collisionTag to know what to reset to
		originalCollisionTag = collisionTag;

		Family = ComponentFamily.COLLISION;
		// Creates COLLIDED_WITH with a null value; the trigger handlers overwrite it with the
		// latest accepted object, and CleanUp removes it.
		AddAttribute<GameObject>(AttributeKeys.COLLIDED_WITH,null);

        if (collisionTag == CollisionTag.SWITCH)
        {
            // 12 is only the initial capacity; the list grows if more objects touch at once.
            m_switchContactList = new List<GameObject>(12);
        }

		CompMessenger.Listen(messageToEnable,new ComponentMessenger.ReceiveMessageDelegate(OnCollisionEnable));
		CompMessenger.Listen(messageToDisable,new ComponentMessenger.ReceiveMessageDelegate(OnCollisionDisable));
		CompMessenger.Listen(ComponentMessages.SYS_ENABLE,new ComponentMessenger.ReceiveMessageDelegate(OnEnable));
		CompMessenger.Listen(messageCollisionTagChanged,new ComponentMessenger.ReceiveMessageDelegate(OnCollisionChanged));
	}

	public void OnEnable()
	{
		m_inContact = 0;
		m_bEnabled = collisionEnabled;
		// A tag changed while running does not survive a re-enable: it goes back to the tag saved
		// at Init or at the last tag-change message. NONE is never restored.
		if(originalCollisionTag != CollisionTag.NONE)
		{
			//reset the collision tag to the original one
			collisionTag = originalCollisionTag;
		}
		CollisionManager.Instance.CollisionInit(this.gameObject, collisionTag);

	}

	public void OnCollisionChanged()
	{
		//assign the new collision tag to the original one
		originalCollisionTag = collisionTag;

		CollisionManager.Instance.CollisionInit(this.gameObject, collisionTag);
	}

	public override void CleanUp()
	{
		RemoveAttribute(AttributeKeys.COLLIDED_WITH);
		CompMessenger.Remove(messageToEnable,new ComponentMessenger.ReceiveMessageDelegate(OnCollisionEnable));
		CompMessenger.Remove(messageToDisable,new ComponentMessenger.ReceiveMessageDelegate(OnCollisionDisable));
		CompMessenger.Remove(ComponentMessages.SYS_ENABLE,new ComponentMessenger.ReceiveMessageDelegate(OnEnable));
	}
	
	public void OnTriggerEnter2D(Collider2D collider)
	{
		if(!m_bEnabled) return;

		// The other collider's object is expected to carry a ComponentCollision, because its tag
		// is read directly.
		CollisionTag collisionTagTarget = collider.gameObject.GetComponent<ComponentCollision>().collisionTag;

		if((m_collisionMask & CollisionManager.Instance.ConvertToBitValue(collisionTagTarget)) != 0)
		{
			// OnCollision publishes both COLLISION_DETECTED and COLLISION_STAY and does the
			// contact counting.
			OnCollision(collider.gameObject);	
		}
	}
    
	public void OnTriggerStay2D(Collider2D collider)
	{
		if(!m_bEnabled) return;

		CollisionTag collisionTagTarget = collider.gameObject.GetComponent<ComponentCollision>().collisionTag;
		
		if((m_collisionMask & CollisionManager.Instance.ConvertToBitValue(collisionTagTarget)) != 0)
		{
			// While contact persists, stay events refresh COLLIDED_WITH and publish COLLISION_STAY
			// without touching m_inContact.
			SetAttribute<GameObject>(AttributeKeys.COLLIDED_WITH, collider.gameObject);
			CompMessenger.Publish(ComponentMessages.COLLISION_STAY);
		}
	}
	
	public void OnTriggerExit2D(Collider2D collider)
	{
		if(!m_bEnabled) return;

		CollisionTag collisionTagTarget = collider.gameObject.GetComponent<ComponentCollision>().collisionTag;
		
		if((m_collisionMask & CollisionManager.Instance.ConvertToBitValue(collisionTagTarget)) != 0)
		{
			// With two objects inside, the first exit brings the count to 1 and publishes nothing;
			// the second exit brings it to 0 and publishes COLLISION_STOPPED.
			m_inContact--;

			if(m_inContact == 0)
			{
				CompMessenger.Publish(ComponentMessages.COLLISION_STOPPED);
			}

            if (collisionTag == CollisionTag.SWITCH)
            {
                // Removing the object lets it be counted again when it re-enters.
                m_switchContactList.Remove(collider.gameObject);
            }
		}
	}

	public void OnCollision(GameObject collidedWith)
	{
        //check switch contact limit
        if (collisionTag == CollisionTag.SWITCH)
        {
            // A repeat hit from an object already listed returns before anything is published or
            // counted.
            if (m_switchContactList.Contains(collidedWith)) return;
            else
            {
                m_switchContactList.Add(collidedWith);
            }
        }
		
		SetAttribute<GameObject>(AttributeKeys.COLLIDED_WITH, collidedWith);
		CompMessenger.Publish(ComponentMessages.COLLISION_DETECTED);
		CompMessenger.Publish(ComponentMessages.COLLISION_STAY);
		m_inContact++;

		// With contactLimit 2, the second counted contact clears m_bEnabled. Every trigger event
		// is then ignored until an enable message or SYS_ENABLE.
		if(m_inContact >= contactLimit && contactLimit != 0)
		{
			OnCollisionDisable();
		}
	}

	void OnCollisionEnable()
	{
		m_bEnabled = true;
	}
	
	void OnCollisionDisable()
	{
		m_bEnabled = false;
	}
}
