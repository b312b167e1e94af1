using UnityEngine;

/// <summary>
/// Check against the collided game object's
/// tag. If the tag conditions are true
/// then we will publish the message.
/// </summary>
public class ComponentMessageOnCollideWithTag : ComponentBase
{
    public string TagTrigger;
    public ComponentMessages MessageOnCollide;

    /// <summary>
    /// On enable, set component family.
    /// </summary>
    public void OnEnable()
    {
        // Set Family
        Family = ComponentFamily.COLLISION;
        // Subscribes on enable and unsubscribes on disable, so a disabled component ignores
        // collisions.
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
    /// Check the collided target tag against our
    /// specified tags
    /// </summary>
    public void OnCollision()
    {
        // COLLIDED_WITH is used without a null check here, so it must already be set when
        // COLLISION_DETECTED arrives.
        Attribute<GameObject> collidedWith = GetAttribute<GameObject>(AttributeKeys.COLLIDED_WITH);
        // If tag are the same then publish message
        if (collidedWith.Value.tag == TagTrigger)
        {
            CompMessenger.Publish(MessageOnCollide);
        }
    }
}
