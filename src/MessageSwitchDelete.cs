/*
 * Carries a group ID, stored by the constructor before it calls Publish.
 */
using UnityEngine;

public class MessageSwitchDelete : Message {

    int m_groupID;

    public MessageSwitchDelete(int groupID)
    {
        m_groupID = groupID;
		
        Publish();
    }

    public int GroupID
    {
        get { return m_groupID; }
    }

}
