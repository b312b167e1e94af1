/*
 * Carries a switch group ID, set before the constructor calls Publish.
 */
using UnityEngine;

public class MessageSwitchGroupActive : Message {

    private int m_groupID;

    public MessageSwitchGroupActive(int id)
    {
        m_groupID = id;
        Publish();
    }

    public int GroupID
    {
        get { return m_groupID; }
    }
}
