using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Persistent singleton. Layers are the AudioLayer components among its children, keyed by
/// layerName. Clips are registered under int ids.
/// </summary>
public class AudioManager : MonoBehaviour
{
    private static AudioManager m_instance;
    private Dictionary<string, AudioLayer> m_layerList = new Dictionary<string, AudioLayer>();
    // library
    private Dictionary<int, AudioClip> m_soundLibrary = new Dictionary<int, AudioClip>();

    #region Singleton

    #region Awake

    private void Awake()
    {
        // A second manager, such as one in a later scene, destroys its own GameObject so the first
        // keeps its layers and library.
        if (m_instance)
        {
            Destroy(gameObject);
            return;
        }

        m_instance = this;
        Init();
        // Keeps the object across scene loads; Unity only honours this for a root GameObject.
        DontDestroyOnLoad(this);
    }
    #endregion Awake

    public static AudioManager Instance
    {
        get
        {
            // Never creates an instance, so callers must null-check the result.
            if (m_instance == null)
            {
                if (Debug.isDebugBuild)
                    Debug.LogWarning("Attempt to access instance of MonoBehaviour singleton earlier than Start or without it being attached to a GameObject.");
            }
            return m_instance;
        }
    }

    #region OnApplicationQuit

    /// <summary>
    /// Make sure to clear the instance when the application is exited or changed scenes
    /// as this instance is not going to be destroyed on those events.
    /// </summary>
    public void OnApplicationQuit()
    {
        m_instance = null;
    }
    #endregion OnApplicationQuit

    #endregion Singleton


    #region PublicMethods
    /// <summary>
    /// Get a list of Layers, AudioLayer components
    /// </summary>
    private void Init()
    {
        // Get AudioLayers
        AudioLayer[] layers = GetComponentsInChildren<AudioLayer>();
        foreach (AudioLayer layer in layers)
        {
            // Dictionary.Add throws on a repeated layerName and aborts Init, leaving the remaining
            // layers unregistered. Layer names must be unique.
            m_layerList.Add(layer.layerName, layer);
        }
    }

    /// <summary>
    /// Clears sound library.
    /// </summary>
    public void FlushLibrary()
    {
        // Ids become free to register again afterwards.
        m_soundLibrary.Clear();
    }

    
    /// <summary>
    /// Register a sound AudioClip with a key so that it can be retrieved later.
    /// </summary>
    /// <param name="id">Id.</param>
    /// <param name="soundClip">Sound clip.</param>
    public void RegisterSound(int id, AudioClip soundClip)
    {
        if (soundClip == null)
        {
            if (Debug.isDebugBuild)
                Debug.LogWarning("Attempting to register null clip");
            return;
        }

        // The first registration wins; a duplicate id is ignored, not replaced.
        if (!m_soundLibrary.ContainsKey(id))
            m_soundLibrary.Add(id, soundClip);
        else
        {
            if (Debug.isDebugBuild)                
                Debug.LogWarning(id + " already in sound library");
        }
    }

    /// <summary>
    /// Returns the current volume in the AudioLayer
    /// </summary>
    public float GetLayerVolume(string layerName)
    {
        AudioLayer layer;
        // -1 marks a missing layer, so real volumes must never be -1.
        if (!GetLayer(layerName, out layer))
            return -1;
        else
            return layer.volume;
    }

    /// <summary>
    /// If the current volume is greater than zero
    /// we set the volume to zero
    /// else we set the volume to one
    /// </summary>
    public void ToggleVolume(string layerName)
    {
        float vol = GetLayerVolume(layerName);
        if (Debug.isDebugBuild)
            Debug.Log("Setting : " + layerName + " current vol => " + vol);

        // Any volume above zero goes to 0, and 0 goes to 1. A layer at 0.4 toggles to 0 and then
        // to 1, not back to 0.4.
        if (vol != -1)
        {
            if (vol > 0)
            {
                if (SetVolume(layerName, 0) && Debug.isDebugBuild)
                    Debug.Log("Mute");
            }
            else
            {
                if (SetVolume(layerName, 1) && Debug.isDebugBuild)
                    Debug.Log("Unmute");
            }
        }
    }    

