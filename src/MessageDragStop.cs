using UnityEngine;

/// <summary>
/// A drag ended. Sent as soon as it is built.
/// </summary>
public class MessageDragStop : Message
{
    private int m_id;

    public MessageDragStop(int id)
    {
        m_id = id;
        Publish();
    }

    public int ID
    {
        get { return m_id; }
    }
}
