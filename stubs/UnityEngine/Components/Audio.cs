// Stand-in for UnityEngine (Unity engine): AudioSource, AudioClip, AudioListener, AudioLowPassFilter; nothing is heard.
namespace UnityEngine
{
    // Blank placeholder clip of length 0: a Play ends at once unless looping.
    public class AudioClip : Object
    {
        public float length { get; }
    }

    public class AudioSource : Behaviour
    {
        private bool playing;

        [field: SerializeField] public AudioClip clip { get; set; }

        [field: SerializeField] public float volume { get; set; } = 1f;

        [field: SerializeField] public float pitch { get; set; } = 1f;

        [field: SerializeField] public bool mute { get; set; }

        [field: SerializeField] public bool loop { get; set; }

        // Clips have no length: only a looping clip counts as playing, until Stop.
        public bool isPlaying
        {
            get { return playing && loop; }
        }

        public void Play()
        {
            playing = clip != null;
        }

        public void Stop()
        {
            playing = false;
        }

        // Clips have no length: a one-shot ends as it starts.
        public void PlayOneShot(AudioClip clip)
        {
        }
    }

    public class AudioListener : Behaviour
    {
    }

    public class AudioLowPassFilter : Behaviour
    {
        [field: SerializeField] public float cutoffFrequency { get; set; } = 5000f;
    }
}
