// Stand-in for Unity's ParticleSystem: a plain stand-in that records whether it plays, with no particles;
// a copy of a system set to play on awake plays for Unity's default duration of 5 s from when it is made.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        bool playing;
        [System.NonSerialized] readonly float made = Time.time;
        public bool playOnAwake;
        public bool isPlaying { get { return playing || (playOnAwake && Time.time < made + 5f); } }
        public Color startColor { get; set; } = Color.white;

        public void Play(bool withChildren = true)
        {
            playing = true;
        }

        public void Stop()
        {
            playing = false;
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