    #region PlayOneShot API
    /// <summary>
    /// On a miss, clip is null and a warning is logged in debug builds.
    /// </summary>
    public bool GetClip(int id, out AudioClip clip)
        {
            if (m_soundLibrary.TryGetValue(id, out clip))
                return true;
            else
            {
                if (Debug.isDebugBuild)
                    Debug.LogWarning(id + " not found in sound library");
                return false;
            }
        }

    public bool GetLayer(string layerName, out AudioLayer layer)
    {
        if (m_layerList.TryGetValue(layerName, out layer))
            return true;
        else
        {
            if (Debug.isDebugBuild)
                Debug.LogWarning("No AudioLayer exists: " + layerName);
            return false;
        }
    }

    #region PlayOnce API
    public void PlayOnce(AudioClip soundClip, string layerName)
    {
        // Call with default values
        PlayOnce(soundClip, layerName, 1.0f, 1.0f);
    }

    public void PlayOnce(int id, string layerName, float pitchValue, float volumeScale = 1.0f)
    {
        AudioClip clip;
        if (GetClip(id, out clip))
        {
            PlayOnce(clip, layerName, pitchValue, volumeScale);
        }
    }
    public void PlayOnce(AudioClip soundClip, string layerName, float pitchValue, float volumeScale = 1.0f)
    {
        AudioLayer layer;
        if (GetLayer(layerName, out layer))
        {
            PlayOnce(soundClip, layer, pitchValue, volumeScale);
        }
    }

    /// <summary>
    /// Pitch is set on the layer's shared AudioSource and stays for every later sound on that
    /// layer. The source already plays at the layer volume, so the one-shot is scaled by
    /// volumeScale alone and plays at layer volume × volumeScale, e.g. 0.5 × 0.8 = 0.4.
    /// </summary>
    public void PlayOnce(AudioClip clip, AudioLayer a, float pitchValue, float volumeScale = 1.0f)
    {
        // 3D layers only log a warning; nothing plays.
        if (a.bIs3D)
        {
            if (Debug.isDebugBuild)
                Debug.LogWarning("Attempted to call PlayOneShotNon3D on 3D AudioLayer");
        }
        else
        {
            a.GetComponent<AudioSource>().pitch = pitchValue;
            a.GetComponent<AudioSource>().PlayOneShot(clip, volumeScale);
        }
    }
    #endregion

    public void PlayOnce(int id, string layerName)
    {
        PlayOnce(id, layerName, 1.0f, 1.0f);

    }

    //shared audio source
    public void PlayOnceShared(int id, string layerName, float pitchValue)
    {
        AudioClip soundClip;
        if (GetClip(id, out soundClip))
        {
            PlayOnceShared(soundClip, layerName, pitchValue);
        }
    }
    public void PlayOnceShared(AudioClip soundClip, string layerName, float pitchValue)
    {
        AudioLayer layer;
        if (GetLayer(layerName, out layer))
        {
            PlayOnceShared(soundClip, layer, pitchValue);
        }
    }
    /// <summary>
    /// Replaces the layer's current clip and restarts it, cutting off whatever was playing, loops
    /// included. The loop flag is left untouched, so on a looping layer this clip repeats.
    /// </summary>
    public void PlayOnceShared(AudioClip soundClip, AudioLayer a, float pitchValue)
    {
        if (a.bIs3D)
        {
            if (Debug.isDebugBuild)
                Debug.LogWarning("Attempted to call PlayOneShotNon3D on 3D AudioLayer");
        }
        else
        {
            a.GetComponent<AudioSource>().clip = soundClip;
            a.GetComponent<AudioSource>().pitch = pitchValue;
            a.GetComponent<AudioSource>().Play();
        }
    }
    #endregion PlayOneShot API

    #region PlayLoop APIs
    public void PlayLoop(AudioClip soundClip, string layerName)
    {
        // default value
        PlayLoop(soundClip, layerName, true);
    }

