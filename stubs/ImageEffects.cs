// Stand-in for the standard assets' image effects (ColorCorrectionCurves): a plain stand-in whose settings the scripts set, with no image processing.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class ColorCorrectionCurves : MonoBehaviour
    {
        public float saturation = 1f;
        public AnimationCurve redChannel = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
        public AnimationCurve greenChannel = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));
        public AnimationCurve blueChannel = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(1f, 1f));

        public void UpdateParameters()
        {
        }
    }
}
