/*
 * Carries a new switch's ID, group ID and position; the constructor sets all three before calling
 * Publish, and the properties only read them.
 */
using UnityEngine;

public class MessageSwitchCreate : Message
{
    public MessageSwitchCreate(int switchID, int groupID, Vector3 pos)
    {
		m_ID = switchID;
        m_groupID = groupID;
        m_position = pos;
		
        Publish();
    }

    Vector3 m_position;
    int m_groupID;
	int m_ID;

    public Vector3 Position
    {
        get { return m_position; }
    }

	public int SwitchID
	{
	  get { return m_ID; }
	}
	
    public int GroupID
    {
        get { return m_groupID; }
    }
}
