using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Component that will publish a specified message if the
/// collided game object is a specified type. Right now, this
/// component uses collision tag to check instead of type.
/// To use type, simply change the collisition tag to type.
/// </summary>
/// <remarks>
/// Caution! This component will not work with ComponentCollision.
/// Use ComponentCollisionDetection or ComponentPlayerCollision as
/// these two components provides the collided game object.
/// </remarks>
[RequireComponent (typeof (ComponentCollision))]
public class ComponentMessageOnSpecificCollision : ComponentBase
{
	public List<CollisionTag> SpecifiedCollisionTags;
	public ComponentMessages MessageOnCollision;

	/// <summary>
	/// Initialize the GameObject
	/// </summary>
	public override void Init()
	{
		base.Init();
		Family = ComponentFamily.COLLISION;
		// Listens from Init onward; this class has no OnDisable or CleanUp that removes the
		// listener.
		CompMessenger.Listen(ComponentMessages.COLLISION_DETECTED, OnCollision);
	}

    /// <summary>
    /// On collision detected, we will check the collided game object's
    /// collision tag. If it is one of the specified tags, we publish
    /// our message.
    /// </summary>
	void OnCollision()
	{
		// Check for attribute
		GameObject colliderObj = GetAttribute<GameObject>(AttributeKeys.COLLIDED_WITH).Value;
		// A missing collided object is skipped, with a warning only in debug builds.
		if( colliderObj == null )
		{
			if( Debug.isDebugBuild )
			{
				Debug.LogWarning ("No collider set!");
			}
		}
		else
		{
			// Compare the tag
			if( SpecifiedCollisionTags.Contains( colliderObj.GetComponent<ComponentCollision>().collisionTag ) )
			{
                // Publish to self
                CompMessenger.Publish(MessageOnCollision);
			}
		}
	}
}
