using UnityEngine;

/// <summary>
/// Two taps in quick succession at one place. Sent as soon as it is built.
/// </summary>
public class MessageTouchDouble : Message
{
    private int m_id;
    private Vector2 m_position;

    public MessageTouchDouble(int id, Vector2 position)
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
