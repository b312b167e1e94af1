using UnityEngine;

/// <summary>
/// An enemy of the given type was spawned. Sent as soon as it is built.
/// </summary>
public class MessageEnemySpawned : Message
{
    private GameObjectType m_type;
    private GameObject m_enemy;

    public MessageEnemySpawned(GameObjectType type, GameObject enemy)
    {
        m_type = type;
        m_enemy = enemy;
        Publish();
    }

    public GameObjectType Type
    {
        get { return m_type; }
    }

    public GameObject Enemy
    {
        get { return m_enemy; }
    }
}
