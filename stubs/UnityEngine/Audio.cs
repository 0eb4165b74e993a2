// A stand-in for the Unity engine: audio sources keep time but play no sound.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        public AudioClip(string Name, float Length)
        {
            name = Name;
            length = Length;
        }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop;
        bool Playing;
        float PlayStartTime;

        /// <summary>
        /// Turns false once the clip's length has passed, unless it loops.
        /// </summary>
        public bool isPlaying
        {
            get { return Playing && clip != null && (loop || Time.time - PlayStartTime < clip.length); }
        }

        public void Play()
        {
            Playing = true;
            PlayStartTime = Time.time;
        }

        public void Stop()
        {
            Playing = false;
        }
    }
}
