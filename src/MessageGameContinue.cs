using UnityEngine;

/// <summary>
/// The player chose to continue a lost level. Sent as soon as it is built.
/// </summary>
public class MessageGameContinue : Message
{
    public MessageGameContinue()
    {
        Publish();
    }
}
