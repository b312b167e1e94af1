using UnityEngine;

/// <summary>
/// A finger or the mouse was lifted from the screen. Sent as soon as it is built.
/// </summary>
public class MessageTouchStop : Message
{
    private int m_id;
    private Vector2 m_position;

    public MessageTouchStop(int id, Vector2 position)
    {
        m_id = id;
        m_position = position;
        Publish();
    }

    public int ID
    {
        get { return m_id; }
    }

    public Vector2 Position
    {
        get { return m_position; }
    }
}
