/*
 * Carries a total count, stored before the constructor calls Publish.
 */
using UnityEngine;

public class MessageTotalCharger : Message
{
    public MessageTotalCharger(int total)
    {
        m_total = total;
        Publish();
    }

    public int Total
    {
        get { return m_total; }
    }

    int m_total;
}
