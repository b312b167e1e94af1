using UnityEngine;

/// <summary>
/// Starts the dialogue of the given trigger event, if there is one. Sent as soon as it is built.
/// </summary>
public class MessageDialogueTrigger : Message
{
    private string m_triggerEvent;

    public MessageDialogueTrigger(string triggerEvent)
    {
        m_triggerEvent = triggerEvent;
        Publish();
    }

    public string TriggerEvent
    {
        get { return m_triggerEvent; }
    }
}
