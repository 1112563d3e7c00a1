// Stand-in for UnityEngine.PostProcessing.PostProcessingProfile (Post Processing Stack v1): the asset holding one model per effect.
using System;

namespace UnityEngine.PostProcessing
{
    /// <summary>
    /// Unlike v1's profile, this one has no fog, grain, dithering, eye adaptation, user lookup or
    /// screen space reflection models.
    /// </summary>
    public class PostProcessingProfile : ScriptableObject
    {
        public AmbientOcclusionModel ambientOcclusion = new AmbientOcclusionModel();
        public AntialiasingModel antialiasing = new AntialiasingModel();
        public BloomModel bloom = new BloomModel();
        public ChromaticAberrationModel chromaticAberration = new ChromaticAberrationModel();
        public ColorGradingModel colorGrading = new ColorGradingModel();
        public MotionBlurModel motionBlur = new MotionBlurModel();
        public VignetteModel vignette = new VignetteModel();
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class MinAttribute : PropertyAttribute
    {
        public readonly float min;

        public MinAttribute(float min)
        {
            this.min = min;
        }
    }
}
