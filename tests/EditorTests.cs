using System;
using System.IO;
using com.solrilia.minigame.editor;
using Play;
using Saga;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Game.Tests.TestGame;

namespace Game.Tests
{
    public class EditorTests
    {
        // Screen points of world points: the camera shows 10 units over 1920 pixels, centred on 0,0.
        const string Centre = "540,960", OneOne = "732,1152";

        static GameObject Get(string path) => Commands.Find(path);

        [Fact]
        public void SpawnsMovesTogglesPhysicsAndDeletes()
        {
            NewPlayer("LevelEditor");
            string shown = Run("show");
            Assert.Contains("ItemMangerButtons/SpawnButton(Clone)#2: button, image Box", shown);
            Assert.Contains("ItemMangerButtons/SpawnButton(Clone)#2/label: \"Box\"", shown);

            // A tap on a spawn button clones the item and selects it: P then acts on it (a tint).
            Run("click Box", "drag " + Centre + " " + OneOne, "click Plank", "key P", "click WorkerBoy", "click hedgehog");
            Assert.Equal(new Color(1f, 0.717f, 0.317f), Get("ItemManger/Plank").GetComponent<SpriteRenderer>().color);
            Assert.True(Get("ItemManger/Box").transform.position == new Vector3(1, 1, 0));

            // A tap selects the moved box; P swaps its still child for the physical one.
            Run("click " + OneOne, "key P");
            Assert.True(Get("ItemManger/Box").GetComponent<ItemOperation>().mIsPhysical);
            Assert.Contains("ItemManger/Box/physical: sprite BoxPhysical, at 1,1", Run("show"));
            Assert.Null(Get("ItemManger/Box/still"));

            // A right click deletes the item under the pointer (the ball, spawned last).
            Run("rclick " + Centre);
            Assert.Null(Get("PlayerManager/hedgehog"));
            Assert.NotNull(Get("TargetManager/WorkerBoy"));
            Assert.NotNull(Get("ItemManger/Plank"));
        }

        [Fact]
        public void ListenerOnAManagerHearsTapsDragsAndOtherManagersSpawns()
        {
            NewPlayer("LevelEditor");
            BaseInteractiveItemOperation heard = null;
            ItemManger.onSelect += item => heard = item;
            Run("click WorkerBoy", "drag " + Centre + " " + OneOne);
            var worker = Get("TargetManager/WorkerBoy").GetComponent<TargetOperation>();
            Assert.Same(worker, heard);

            Run("click Box", "click " + OneOne);
            Assert.Same(worker, heard);
        }

        [Fact]
        public void EmptyTemplateSlotsAreSkippedAndTheButtonsBuilt()
        {
            // The ball's list as the scene may hold it: two empty slots after the ball.
            NewPlayer("LevelEditor");
            EngineHost.RegisterScene("LevelEditor", () =>
            {
                EditorScene.Build();
                GameObject.FindObjectOfType<PlayerManager>().items.AddRange(new GameObject[] { null, null });
            });
            SceneManager.LoadScene("LevelEditor");
            Run("wait 0.5", "click hedgehog");
            Assert.NotNull(Get("PlayerManager/hedgehog"));
        }

        [Fact]
        public void SecondPlayerIsRefusedWithTheHint()
        {
            NewPlayer("LevelEditor");
            string said = Run("click hedgehog", "click hedgehog");
            Assert.Contains("LevelEditorView/hintText: \"\" => \"不能创建多个Player\"", said);
            Assert.Equal(1, PlayerManager.instance.transform.childCount);

            // Once the ball is deleted, a new one may be placed.
            Run("rclick " + Centre, "click hedgehog");
            Assert.NotNull(Get("PlayerManager/hedgehog"));
        }

        [Fact]
        public void MassIsSetAndSavedToTheCsvItLoads()
        {
            // A later row wins; empty and one-column rows are skipped.
            WithStreamingCopy(dir => File.WriteAllText(Path.Combine(dir, "editormass.csv"), "Box,2,\r\nBox,4,\r\n\r\nbad\r\nLiquidWater,0.5,\r\nPlank,1,"), dir =>
            {
                NewPlayer("LevelEditor");
                Assert.Contains("input \"LiquidWate 质量=0.5\"", Run("click LiquidWater"));
                Assert.Contains("\"修改质量成功\"", Run("type MassConfig 1", "click MassConfig"));
                Assert.Equal(1f, Get("ItemManger/LiquidWater").GetComponent<Rigidbody2D>().mass);

                Assert.Contains("\"保存质量配置成功\"", Run("click SaveBtn"));
                // Written over the file it was read from, nothing left of the longer old text.
                Assert.Equal("Box,4,\r\nLiquidWater,1,\r\nPlank,1,", File.ReadAllText(Path.Combine(dir, "editormass.csv")));
                Assert.False(File.Exists(Path.Combine(dir, "massConfig.csv")));
            });
        }

