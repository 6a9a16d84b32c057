// Stand-in for UnityEngine (Unity engine): AudioSource, AudioClip, AudioListener, AudioLowPassFilter; nothing is heard.
namespace UnityEngine
{
    // Blank placeholder clip; length (seconds) is what the host gives it, 0 by default.
    public class AudioClip : Object
    {
        public float length { get; set; }
    }

    public class AudioSource : Behaviour
    {
        private bool playing;
        private float playEnd;
        private float oneShotEnd;

        [field: SerializeField] public AudioClip clip { get; set; }

        [field: SerializeField] public float volume { get; set; } = 1f;

        [field: SerializeField] public float pitch { get; set; } = 1f;

        [field: SerializeField] public bool mute { get; set; }

        [field: SerializeField] public bool loop { get; set; }

        // A clip counts as playing until its length has passed (on the unscaled clock) or, looping, until Stop.
        public bool isPlaying
        {
            get
            {
                float now = Time.unscaledTime;
                return (playing && (loop || now < playEnd)) || now < oneShotEnd;
            }
        }

        public void Play()
        {
            playing = clip != null;
            playEnd = Time.unscaledTime + (clip != null ? clip.length : 0f);
        }

        public void Stop()
        {
            playing = false;
            oneShotEnd = 0f;
        }

        public void PlayOneShot(AudioClip clip)
        {
            if (clip != null)
            {
                oneShotEnd = Mathf.Max(oneShotEnd, Time.unscaledTime + clip.length);
            }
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
