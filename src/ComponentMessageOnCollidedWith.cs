using UnityEngine;

/// <summary>
/// Check against the collided game object's
/// collider type. If the type is the same, then
/// we will publish the message.
/// </summary>
public class ComponentMessageOnCollidedWith : ComponentBase
{
    public CollisionTag ColliderTrigger;
    public ComponentMessages MessageOnCollide;
    
    /// <summary>
    /// On enable, set component family.
    /// </summary>
    public void OnEnable()
    {
        // Set Family
        Family = ComponentFamily.COLLISION;
        // The listener lives only while the component is enabled.
        CompMessenger.Listen(ComponentMessages.COLLISION_DETECTED, OnCollision);
    }

    /// <summary>
    /// On disable, stop listening to message
    /// </summary>
    public void OnDisable()
    {
        CompMessenger.Remove(ComponentMessages.COLLISION_DETECTED, OnCollision);
    }

    /// <summary>
    /// Check the collided target type against our
    /// specified types
    /// </summary>
    public void OnCollision()
    {
        Attribute<GameObject> collidedWith = GetAttribute<GameObject>(AttributeKeys.COLLIDED_WITH);
        // The collided object must carry a ComponentCollision; its collisionTag is compared with
        // the single ColliderTrigger value.
        if (collidedWith.Value.GetComponent<ComponentCollision>().collisionTag == ColliderTrigger)
        {
            // The message is published to this object, not to the one it hit.
            CompMessenger.Publish(MessageOnCollide);
        }
    }
}
