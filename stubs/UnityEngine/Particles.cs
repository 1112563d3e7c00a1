// Stand-in for UnityEngine.ParticleSystem (Unity engine): play state and the module values set are kept; no particles exist.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        // Unity's defaults: 5 s duration, looping
        const float duration = 5f;

        bool m_Playing;
        float m_PlayTime;
        MinMaxGradient m_StartColor = new MinMaxGradient(Color.white);
        MinMaxCurve m_RateOverTime = 10f;

        public bool loop = true;
        public float startLifetime = 5f;

        public Color startColor
        {
            get { return m_StartColor.color; }
            set { m_StartColor = value; }
        }

        public MainModule main { get { return new MainModule(this); } }
        public EmissionModule emission { get { return new EmissionModule(this); } }

        // a system that does not loop stops once its duration and its particles' lifetime are over
        public bool isPlaying
        {
            get { return m_Playing && (loop || Time.time < m_PlayTime + duration + startLifetime); }
        }

        // Play, Stop and Clear act on the child systems too, as Unity's default withChildren does
        public void Play()
        {
            foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>())
            {
                ps.m_Playing = true;
                ps.m_PlayTime = Time.time;
            }
        }

        public void Stop()
        {
            foreach (ParticleSystem ps in GetComponentsInChildren<ParticleSystem>())
            {
                ps.m_Playing = false;
            }
        }

        /// <summary>
        /// Clear does nothing in this stub, whereas Unity's Clear removes the system's live
        /// particles and, by default, its children's.
        /// </summary>
        public void Clear()
        {
        }

        public struct MainModule
        {
            readonly ParticleSystem m_System;

            internal MainModule(ParticleSystem system)
            {
                m_System = system;
            }

            public MinMaxGradient startColor
            {
                get { return m_System.m_StartColor; }
                set { m_System.m_StartColor = value; }
            }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem m_System;

            internal EmissionModule(ParticleSystem system)
            {
                m_System = system;
            }

            public MinMaxCurve rateOverTime
            {
                get { return m_System.m_RateOverTime; }
                set { m_System.m_RateOverTime = value; }
            }
        }

        public struct MinMaxGradient
        {
            public MinMaxGradient(Color color)
            {
                this.color = color;
            }

            public Color color { get; set; }

            public static implicit operator MinMaxGradient(Color color)
            {
                return new MinMaxGradient(color);
            }
        }

        /// <summary>
        /// Only a constant is kept, whereas Unity's MinMaxCurve also holds curves, random ranges
        /// and a mode.
        /// </summary>
        public struct MinMaxCurve
        {
            public MinMaxCurve(float constant)
            {
                this.constant = constant;
            }

            public float constant { get; set; }

            public static implicit operator MinMaxCurve(float constant)
            {
                return new MinMaxCurve(constant);
            }
        }
    }
}
