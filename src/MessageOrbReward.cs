using UnityEngine;

/// <summary>
/// An element orb was won from a boss of the given type. Sent as soon as it is built.
/// </summary>
public class MessageOrbReward : Message
{
    private GameObjectType m_type;

    public MessageOrbReward(GameObjectType type)
    {
        m_type = type;
        Publish();
    }

    public GameObjectType Type
    {
        get { return m_type; }
    }
}
