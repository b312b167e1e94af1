using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The per-GameObject message bus that ComponentBase fetches in Awake: Publish calls, at once,
/// every delegate that a component of this GameObject registered for that ComponentMessages value.
/// A delegate registers once however often it listens.
/// </summary>
public class ComponentMessenger : MonoBehaviour
{
    public delegate void ReceiveMessageDelegate();

    private Dictionary<ComponentMessages, List<ReceiveMessageDelegate>> m_listeners = new Dictionary<ComponentMessages, List<ReceiveMessageDelegate>>();

    public void Listen(ComponentMessages message, ReceiveMessageDelegate handler)
    {
        List<ReceiveMessageDelegate> list;
        if (!m_listeners.TryGetValue(message, out list))
        {
            list = new List<ReceiveMessageDelegate>();
            m_listeners.Add(message, list);
        }
        // A handler already listening is not added twice.
        if (!list.Contains(handler))
        {
            list.Add(handler);
        }
    }

    public void Remove(ComponentMessages message, ReceiveMessageDelegate handler)
    {
        List<ReceiveMessageDelegate> list;
        if (m_listeners.TryGetValue(message, out list))
        {
            list.Remove(handler);
        }
    }

    /// <summary>
    /// Calls the listeners of that message at once; NONE, a message field left unset, reaches
    /// no one.
    /// </summary>
    public void Publish(ComponentMessages message)
    {
        if (message == ComponentMessages.NONE)
        {
            return;
        }
        List<ReceiveMessageDelegate> list;
        if (m_listeners.TryGetValue(message, out list))
        {
            foreach (ReceiveMessageDelegate handler in list.ToArray())
            {
                handler();
            }
        }
    }
}
