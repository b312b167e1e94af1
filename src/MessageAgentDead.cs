/*
 * Carries the ID of an agent that died; the constructor stores it, then calls Publish.
 */
using UnityEngine;

public class MessageAgentDead : Message
{
    int m_deadAgentID;

    public MessageAgentDead(int agentID)
    {
        m_deadAgentID = agentID;
        Publish();
    }

    public int DeadAgentID
    {
        get { return m_deadAgentID; }
    }
}
