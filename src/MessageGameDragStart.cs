using UnityEngine;

/// <summary>
/// A drag began outside the GUI, on the game itself. Sent as soon as it is built.
/// </summary>
public class MessageGameDragStart : Message
{
    private int m_id;
    private Vector2 m_position;

    public MessageGameDragStart(int id, Vector2 position)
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
