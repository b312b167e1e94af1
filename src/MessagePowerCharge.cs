/*
 * Carries a switch group's power, progress and number of chargers; all four values are set before
 * Publish is called and are read-only afterwards.
 */
using UnityEngine;

public class MessagePowerCharge : Message
{
    public MessagePowerCharge(int id, float power, float progress, int noOfChargers)
    {
		m_power = power;
        // The id argument is what GroupID returns.
        m_switchGroup_ID = id;
        m_progress = progress;
        m_noOfChargers = noOfChargers;
		
		Publish();
    }

    public float Progress 
	{
        get { return m_progress; }
    }

    public int GroupID
    {
        get { return m_switchGroup_ID; }
    }

    public float Power
    {
        get { return m_power; }
    }

    public int NoOfChargers 
	{
        get { return m_noOfChargers; }
    }

    float m_power;
    int m_switchGroup_ID;
    float m_progress;
    int m_noOfChargers;
}
