using UnityEngine;

/// <summary>
/// An object of the given type received a component message. Sent as soon as it is built.
/// </summary>
public class MessageObjectMessageReceived : Message
{
    private GameObjectType m_objectType;
    private ComponentMessages m_componentMessage;

    public MessageObjectMessageReceived(GameObjectType objectType, ComponentMessages componentMessage)
    {
        m_objectType = objectType;
        m_componentMessage = componentMessage;
        Publish();
    }

    public GameObjectType ObjectType
    {
        get { return m_objectType; }
    }

    public ComponentMessages ComponentMessage
    {
        get { return m_componentMessage; }
    }
}
