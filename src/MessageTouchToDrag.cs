using UnityEngine;

/// <summary>
/// A held touch moved far enough to become a drag. Sent as soon as it is built.
/// </summary>
public class MessageTouchToDrag : Message
{
    private int m_id;

    public MessageTouchToDrag(int id)
    {
        m_id = id;
        Publish();
    }

    public int ID
    {
        get { return m_id; }
    }
}
