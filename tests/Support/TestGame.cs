// Test helper: runs the game through the start program (play/) with the saved state in a
// temporary folder, as a new player or as the same player after a restart of the program.
using System;
using System.IO;
using System.Runtime.CompilerServices;
using Play;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    public static class TestGame
    {
        [ModuleInitializer]
        internal static void UseTempSave()
        {
            string dir = Path.Combine(Path.GetTempPath(), "line-game-tests-" + Environment.ProcessId);
            Environment.SetEnvironmentVariable("GAME_PERSISTENT_DATA", dir);
            // Ads start ready whatever the shell says; a test that needs them not ready says so.
            Environment.SetEnvironmentVariable("GAME_ADS_READY", null);
        }

        /// <summary>A first start: nothing saved.</summary>
        public static void NewPlayer(string scene = "Menu")
        {
            // The last test's scene goes first: its OnDestroy may still save.
            EngineHost.Reset();
            PlayerPrefs.DeleteAll();
            PlayerPrefs.Save();
            Start.Boot(scene);
        }

        /// <summary>The program started again over what was saved.</summary>
        public static void Restart(string scene = "Menu") => Start.Boot(scene);

        /// <summary>
        /// A returning player: only these PlayerPrefs saved (ints, or strings as the game keeps some),
        /// then the program started again. The last test's scene goes first: its OnDestroy may still
        /// save (DrawingGame saves LastPlayLevel), which would outlive the DeleteAll.
        /// </summary>
        public static void SavedPlayer(params (string key, object value)[] prefs)
        {
            EngineHost.Reset();
            PlayerPrefs.DeleteAll();
            foreach (var (key, value) in prefs)
            {
                if (value is string text)
                {
                    PlayerPrefs.SetString(key, text);
                }
                else
                {
                    PlayerPrefs.SetInt(key, (int)value);
                }
            }
            PlayerPrefs.Save();
            Restart();
        }

        /// <summary>A run with rewarded and interstitial ads ready or not; the old state comes back after.</summary>
        public static void WithAdsReady(bool ready, Action run)
        {
            bool was = NativeSdk.AdsManager.unitsReady;
            NativeSdk.AdsManager.unitsReady = ready;
            try
            {
                run();
            }
            finally
            {
                NativeSdk.AdsManager.unitsReady = was;
            }
        }

        /// <summary>Taps that follow each other after a shorter play than a user's usual tap.</summary>
        public static void QuickTaps(float seconds, Action run)
        {
            float usual = Commands.tapSeconds;
            Commands.tapSeconds = seconds;
            try
            {
                run();
            }
            finally
            {
                Commands.tapSeconds = usual;
            }
        }

        /// <summary>
        /// A run over a copy of the StreamingAssets, changed first by edit (both get the copy's folder);
        /// the shipped folder is used again and the copy deleted after.
        /// </summary>
        public static void WithStreamingCopy(Action<string> edit, Action<string> run)
        {
            string shipped = Environment.GetEnvironmentVariable("GAME_STREAMING_ASSETS");
            string dir = Path.Combine(Path.GetTempPath(), "line-game-streaming-" + Environment.ProcessId);
            foreach (string file in Directory.GetFiles(Application.streamingAssetsPath, "*", SearchOption.AllDirectories))
            {
                string to = Path.Combine(dir, Path.GetRelativePath(Application.streamingAssetsPath, file));
                Directory.CreateDirectory(Path.GetDirectoryName(to));
                File.Copy(file, to, true);
            }
            edit(dir);
            Environment.SetEnvironmentVariable("GAME_STREAMING_ASSETS", dir);
            try
            {
                run(dir);
            }
            finally
            {
                Environment.SetEnvironmentVariable("GAME_STREAMING_ASSETS", shipped);
                Directory.Delete(dir, true);
            }
        }

        /// <summary>Runs typed commands and returns what they printed.</summary>
        public static string Run(params string[] lines)
        {
            string output = "";
            foreach (string line in lines)
            {
                output += Commands.Run(line);
            }
            return output;
        }
    }
}
