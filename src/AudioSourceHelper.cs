/*
 * Keeps a required AudioSource's volume in step with an AudioManager layer and wraps its play and
 * stop calls. Awake silences the source, then each Update copies the named layer's volume, but
 * only when the manager exists and the layer is known.
 */
using UnityEngine;

[AddComponentMenu("Audio/Audio Source with Helper")]
[RequireComponent(typeof(AudioSource))]
public class AudioSourceHelper : MonoBehaviour
{
    AudioSource m_audio;

    public string audioLayerName = "3D SFX";

    #region Init

    void Awake()
    {
        m_audio = GetComponent<AudioSource>();
        // Set volume zero
        m_audio.volume = 0.0f;

    }
    #endregion Init

    #region Loop
    void Update()
    {
        // Update volume
        if (AudioManager.Instance)
        {
            float layerVol = AudioManager.Instance.GetLayerVolume(audioLayerName);
            // GetLayerVolume returns -1 for a missing layer, so the last applied volume is kept.
            if (layerVol != -1)
            {
                m_audio.volume = layerVol;
            }
        }
    }
    #endregion Loop

    #region PublicMethods
    public void PlayOneShot(AudioClip clip)
    {
        // play clip at current volume
        m_audio.PlayOneShot(clip);
    }

    public void PlayLoop(AudioClip clip)
    {
        // Set loop
        m_audio.loop = true;
        m_audio.clip = clip;
        m_audio.Play();
    }

    /// <summary>
    /// Only clears looping, so the current pass finishes; Stop halts at once and drops the clip.
    /// </summary>
    public void StopLoop()
    {
        // Remove loop
        m_audio.loop = false;
    }

    public void Stop()
    {
        // remove loop
        m_audio.loop = false;
        // Stop
        m_audio.Stop();
        // reset clip
        m_audio.clip = null;
    }
    #endregion PublicMethods
}
