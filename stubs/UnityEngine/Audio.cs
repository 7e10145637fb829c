// Stand-in for Unity's AudioSource and AudioListener: a plain stand-in that keeps the playing state and settings; no sound, a log line for each clip played.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        private bool playing;
        private float playEnd;
        private float oneShotEnd = float.NegativeInfinity;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool mute { get; set; }
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;

        public bool isPlaying
        {
            get { return (playing && (loop || Time.time < playEnd)) || Time.time < oneShotEnd; }
        }

        public void Play()
        {
            if (clip == null)
            {
                return;
            }
            playing = true;
            // The end time ignores pitch and follows Time.time, so timeScale moves it, unlike
            // Unity, where pitch changes the playback length and timeScale does not.
            playEnd = Time.time + clip.length;
            Debug.Log("Audio: " + clip.name + (loop ? " (loop)" : "") + (mute ? " (muted)" : ""));
        }

        public void PlayOneShot(AudioClip clip)
        {
            if (clip != null)
            {
                oneShotEnd = Mathf.Max(oneShotEnd, Time.time + clip.length);
                Debug.Log("Audio: " + clip.name + (mute ? " (muted)" : ""));
            }
        }

        public void Stop()
        {
            playing = false;
            oneShotEnd = float.NegativeInfinity;
        }
    }

    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
    }
}
