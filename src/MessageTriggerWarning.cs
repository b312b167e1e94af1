using UnityEngine;

/// <summary>
/// A boss warning was triggered. Sent as soon as it is built.
/// </summary>
public class MessageTriggerWarning : Message
{
    public MessageTriggerWarning()
    {
        Publish();
    }
}
