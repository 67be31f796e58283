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