        [Fact]
        public void TestPlaysTheEditedLayoutAndLaysItOutAgainOnBack()
        {
            // Level 103 (its alien at 1.5,-3, a RedSaucer, teleports) is the one edited; its alien ends
            // its win in the editor too, so the victory view opens.
            PlayerPrefs.DeleteAll();
            PlayerPrefs.SetInt("LastPlayLevel", 103);
            PlayerPrefs.Save();
            Restart("LevelEditor");
            Run("click Box", "drag " + Centre + " " + OneOne, "click DanceAlien", "drag " + Centre + " 540,576", "click hedgehog");
            string[] inGame = { "GameManager/Box: dynamic body, at 1,1", "GameManager/DanceAlien: at 0,-2", "GameManager/hedgehog: sprite Ball1, dynamic body, at 0,0" };
            string[] inEditor = { "ItemManger/Box: static body, at 1,1", "TargetManager/DanceAlien: at 0,-2", "PlayerManager/hedgehog: sprite Ball1, static body, at 0,0" };

            // The alien walks in to its place as level 103's does (1.5 s).
            string game = Run("click playButton", "wait 2", "show");
            Assert.Contains("views: DrawingGame DrawingGameEditor", game);
            Assert.All(inGame, s => Assert.Contains(s, game));
            Assert.DoesNotContain("GameManager/RedSaucer", game);
            Assert.DoesNotContain("GameManager/TransferPoint", game);
            Assert.Contains("~ scene: Game => LevelEditor", Run("click DrawingGameEditor/pause_btn"));
            string editor = Run("show");
            Assert.All(inEditor, s => Assert.Contains(s, editor));

            // A second play plays the edit again; the victory view's back lays it out again too.
            game = Run("click playButton", "wait 2", "show");
            Assert.All(inGame, s => Assert.Contains(s, game));
            Run("collide hedgehog DanceAlien", "wait 6");
            Assert.Contains("VictoryView", Run("show"));
            Assert.Contains("~ scene: Game => LevelEditor", Run("click back_btn"));
            editor = Run("show");
            Assert.All(inEditor, s => Assert.Contains(s, editor));
        }

        [Fact]
        public void NewTargetReplacesTheOldAtItsPlaceAndSavedTargetIsPlaced()
        {
            NewPlayer("LevelEditor");
            Run("click WorkerBoy", "drag " + Centre + " 732,960", "click DanceAlien");
            Assert.Null(Get("TargetManager/WorkerBoy"));
            Assert.True(Get("TargetManager/DanceAlien").transform.position == new Vector3(1, 0, 0));

            var saved = new EnemyData { name = "WorkerBoy", position = new Vector3(-1, 2, 0), scale = new Vector3(2, 2, 1) };
            GameObject placed = TargetManager.instance.CloneItem(saved);
            Run("wait 0.1");
            Assert.Equal(1, TargetManager.instance.transform.childCount);
            Assert.Equal((new Vector3(-1, 2, 0), new Vector3(2, 2, 1)), (placed.transform.position, placed.transform.localScale));
            Assert.Same(placed.GetComponent<TargetOperation>(), TargetManager.target);
        }

        [Fact]
        public void EditorSwitchesKeepItemsStill()
        {
            NewPlayer("LevelEditor");
            Run("click RotateStick", "click Pendulum", "click TransferPointIn_Red", "click TransferPointOut_Red", "wait 1");
            Assert.Equal(0f, Get("ItemManger/RotateStick").transform.eulerAngles.z);
            Assert.Equal(45f, Get("ItemManger/Pendulum").transform.eulerAngles.z, 3);
            Assert.False(Get("ItemManger/TransferPointIn_Red").transform.Find("effect").gameObject.activeSelf);
            // The exit's box, off in play, is on so a tap can select it.
            Assert.True(Get("ItemManger/TransferPointOut_Red").GetComponent<BoxCollider2D>().enabled);
        }
    }
}
