using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Game-wide message bus. Publish queues a message; each Update delivers the queued messages whose
/// delay has run down to the listeners of their exact type, in the order they listened.
/// </summary>
public static class Messenger
{
    public delegate void ReceiveMessageDelegate(Message message);

    private static Dictionary<Type, List<ReceiveMessageDelegate>> m_listeners = new Dictionary<Type, List<ReceiveMessageDelegate>>();
    private static List<Message> m_queue = new List<Message>();

    public static void Listen(Type messageType, ReceiveMessageDelegate handler)
    {
        List<ReceiveMessageDelegate> list;
        if (!m_listeners.TryGetValue(messageType, out list))
        {
            list = new List<ReceiveMessageDelegate>();
            m_listeners.Add(messageType, list);
        }
        // A handler already listening is not added twice.
        if (!list.Contains(handler))
        {
            list.Add(handler);
        }
    }

    public static void Remove(Type messageType, ReceiveMessageDelegate handler)
    {
        List<ReceiveMessageDelegate> list;
        if (m_listeners.TryGetValue(messageType, out list))
        {
            list.Remove(handler);
        }
    }

    public static void Publish(Message message)
    {
        m_queue.Add(message);
    }

    /// <summary>
    /// Delivers the messages queued before this call whose delay is over; the rest count down by
    /// deltaTime. Messages published while delivering wait for the next update. A handler that
    /// throws is logged, and the other handlers and messages are still delivered.
    /// </summary>
    public static void Update(float deltaTime)
    {
        List<Message> pending = m_queue;
        m_queue = new List<Message>();
        List<Message> waiting = new List<Message>();
        foreach (Message message in pending)
        {
            if (message.Delay > 0f)
            {
                message.Delay -= deltaTime;
                waiting.Add(message);
                continue;
            }
            List<ReceiveMessageDelegate> list;
            if (m_listeners.TryGetValue(message.GetType(), out list))
            {
                foreach (ReceiveMessageDelegate handler in list.ToArray())
                {
                    try
                    {
                        handler(message);
                    }
                    catch (Exception e)
                    {
                        Debug.LogException(e);
                    }
                }
            }
        }
        m_queue.InsertRange(0, waiting);
    }

    /// <summary>
    /// Drops every listener and every queued message.
    /// </summary>
    public static void CleanUp()
    {
        m_listeners.Clear();
        m_queue.Clear();
    }
}
