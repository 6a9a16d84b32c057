// Stand-in for UnityStandardAssets.ImageEffects (Unity Standard Assets): camera effects as plain behaviours that keep their settings.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class MotionBlur : MonoBehaviour
    {
        public float blurAmount;
    }

    public class EdgeDetection : MonoBehaviour
    {
    }
}
