// Stand-in for the Post Processing Stack v1 models: each effect's enabled flag and its settings, a struct copied on get and set
// as in v1 (only the settings the game reads and writes; defaults as v1's).
using System;

namespace UnityEngine.PostProcessing
{
    [Serializable]
    public abstract class PostProcessingModel
    {
        [SerializeField]
        private bool m_Enabled;

        public bool enabled
        {
            get { return m_Enabled; }
            set { m_Enabled = value; }
        }
    }

    [Serializable]
    public class AmbientOcclusionModel : PostProcessingModel
    {
    }

    [Serializable]
    public class AntialiasingModel : PostProcessingModel
    {
    }

    [Serializable]
    public class ChromaticAberrationModel : PostProcessingModel
    {
    }

    [Serializable]
    public class MotionBlurModel : PostProcessingModel
    {
    }

    [Serializable]
    public class BloomModel : PostProcessingModel
    {
        [Serializable]
        public struct BloomSettings
        {
            public float intensity;
        }

        [Serializable]
        public struct Settings
        {
            public BloomSettings bloom;

            public static Settings defaultSettings
            {
                get
                {
                    Settings settings = new Settings();
                    settings.bloom.intensity = 0.5f;
                    return settings;
                }
            }
        }

        [SerializeField]
        private Settings m_Settings = Settings.defaultSettings;

        public Settings settings
        {
            get { return m_Settings; }
            set { m_Settings = value; }
        }
    }

    [Serializable]
    public class ColorGradingModel : PostProcessingModel
    {
        [Serializable]
        public struct BasicSettings
        {
            public float postExposure;
            public float temperature;
            public float tint;
            public float hueShift;
            public float saturation;
            public float contrast;
        }

        [Serializable]
        public struct Settings
        {
            public BasicSettings basic;

            public static Settings defaultSettings
            {
                get
                {
                    Settings settings = new Settings();
                    settings.basic.saturation = 1f;
                    settings.basic.contrast = 1f;
                    return settings;
                }
            }
        }

        [SerializeField]
        private Settings m_Settings = Settings.defaultSettings;

        public Settings settings
        {
            get { return m_Settings; }
            set { m_Settings = value; }
        }
    }

    /// <summary>
    /// This model keeps only the enabled flag, as do the ambient occlusion, antialiasing, chromatic
    /// aberration and motion blur models here. v1's versions also carry settings, such as depth of
    /// field's focus distance, aperture, focal length and kernel size, which are empty or absent in
    /// this stub.
    /// </summary>
    [Serializable]
    public class DepthOfFieldModel : PostProcessingModel
    {
        [Serializable]
        public struct Settings
        {
        }
    }

    [Serializable]
    public class VignetteModel : PostProcessingModel
    {
        [Serializable]
        public struct Settings
        {
            public float intensity;
            public float smoothness;
            public float roundness;
            public float opacity;

            public static Settings defaultSettings
            {
                get
                {
                    Settings settings = new Settings();
                    settings.intensity = 0.45f;
                    settings.smoothness = 0.2f;
                    settings.roundness = 1f;
                    settings.opacity = 1f;
                    return settings;
                }
            }
        }

        [SerializeField]
        private Settings m_Settings = Settings.defaultSettings;

        public Settings settings
        {
            get { return m_Settings; }
            set { m_Settings = value; }
        }
    }
}
