using UnityEngine;

/// <summary>
/// Component messaging: Used to publish a message to 
/// the game object that we have collided with.
/// </summary>
/// <remarks>
/// CAUTION: MessageTrigger must be in COLLIDED_WITH family
/// </remarks>
public class ComponentMessageCollidedWith : ComponentBase
{
    public ComponentMessages MessageTrigger;
    public ComponentMessages MessageToPublish;

    /// <summary>
    /// On enable, set component family.
    /// </summary>
    public void OnEnable()
    {
        // Set Family
        Family = ComponentFamily.COLLISION;
        // Listening starts in OnEnable, so the message only relays while the component is enabled.
        CompMessenger.Listen(MessageTrigger, OnMessage);
    }

    /// <summary>
    /// On disable, stop listening to message
    /// </summary>
    public void OnDisable()
    {
        CompMessenger.Remove(MessageTrigger, OnMessage);
    }

    /// <summary>
    /// On getting our message, we will publish a
    /// new message to the game object that we have
    /// collided with.
    /// </summary>
    public void OnMessage()
    {
        // Reads the collided object written by the collision component; this assumes COLLIDED_WITH
        // was set before MessageTrigger fires.
        GameObject collidedWith = GetAttribute<GameObject>(AttributeKeys.COLLIDED_WITH).Value;
        // The message goes to the other object, not to this one.
        GameObjectManager.Instance.Publish( collidedWith, MessageToPublish );
    }
}
