// Stand-in for UnityEngine.Time and UnityEngine.Debug (Unity engine): time advanced by the stand-in's player loop; logs kept for the host.
using System;

namespace UnityEngine
{
    public static class Time
    {
        internal static float m_deltaTime, m_unscaledDeltaTime, m_time, m_unscaledTime, m_fixedTime, m_levelLoadTime;
        internal static bool inFixedStep;

        public static float deltaTime { get { return inFixedStep ? fixedDeltaTime : m_deltaTime; } }
        public static float unscaledDeltaTime { get { return m_unscaledDeltaTime; } }
        public static float time { get { return inFixedStep ? m_fixedTime : m_time; } }
        public static float unscaledTime { get { return m_unscaledTime; } }
        /// <summary>
        /// This is the same value as unscaledTime, whereas Unity's realtimeSinceStartup is
        /// wall-clock time that also advances within a frame.
        /// </summary>
        public static float realtimeSinceStartup { get { return m_unscaledTime; } }
        public static float timeSinceLevelLoad { get { return time - m_levelLoadTime; } }
        public static float fixedTime { get { return m_fixedTime; } }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }

        internal static void Reset()
        {
            m_deltaTime = m_unscaledDeltaTime = m_time = m_unscaledTime = m_fixedTime = m_levelLoadTime = 0f;
            inFixedStep = false;
            fixedDeltaTime = 0.02f;
            timeScale = 1f;
            frameCount = 0;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Write("Log", message); }
        public static void Log(object message, Object context) { Write("Log", message); }
        public static void LogWarning(object message) { Write("Warning", message); }
        public static void LogWarning(object message, Object context) { Write("Warning", message); }
        public static void LogError(object message) { Write("Error", message); }
        public static void LogError(object message, Object context) { Write("Error", message); }
        public static void LogException(Exception exception) { Write("Exception", exception); }

        static void Write(string kind, object message)
        {
            string line = kind + ": " + (message?.ToString() ?? "Null");
            lock (StandIn.Host.Logs) // Unity's Debug.Log may be called from any thread (the game's track thread logs)
            {
                StandIn.Host.Logs.Add(line);
                if (kind == "Exception") StandIn.Host.Errors.Add(line);
            }
            // Lines reach standard output only when that environment variable is "1", whereas
            // Unity always writes them to its log.
            if (Environment.GetEnvironmentVariable("ANTIGRAV_LOG") == "1") Console.WriteLine(line);
        }
    }
}
