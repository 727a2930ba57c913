// Stand-in of the Unity engine: simulated time, Application, Debug and the plain settings classes.
using System.Collections.Generic;

namespace UnityEngine
{
    // A frame is 1/60 s of real time unless the host says otherwise; game time runs at timeScale.
    public sealed class Time
    {
        internal const float FRAME_TIME = 1f / 60f;

        private static int s_frameCount;
        private static float s_realtime;
        private static float s_time;
        private static float s_deltaTime;
        internal static float s_levelLoadTime;

        public static float timeScale = 1f;
        public static float maximumDeltaTime = 1f / 3f;

        public static float deltaTime { get { return s_deltaTime; } }
        public static float time { get { return s_time; } }
        public static float realtimeSinceStartup { get { return s_realtime; } }
        public static int frameCount { get { return s_frameCount; } }
        public static float timeSinceLevelLoad { get { return s_time - s_levelLoadTime; } }

        internal static void beginFrame(float pSeconds)
        {
            s_frameCount++;
            // realtimeSinceStartup adds only the seconds the host passes in, so it follows
            // simulated frames rather than the wall clock as Unity's does.
            s_realtime += pSeconds;
            s_deltaTime = Mathf.Min(pSeconds, maximumDeltaTime) * timeScale;
            s_time += s_deltaTime;
        }

        internal static void reset()
        {
            s_frameCount = 0;
            s_realtime = 0f;
            s_time = 0f;
            s_deltaTime = 0f;
            s_levelLoadTime = 0f;
            timeScale = 1f;
            maximumDeltaTime = 1f / 3f;
        }
    }

    public sealed class Application
    {
        internal static int s_loadedLevel;

        public static int loadedLevel { get { return s_loadedLevel; } }

        // Loads at the end of the frame.
        public static void LoadLevel(int pIndex)
        {
            Engine.RequestLoad(pIndex);
        }

        // Calls into the web page go to the host's log.
        public static void ExternalCall(string pFunctionName, params object[] pArgs)
        {
            List<string> args = new List<string>();
            foreach (object arg in pArgs)
            {
                args.Add(arg is string ? "'" + arg + "'" : System.Convert.ToString(arg, System.Globalization.CultureInfo.InvariantCulture));
            }
            Engine.WriteLog("ExternalCall " + pFunctionName + "(" + string.Join(", ", args) + ")");
        }

        public static void ExternalEval(string pScript)
        {
            Engine.WriteLog("ExternalEval " + pScript);
        }
    }

    public sealed class Debug
    {
        public static void Log(object pMessage)
        {
            Engine.WriteLog("Log: " + pMessage);
        }

        public static void LogWarning(object pMessage)
        {
            Engine.WriteLog("Warning: " + pMessage);
        }

        public static void LogError(object pMessage)
        {
            Engine.WriteLog("Error: " + pMessage);
        }
    }

    public sealed class Screen
    {
        /// <summary>
        /// Fixed at 960 by 600, unlike Unity, which reports the real screen or window size.
        /// </summary>
        public static int width { get { return 960; } }
        public static int height { get { return 600; } }
    }

    public enum QualityLevel
    {
        Fastest,
        Fast,
        Simple,
        Good,
        Beautiful,
        Fantastic
    }

    public sealed class QualitySettings
    {
        public static QualityLevel currentLevel = QualityLevel.Fantastic;
    }

    public sealed class RenderSettings
    {
        public static bool fog;
        public static Color fogColor = Color.gray;
        public static float fogDensity = 0.01f;
    }
}
