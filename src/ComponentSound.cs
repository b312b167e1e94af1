/*
 * Plays a sound clip when a message arrives, on a configured audio layer. Its pitch is built from
 * a base of 1, a running adjustment moved by two other messages, and an optional random pick from
 * a list of deviations. Init looks up the clip and layer once, and ResetClip fetches the clip
 * again if sound changes.
 */
using GAMBIT;
using System;
using UnityEngine;

public class ComponentSound : ComponentBase 
{
    public SoundNames sound;
    public ComponentMessages message;

    // random pitch setting between a range
    public bool randomPitch;
    public float[] randomPitchDeviation;
    public SoundLayers layer;
    public ComponentMessages messageIncreasePitch;
    public ComponentMessages messageDecreasePitch;
    public float pitchInterval;
    // Shared: There is a limit of certain sounds can be played at a time
    public bool shared;
    private AudioClip m_clip;

    /// <summary>
    /// Accumulates pitchInterval on each increase or decrease message, with no bound; this class
    /// never resets it.
    /// </summary>
    private float m_pitchAdjustment;
    private AudioLayer m_layer;

    public override void Init()
    {
        Family = ComponentFamily.SOUND;

        AudioManager.Instance.GetClip((int)sound, out m_clip);

        string layerstring = SoundLibrary.GetSoundLayerString(layer);
        AudioManager.Instance.GetLayer(layerstring, out m_layer);

        CompMessenger.Listen(message, OnMessage);
        CompMessenger.Listen(messageIncreasePitch, OnIncreasePitch);
        CompMessenger.Listen(messageDecreasePitch, OnDecreasePitch);
    }

    public override void CleanUp()
    {
        CompMessenger.Remove(message, OnMessage);
        CompMessenger.Remove(messageIncreasePitch, OnIncreasePitch);
        CompMessenger.Remove(messageDecreasePitch, OnDecreasePitch);
    }

    public void ResetClip()
    {
        AudioManager.Instance.GetClip((int)sound, out m_clip);
    }

    private void OnIncreasePitch()
    {
        m_pitchAdjustment += pitchInterval;
    }

    private void OnDecreasePitch()
    {
        m_pitchAdjustment -= pitchInterval;
    }

    public void OnMessage()
    {
        // Returns without playing when any of the four comparisons between localPosition and the
        // viewport rect holds, each edge shifted by a tenth of the rect's width or height.
        Rect screenRect = CameraManager.Instance.GetViewportRect();
        Vector3 location = transform.localPosition;

        if(location.x < screenRect.xMin + (screenRect.width*0.1f) || 
           location.x > screenRect.xMax - (screenRect.width*0.1f) ||
           location.y > screenRect.yMin - (screenRect.height*0.1f) ||
           location.y < screenRect.yMax + (screenRect.height*0.1f))
        {
            return;
        }

        float randomPitchAdjustment = 0;

        if(randomPitch)
        {
            // Random.Range with ints excludes the upper bound, so any index can be chosen; the
            // array must be non-empty when randomPitch is set.
            randomPitchAdjustment = randomPitchDeviation[UnityEngine.Random.Range(0, randomPitchDeviation.Length)];
        }

        if(shared)
        {
            // Pitch example: a pitchInterval of 0.1 raised twice, plus a deviation of -0.05, gives
            // 1 + 0.2 - 0.05 = 1.15.
            AudioManager.Instance.PlayOnceShared(m_clip, m_layer, 1 + m_pitchAdjustment + randomPitchAdjustment);
        }
        else
        {
            float volume = 1.0f;
            // Only the non-shared path sets a volume, which is lowered to 0.6 for these four
            // sounds.
            if ( sound == SoundNames.SFX_GAME_DOT_DEATH ||
                 sound == SoundNames.SFX_GAME_DOT_DARK_CHARGE_COMPLETE ||
                 sound == SoundNames.SFX_GAME_ENEMY_HIT ||
                 sound == SoundNames.SFX_GAME_CRYSTAL_HIT)
            {
                volume = 0.6f;
            }
            AudioManager.Instance.PlayOnce(m_clip, m_layer, 1 + m_pitchAdjustment + randomPitchAdjustment, volume );
        }
    }
}
