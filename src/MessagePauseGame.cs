using UnityEngine;

/// <summary>
/// The game was paused or resumed. Sent as soon as it is built.
/// </summary>
public class MessagePauseGame : Message
{
    public MessagePauseGame()
    {
        Publish();
    }
}
