/*
 * Carries the ID of an enabled agent, stored by the constructor before it calls Publish.
 */
using UnityEngine;

public class MessageAgentEnabled : Message 
{
    public MessageAgentEnabled(int agent)
    {
        m_agentEnabled = agent;
        Publish();
    }

    public int AgentEnabled
    {
        get { return m_agentEnabled; }
    }

    private int m_agentEnabled;
}
