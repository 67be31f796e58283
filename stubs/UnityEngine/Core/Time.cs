// Stand-in for UnityEngine.Time, Debug, Application, Screen and Random: simulated, deterministic, host-settable.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        internal static double now, unscaledNow, fixedNow;
        internal static float delta, unscaledDelta;
        internal static bool inFixed;
        static float scale = 1f;

        public static float time => (float)(inFixed ? fixedNow : now);
        public static float deltaTime => inFixed ? fixedDeltaTime : delta;
        public static float unscaledTime => (float)unscaledNow;
        public static float unscaledDeltaTime => unscaledDelta;
        public static float fixedTime => (float)fixedNow;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        /// <summary>
        /// This is the simulated unscaled clock, the same value as unscaledTime; Unity's
        /// realtimeSinceStartup follows the wall clock.
        /// </summary>
        public static float realtimeSinceStartup => (float)unscaledNow;
        public static int frameCount { get; internal set; }

        public static float timeScale
        {
            get => scale;
            set => scale = Math.Max(0f, value);
        }

        internal static void Reset()
        {
            now = unscaledNow = fixedNow = 0;
            delta = unscaledDelta = 0f;
            scale = 1f;
            fixedDeltaTime = 0.02f;
            frameCount = 0;
            inFixed = false;
        }
    }

    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Debug
    {
        // Host switches: Log/LogWarning lines are off by default (env GAME_LOG=1 turns them on), errors on.
        public static bool echo = Environment.GetEnvironmentVariable("GAME_LOG") == "1";
        public static bool echoErrors = true;
        public static event Action<string, string, LogType> logMessageReceived;

        static void Write(LogType type, object message)
        {
            string text = message?.ToString() ?? "Null";
            // The stack trace argument is always an empty string and the context object is
            // ignored; Unity passes the message's stack trace to logMessageReceived.
            logMessageReceived?.Invoke(text, "", type);
            if (type == LogType.Log || type == LogType.Warning ? echo : echoErrors)
            {
                Console.Error.WriteLine("[" + type + "] " + text);
            }
        }

        public static void Log(object message) => Write(LogType.Log, message);
        public static void Log(object message, Object context) => Write(LogType.Log, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogWarning(object message, Object context) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogError(object message, Object context) => Write(LogType.Error, message);
        public static void LogException(Exception exception) => Write(LogType.Exception, exception);
        public static void LogException(Exception exception, Object context) => Write(LogType.Exception, exception);

        public static void Assert(bool condition, object message = null)
        {
            if (!condition) Write(LogType.Assert, message ?? "Assertion failed");
        }
    }

    public static class Application
    {
        public static bool isPlaying => true;
        public static string identifier { get; set; } = "com.saga.drawline";

        // Host side: the URLs the game asked to open.
        public static readonly List<string> openedUrls = new List<string>();

        /// <summary>
        /// The URL is only recorded for the host and nothing is opened; Unity hands the URL to the
        /// operating system.
        /// </summary>
        public static void OpenURL(string url) => openedUrls.Add(url);

        internal static void Reset()
        {
            openedUrls.Clear();
        }

        public static string streamingAssetsPath => Setting("GAME_STREAMING_ASSETS") ?? Path.Combine(RepoDir, "data", "StreamingAssets");

        public static string persistentDataPath
        {
            get
            {
                string p = Setting("GAME_PERSISTENT_DATA") ?? Path.Combine(RepoDir, ".save");
                Directory.CreateDirectory(p);
                return p;
            }
        }

        static string Setting(string name) => Environment.GetEnvironmentVariable(name) is string s && s != "" ? s : null;

        static string repo;

        // The first folder upwards from the program holding Game.csproj.
        static string RepoDir
        {
            get
            {
                if (repo == null)
                {
                    string d = AppContext.BaseDirectory;
                    while (d != null && !File.Exists(Path.Combine(d, "Game.csproj")))
                    {
                        d = Path.GetDirectoryName(d.TrimEnd(Path.DirectorySeparatorChar));
                    }
                    repo = d ?? Directory.GetCurrentDirectory();
                }
                return repo;
            }
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Both sizes are fixed defaults that the host can set; in Unity, width and height are
        /// read-only and report the real window.
        /// </summary>
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
    }

    // Deterministic, seedable random numbers (xorshift128).
    public static class Random
    {
        static uint a, b, c, d;

        static Random() => InitState(0);

        public static void InitState(int seed)
        {
            a = (uint)seed ^ 0x9E3779B9u;
            b = a * 1812433253u + 1u;
            c = b * 1812433253u + 1u;
            d = c * 1812433253u + 1u;
            for (int i = 0; i < 8; i++) Next();
        }

        static uint Next()
        {
            uint t = a ^ (a << 11);
            (a, b, c) = (b, c, d);
            d = d ^ (d >> 19) ^ t ^ (t >> 8);
            return d;
        }

        // In [0, 1].
        public static float value => (Next() & 0xFFFFFF) / (float)0xFFFFFF;

        public static float Range(float min, float max) => min + (max - min) * value;

        public static int Range(int min, int max) => max <= min ? min : min + (int)(Next() % (uint)(max - min));
    }
}
