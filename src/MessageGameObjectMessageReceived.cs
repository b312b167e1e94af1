using UnityEngine;

/// <summary>
/// A GameObject received a component message. Sent as soon as it is built.
/// </summary>
public class MessageGameObjectMessageReceived : Message
{
    private GameObject m_gameObject;
    private ComponentMessages m_componentMessage;

    public MessageGameObjectMessageReceived(GameObject gameObject, ComponentMessages componentMessage)
    {
        m_gameObject = gameObject;
        m_componentMessage = componentMessage;
        Publish();
    }

    public GameObject GObject
    {
        get { return m_gameObject; }
    }

    public ComponentMessages ComponentMessage
    {
        get { return m_componentMessage; }
    }
}
