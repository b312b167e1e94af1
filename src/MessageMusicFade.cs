using UnityEngine;

/// <summary>
/// Asks for a sound layer's music to fade in or out. Sent as soon as it is built.
/// </summary>
public class MessageMusicFade : Message
{
    private bool m_fadeIn;
    private float m_duration;
    private float m_targetVolume;
    private SoundLayers m_layer;

    public MessageMusicFade(bool fadeIn, float duration, float targetVolume, SoundLayers layer)
    {
        m_fadeIn = fadeIn;
        m_duration = duration;
        m_targetVolume = targetVolume;
        m_layer = layer;
        Publish();
    }

    public bool FadeIn
    {
        get { return m_fadeIn; }
    }

    public float Duration
    {
        get { return m_duration; }
    }

    public float TargetVolume
    {
        get { return m_targetVolume; }
    }

    public SoundLayers Layer
    {
        get { return m_layer; }
    }
}
