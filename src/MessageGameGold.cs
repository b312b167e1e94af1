using UnityEngine;

/// <summary>
/// Gold collected in a level. Sent as soon as it is built.
/// </summary>
public class MessageGameGold : Message
{
    private int m_value;

    public MessageGameGold(int value)
    {
        m_value = value;
        Publish();
    }

    public int Value
    {
        get { return m_value; }
    }
}
