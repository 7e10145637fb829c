// Stand-in for Unity's ParticleSystem: a plain stand-in that records whether it plays, with no particles.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public Color startColor { get; set; } = Color.white;

        public void Play(bool withChildren = true)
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

        public bool IsAlive()
        {
            return isPlaying;
        }
    }
}
