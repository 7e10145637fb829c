// Stand-in for Unity's Animator, AnimationCurve and Keyframe: a plain stand-in that records the state played and holds the curve's keys, with no animation.
namespace UnityEngine
{
    public class Animator : Behaviour
    {
        public string currentState { get; private set; }

        public void Play(string stateName)
        {
            currentState = stateName;
        }
    }

    public struct Keyframe
    {
        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }

        public float time { get; set; }
        public float value { get; set; }
    }

    [System.Serializable]
    public class AnimationCurve
    {
        public AnimationCurve()
        {
            keys = new Keyframe[0];
        }

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        public Keyframe[] keys { get; set; }
    }
}
