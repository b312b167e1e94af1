using UnityEngine;

/// <summary>
/// A step in the life of a scene, such as READY or EXIT. Sent as soon as it is built.
/// </summary>
public class MessageSceneEvent : Message
{
    private string m_sceneName;
    private SceneEvent m_sceneEvent;

    public MessageSceneEvent(string sceneName, SceneEvent sceneEvent)
    {
        m_sceneName = sceneName;
        m_sceneEvent = sceneEvent;
        Publish();
    }

    public string SceneName
    {
        get { return m_sceneName; }
    }

    public SceneEvent Event
    {
        get { return m_sceneEvent; }
    }
}
