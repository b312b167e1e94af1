// Stand-in for the Unity engine's audio: clips are silent and sources play nothing, but they keep
// what they were asked to play, so the game's audio code runs and can be read back.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; set; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool isPlaying { get; private set; }

        /// <summary>Not Unity's: the clip last started on this source, by Play or PlayOneShot.</summary>
        public AudioClip lastPlayed { get; private set; }

        public void Play()
        {
            isPlaying = clip != null;
            lastPlayed = clip;
        }

        public void PlayOneShot(AudioClip oneShot)
        {
            lastPlayed = oneShot;
        }

        public void PlayOneShot(AudioClip oneShot, float volumeScale)
        {
            lastPlayed = oneShot;
        }

        public void Stop() { isPlaying = false; }
        public void Pause() { isPlaying = false; }
        public void UnPause() { isPlaying = clip != null; }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
    }
}
