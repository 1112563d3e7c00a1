// Stand-in for UnityStandardAssets.ImageEffects BlurOptimized and MotionBlur (Unity Standard Assets): camera effects that keep their values; nothing is rendered.
namespace UnityStandardAssets.ImageEffects
{
    public class BlurOptimized : UnityEngine.MonoBehaviour
    {
        public float blurSize = 3.0f;
    }

    public class MotionBlur : UnityEngine.MonoBehaviour
    {
        public float blurAmount = 0.8f;
    }
}
