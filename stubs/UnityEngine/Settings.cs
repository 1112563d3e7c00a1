// Stand-in for UnityEngine.QualitySettings and its enums (Unity engine): values kept (starting as Unity's "Ultra" level); nothing is rendered.
namespace UnityEngine
{
    public enum AnisotropicFiltering
    {
        Disable = 0,
        Enable = 1,
        ForceEnable = 2
    }

    public enum ShadowQuality
    {
        Disable = 0,
        HardOnly = 1,
        All = 2
    }

    public enum ShadowResolution
    {
        Low = 0,
        Medium = 1,
        High = 2,
        VeryHigh = 3
    }

    public enum ShadowProjection
    {
        CloseFit = 0,
        StableFit = 1
    }

    public static class QualitySettings
    {
        static int level;

        public static string[] names { get { return new[] { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" }; } }
        public static AnisotropicFiltering anisotropicFiltering;
        public static int masterTextureLimit;
        public static bool softParticles;
        public static ShadowQuality shadows;
        public static ShadowResolution shadowResolution;
        public static ShadowProjection shadowProjection;
        public static float shadowDistance;
        public static int shadowCascades;
        public static int vSyncCount;

        static QualitySettings()
        {
            StandIn.Host.WorldReset += Reset;
            Reset();
        }

        static void Reset()
        {
            level = 5;
            anisotropicFiltering = AnisotropicFiltering.ForceEnable;
            masterTextureLimit = 0;
            softParticles = true;
            shadows = ShadowQuality.All;
            shadowResolution = ShadowResolution.VeryHigh;
            shadowProjection = ShadowProjection.StableFit;
            shadowDistance = 150f;
            shadowCascades = 4;
            vSyncCount = 1;
        }

        public static int GetQualityLevel()
        {
            return level;
        }

        /// <summary>
        /// Only the index is clamped and kept, and applyExpensiveChanges is ignored, whereas Unity
        /// also switches every setting to that level's values.
        /// </summary>
        public static void SetQualityLevel(int index, bool applyExpensiveChanges)
        {
            level = Mathf.Clamp(index, 0, names.Length - 1);
        }
    }
}
