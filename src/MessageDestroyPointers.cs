using UnityEngine;

/// <summary>
/// Asks the tutorial pointers on screen to remove themselves. Sent as soon as it is built.
/// </summary>
public class MessageDestroyPointers : Message
{
    public MessageDestroyPointers()
    {
        Publish();
    }
}
