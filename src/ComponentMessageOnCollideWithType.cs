using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Check against the collided game object's
/// type. If the types are in our specified list
/// of types then we will publish the message.
/// </summary>
public class ComponentMessageOnCollideWithType : ComponentBase
{
    public List<GameObjectType> triggerType;
    public ComponentMessages MessageOnCollide;

    /// <summary>
    /// On enable, set component family.
    /// </summary>
    public void OnEnable()
    {
        // Set Family
        Family = ComponentFamily.COLLISION;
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
        // Returns quietly when no collided object has been recorded.
        if (collidedWith == null) { return; }
        // The type is read from the other object's attributes through the manager, not from this
        // object's own.
        Attribute<GameObjectType> objectType = GameObjectManager.Instance.GetAttribute<GameObjectType>(collidedWith.Value, AttributeKeys.OBJECT_TYPE);

        // Objects that have no OBJECT_TYPE attribute never trigger the message.
        if (collidedWith == null || objectType == null) { return; }

        GameObjectType collidedType = objectType.Value;
        // Check if specified type is in the type list
        if (triggerType.IndexOf(collidedType) != -1)
        {
            CompMessenger.Publish(MessageOnCollide);
        }
    }
}
