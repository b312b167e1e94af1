using UnityEngine;

/// <summary>
/// A game event for the GUI of the current scene. Sent as soon as it is built.
/// </summary>
public class MessageGameGUI : Message
{
    private GameGUIEvents m_gameEvent;

    public MessageGameGUI(GameGUIEvents gameEvent)
    {
        m_gameEvent = gameEvent;
        Publish();
    }

    public GameGUIEvents GameEvent
    {
        get { return m_gameEvent; }
    }
}
