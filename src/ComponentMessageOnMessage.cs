using UnityEngine;

/// <summary>
/// Component used to publish a new message to all its
/// children when it receives a certain message. Also
/// has the option of publishing the same new message
/// to its parent.
/// </summary>
public class ComponentMessageOnMessage : ComponentBase
{
    /// <summary>
    /// The MessageTrigger and MessageOnMessage must be IERALEVEL.
    /// </summary>
	public ComponentMessages MessageTrigger;
    /// <summary>
    /// New message to publish when we receive our message.
    /// </summary>
	public ComponentMessages MessageOnMessage;
    /// <summary>
    /// Experimental: Used to denote if we will publish a new
    /// message to our parent.
    /// </summary>
    public bool publishToParent;
    /// <summary>
    /// Experimental: Used to denote if we will publish a new
    /// message to our children.
    /// </summary>
    public bool publishToChildren;
    /// <summary>
    /// Should this component just pass the message along without
    /// that we know that we receive the message. When we pass along the
    /// message, the next component's message will be published with
    /// the same attribute as the one that we received.
    /// </summary>
    public bool relayMessageOnly;

    /// <summary>
    /// Initialize the on enable functions.
    /// </summary>
    public override void Init()
    {
        // Listening starts at Init and ends only in CleanUp, so enabling or disabling does not
        // change it.
        base.Init();
        // Set Family
        Family = ComponentFamily.COLLISION;
        CompMessenger.Listen(MessageTrigger, OnMessage);
    }

    /// <summary>
    /// Override the clean up to remove the message listener.
    /// </summary>
    public override void CleanUp()
    {
        CompMessenger.Remove(MessageTrigger, OnMessage);
    }

    /// <summary>
    /// Experimental: We will publish the same new message to
    /// our children or parents based on the flag ticked.
    /// </summary>
    public void OnMessage()
    {
        // When relaying only, nothing is republished to this object; the message only travels to
        // the children or parent.
        if (!relayMessageOnly)
        {
            // Republishing the trigger to itself would call this handler again without end, so a
            // matching pair switches the component into relay-only mode for good.
            if (MessageTrigger == MessageOnMessage)
            {
                relayMessageOnly = true;
            }
            else
            {
                CompMessenger.Publish(MessageOnMessage);
            }
        }
        
        // Only direct children receive the message.
        if (publishToChildren)
        {
            Transform thisTransform = transform;
            for (int index = 0; index < thisTransform.childCount; ++index)
            {
                GameObjectManager.Instance.Publish(thisTransform.GetChild(index).gameObject, MessageOnMessage);
            }
        }
        if (publishToParent)
        {
            // Requires a parent transform when publishToParent is set.
            GameObject parent = transform.parent.gameObject;
            GameObjectManager.Instance.Publish(parent, MessageOnMessage);
        }
    }
}
