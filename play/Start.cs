// The start program's part (the phone's and the editor's): builds the project's assets, prefabs and
// scenes, opens the first scene, and reports what happens between commands.
using System;
using UniRx;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;

namespace Play
{
    public static class Start
    {
        /// <summary>The VIP subscriptions of the store catalog, as VIPManager's inspector lists them.</summary>
        public static readonly string[] vipProducts = { "vip_week", "vip_month", "vip_year" };
        static bool brokerWatched;

        /// <summary>Registers everything, loads the scene (Menu unless told) and plays a few frames.</summary>
        public static void Boot(string scene = "Menu")
        {
            EngineHost.Reset();
            StandInStore.Reset();
            NativeSdk.NativeLog.lines.Clear();
            Assets.Clear();
            Commands.Reset();
            Mouse.Reset();
            foreach (var id in vipProducts)
            {
                StandInStore.AddProduct(id, ProductType.Subscription, 4.99m);
            }

            EngineHost.Batch(() =>
            {
                Configs();
                Prefabs.Register();
            });
            EngineHost.RegisterScene("Menu", MenuScene.Build);
            EngineHost.RegisterScene("Game", GameScene.Build);
            EngineHost.RegisterScene("LevelEditor", EditorScene.Build);

            EngineHost.Ticking -= Mouse.Tick;
            EngineHost.Ticking += Mouse.Tick;
            SceneManager.sceneLoaded -= Loaded;
            SceneManager.sceneLoaded += Loaded;
            Debug.logMessageReceived -= Logged;
            Debug.logMessageReceived += Logged;
            if (!brokerWatched)
            {
                brokerWatched = true;
                MessageBroker.Default.Receive<GameState>().Subscribe(s => Commands.Note("loading " + s));
            }
            var status = Assets.Get<GameStatus>();
            status.gameState.Skip(1).Subscribe(s => Commands.Note("state " + s));
            status.turnState.Skip(1).Subscribe(s => Commands.Note("turn " + s));

            SceneManager.LoadScene(scene);
            Commands.Play(0.5f);
        }

        /// <summary>The config assets, filled from the shipped data as the editor's import would.</summary>
        static void Configs()
        {
            Assets.Get<DataManager>();
            DataUtility<LevelIDModel>.LoadSettingsFromJSON(Assets.Get<LevelIDModel>());
            DataUtility<GameCfg>.LoadSettingsFromJSON(Assets.Get<GameCfg>());
            DataUtility<LuckyRollerCfg>.LoadSettingsFromJSON(Assets.Get<LuckyRollerCfg>());
            DataUtility<ShopCfgManager>.LoadSettingsFromJSON(Assets.Get<ShopCfgManager>());
        }

        static void Loaded(Scene scene, LoadSceneMode mode) => Commands.Note("scene " + scene.name);

        static void Logged(string text, string stack, LogType type)
        {
            if (type == LogType.Error || type == LogType.Exception)
            {
                Commands.Note(type.ToString().ToLowerInvariant() + ": " + text.Split('\n')[0]);
            }
        }
    }
}
