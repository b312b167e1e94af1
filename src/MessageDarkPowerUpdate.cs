using UnityEngine;

/// <summary>
/// The dark power gauge changed. Sent as soon as it is built.
/// </summary>
public class MessageDarkPowerUpdate : Message
{
    private float m_darkPower;
    private int m_noOfChargers;

    public MessageDarkPowerUpdate(float darkPower, int noOfChargers)
    {
        m_darkPower = darkPower;
        m_noOfChargers = noOfChargers;
        Publish();
    }

    public float DarkPower
    {
        get { return m_darkPower; }
    }

    public int NoOfChargers
    {
        get { return m_noOfChargers; }
    }
}
