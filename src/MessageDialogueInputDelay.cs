using UnityEngine;

/// <summary>
/// Reaches its listeners once the given seconds have passed, to let a dialogue take taps again.
/// Sent as soon as it is built.
/// </summary>
public class MessageDialogueInputDelay : Message
{
    public MessageDialogueInputDelay(int delay)
    {
        Delay = delay;
        Publish();
    }
}
