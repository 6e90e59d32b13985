// Stand-in for Unity Standard Assets' image effect BlurOptimized: a camera component keeping its settings; no image is blurred.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    [RequireComponent(typeof(Camera))]
    public class BlurOptimized : MonoBehaviour
    {
        public enum BlurType { StandardGauss = 0, SgxGauss = 1 }

        [Range(0, 2)] public int downsample = 1;
        [Range(0.0f, 10.0f)] public float blurSize = 3.0f;
        [Range(1, 4)] public int blurIterations = 2;
        public BlurType blurType = BlurType.StandardGauss;
    }
}
