using UnityEngine;

/// <summary>
/// Asks the player's objects to publish a component message. Sent as soon as it is built.
/// </summary>
public class MessagePublishObjectMessage : Message
{
    private ComponentMessages m_componentMessageToPublish;

    public MessagePublishObjectMessage(ComponentMessages componentMessageToPublish)
    {
        m_componentMessageToPublish = componentMessageToPublish;
        Publish();
    }

    public ComponentMessages ComponentMessageToPublish
    {
        get { return m_componentMessageToPublish; }
    }
}
