/*
 * Carries a group ID; the constructor stores it, then calls Publish.
 */
using UnityEngine;

public class MessageSwitchLoaderDelete : Message
{

    public MessageSwitchLoaderDelete(int groupID)
    {
        m_groupID = groupID;
        Publish();
    }

    public int GroupID
    {
        get { return m_groupID; }
    }

    int m_groupID;
}
