using UnityEngine;

/// <summary>
/// The game reached a state such as a win. Sent as soon as it is built.
/// </summary>
public class MessageGameState : Message
{
    private GameState m_state;

    public MessageGameState(GameState state)
    {
        m_state = state;
        Publish();
    }

    public GameState State
    {
        get { return m_state; }
    }
}
