// Stand-in for UnityEngine (Unity engine): ParticleSystem; it keeps whether it plays, and emits nothing.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        [field: SerializeField] public Color startColor { get; set; } = Color.white;

        [field: SerializeField] public float startSize { get; set; } = 1f;

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }

        public void Clear()
        {
        }

        public void Emit(int count)
        {
        }
    }
}
