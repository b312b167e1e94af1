using UnityEngine;

/// <summary>
/// A drag on the game itself ended. Sent as soon as it is built.
/// </summary>
public class MessageGameDragStop : Message
{
    private int m_id;

    public MessageGameDragStop(int id)
    {
        m_id = id;
        Publish();
    }

    public int ID
    {
        get { return m_id; }
    }
}
