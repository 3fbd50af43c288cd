// Stands in for the Unity engine: Time (a simulated clock advanced by the frame loop), Random (fixed seed), Debug (stdout).
using System;

namespace UnityEngine
{
    public static partial class Time
    {
        static float s_Time, s_RealTime, s_FixedTime, s_DeltaTime;
        static int s_FrameCount;

        public static float timeScale = 1f;

        public static float time { get { return s_Time; } }
        public static float deltaTime { get { return s_DeltaTime; } }
        public static float fixedTime { get { return s_FixedTime; } }
        public static float realtimeSinceStartup { get { return s_RealTime; } }
        public static float unscaledTime { get { return s_RealTime; } }
        public static float unscaledDeltaTime { get { return Host.FrameStep; } }
        public static int frameCount { get { return s_FrameCount; } }

        internal static void Reset()
        {
            s_Time = s_RealTime = s_FixedTime = s_DeltaTime = 0f;
            s_FrameCount = 0;
            timeScale = 1f;
        }

        internal static void Advance()
        {
            s_FrameCount++;
            // Every frame is exactly Host.FrameStep long and fixedTime copies time. Unity instead
            // measures each frame and steps fixedTime by fixedDeltaTime.
            s_DeltaTime = Host.FrameStep * timeScale;
            s_Time += s_DeltaTime;
            s_FixedTime = s_Time;
            s_RealTime += Host.FrameStep;
        }
    }

    public static partial class Random
    {
        internal const int Seed = 12345;
        /// <summary>
        /// The fixed seed repeats the same numbers on every run, unlike Unity's per-run seeding.
        /// </summary>
        static System.Random s_Random = new System.Random(Seed);

        internal static void Reset() { s_Random = new System.Random(Seed); }

        // min and max inclusive, as Unity's float Range
        public static float Range(float min, float max) { return min + (float)s_Random.NextDouble() * (max - min); }

        // max exclusive, as Unity's int Range
        public static int Range(int min, int max) { return max <= min ? min : s_Random.Next(min, max); }
    }

    public static partial class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine(message); }
        public static void LogException(Exception exception) { Console.WriteLine(exception); }
    }
}
