// Stand-in for Unity's AudioSource, AudioClip and AudioListener: hold the state the scripts set and read; play no sound.
// A source set to play on awake plays when its object becomes active.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float pitch = 1f;
        public bool playOnAwake;
        [System.NonSerialized] bool playing;
        [System.NonSerialized] float startTime;

        public bool isPlaying
        {
            get { return playing && (clip == null || loop || (Time.unscaledTime - startTime) * System.Math.Abs(pitch) < clip.length); }
        }

        public void Play()
        {
            playing = true;
            startTime = Time.unscaledTime;
        }

        public void Stop()
        {
            playing = false;
        }
    }

    public class AudioListener : Behaviour
    {
        public static float volume = 1f;
        public static bool pause;
    }
}
