/*
 * When messageTrigger arrives, registers this object with CollisionManager again under
 * newCollisionTag.
 */
using UnityEngine;

[RequireComponent (typeof(ComponentCollision))]
public class ComponentResetCollisionTag : ComponentBase {
	public ComponentMessages messageTrigger;
	public CollisionTag newCollisionTag; // by default it's CollisionTag.NONE
	
	public ComponentResetCollisionTag()
	{
		newCollisionTag = CollisionTag.NONE;
	}
	
	public override void Init()
	{
		Family = ComponentFamily.COLLISION;
		CompMessenger.Listen(messageTrigger, OnTrigger);
	}
	
	public override void CleanUp()
	{
		CompMessenger.Remove(messageTrigger, OnTrigger);
	}
	
	public void OnTrigger()
	{
		// Remove the previous collider tag from the CollisionManager
		CompMessenger.Publish(ComponentMessages.COLLISION_CHANGED);
		// This runs after the COLLISION_CHANGED publish, so the new tag is registered only after
		// the old registration has been handled.
		CollisionManager.Instance.CollisionInit(gameObject, newCollisionTag);
	}
}