    public void PlayLoop(AudioClip soundClip, string layerName, bool bRestart)
    {
        AudioLayer layer;
        if (!GetLayer(layerName, out layer))
            return; // warning already issued

        if (layer.bIs3D)
        {
            if (Debug.isDebugBuild)
                Debug.LogWarning("Attempted to call PlayOneShotNon3D on 3D AudioLayer");
            return;
        }

        // Without a restart, the same clip that is already playing is left alone, and the same
        // clip that is not playing is resumed with looping on. A different clip falls through to a
        // full restart.
        if (bRestart == false)
        {
            // Reference comparison; a null soundClip matches a source with no clip.
            if (soundClip == layer.GetComponent<AudioSource>().clip) // Same Clip
            {
                if (layer.GetComponent<AudioSource>().isPlaying)
                    return; // Already playing
                else
                {
                    layer.GetComponent<AudioSource>().loop = true;
                    layer.GetComponent<AudioSource>().UnPause();
                    if (!layer.GetComponent<AudioSource>().isPlaying)
                        layer.GetComponent<AudioSource>().Play();

                    return;
                }
            }
        }
        // new track given, restart
        layer.GetComponent<AudioSource>().clip = soundClip;
        layer.GetComponent<AudioSource>().loop = true;
        layer.GetComponent<AudioSource>().Play();
    }

    public void PlayLoop(int id, string layerName)
    {
        PlayLoop(id, layerName, true);
    }
    public void PlayLoop(int id, string layerName, bool bRestart)
    {
        AudioClip clip;
        if (GetClip(id, out clip))
        {
            PlayLoop(clip, layerName, bRestart);
        }
    }
    #endregion PlayLoop APIs

    /// <summary>
    /// Change the pitch of the sound an existing layer is playing
    /// </summary>
    /// <param name="layerName">Layer name.</param>
    /// <param name="pitchValue">Pitch value.</param>
    public void ChangePitch(string layerName, float pitchValue)
    {
        AudioLayer layer;
        if (!GetLayer(layerName, out layer))
            return; // warning already issued

        if (layer.bIs3D)
        {
            if (Debug.isDebugBuild)
                Debug.LogWarning("Attempted to call PlayOneShotNon3D on 3D AudioLayer");
            return;
        }
        else
        {
            // This persists until the next ChangePitch or PlayOnce/PlayOnceShared call, which
            // overwrite it.
            layer.GetComponent<AudioSource>().pitch = pitchValue;
        }

        if (Debug.isDebugBuild)
        {
            Debug.Log("Change pitch : " + pitchValue);
        }
    }

    public bool HasKey(string layerName)
    {
        // Unlike the other lookups, this warns in release builds too.
        if (m_layerList.ContainsKey(layerName))
            return true;
        // Has warning
        Debug.LogWarning("No AudioLayer exists: " + layerName);
        return false;
    }

    /// <summary>
    /// Sets the volume
    /// </summary>
    public bool SetVolume(string layerName, float volume)
    {
        AudioLayer layer;
        if (!GetLayer(layerName, out layer))
            return false; // warning already issued

        // layer.volume is what GetLayerVolume and AudioSourceHelper read. The source volume is set
        // too, so a running loop changes immediately.
        layer.volume = volume;
        layer.GetComponent<AudioSource>().volume = volume;
        return true;
    }

    public void Stop(string layerName)
    {
        AudioLayer layer;
        if (!GetLayer(layerName, out layer))
            return; // warning already issued

        layer.GetComponent<AudioSource>().Stop();
        layer.GetComponent<AudioSource>().loop = false;
    }

    public void Pause(string layerName)
    {
        AudioLayer layer;
        if (!GetLayer(layerName, out layer))
            return; // warning already issued
        
        layer.GetComponent<AudioSource>().Pause();
        // With loop cleared, a later UnPause plays to the clip's end and stops. PlayLoop without
        // restart turns looping back on before unpausing.
        layer.GetComponent<AudioSource>().loop = false;
    }
    #endregion PublicMethods
}
