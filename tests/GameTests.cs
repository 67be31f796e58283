// The Game scene: play, draw, win, lose, pause and restart, driven through the start's
// commands as a player would; the physics host's part is the `collide` command or moving the ball.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DragonBones;
using Play;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Game.Tests.TestGame;

namespace Game.Tests
{
    public class GameTests
    {
        /// <summary>
        /// Shortcuts to the game status value and to the saved data store.
        /// </summary>
        static GameStatus Status => Assets.Get<GameStatus>();
        static DataStore Store => DataManager.Instance.dataStore;

        /// <summary>Main page, chapters, the chapter, then the level's tile.</summary>
        static string OpenLevel(int chapter, int item, string wait = "wait 1") => Run("click chaptersButton",
            "click Chapter" + chapter + "/chapter_Button", "click LevelItem" + item + "/page_btn", wait);

        /// <summary>
        /// Reads the Text component at a scene path.
        /// </summary>
        static string Text(string path) => Commands.Find(path).GetComponent<Text>().text;

        /// <summary>
        /// Six seconds lets the whole win sequence and the victory view finish.
        /// </summary>
        static string Win(string target) => Run("collide hedgehog " + target, "wait 6");

        /// <summary>
        /// The fifth line of the show output is the one that lists open views, as "views: ...".
        /// </summary>
        static string Views() => Run("show").Split('\n')[4];

        [Fact]
        public void Play_TappingALevelShowsHudWithLevelFullInkAndLitStars()
        {
            NewPlayer();
            OpenLevel(1, 1);
            string shown = Run("show");
            Assert.Equal(GameState.InLevel, Status.gameState.Value);
            Assert.Contains("views: LoadingView DrawingGame", shown);
            Assert.Contains("DrawingGame/level_txt: \"LEVEL 1\"", shown);
            // The trailing newline makes the match fail if anything else follows "image" on that
            // line.
            Assert.Contains("DrawingGame/inkRange: image\n", shown);
            Assert.Contains("DrawingGame/inkCurrent: \"100%\"", shown);
            for (int i = 1; i <= 3; i++)
            {
                Assert.Contains("DrawingGame/star" + i + ": image\n", shown);
            }
            // The level's ball and target have their game components attached.
            Assert.NotNull(Commands.Find("GameManager/hedgehog").GetComponent<Saga.Hedgehog>());
            Assert.NotNull(Commands.Find("GameManager/WorkerBoy").GetComponent<Saga.Worker>());
        }

        [Fact]
        public void Draw_DragMakesFallingLineAndUsesInk_TapDrawsNothing()
        {
            NewPlayer();
            OpenLevel(1, 1);
            // A tap, and a touch held in place: no stroke of two points or fewer is kept.
            Run("click 500,700", "drag 500,700 500,700");
            Assert.Null(Commands.Find("LineRoot/Drawing0"));
            Assert.Equal("100%", Text("DrawingGame/inkCurrent"));

            // 900 + 300 pixels at 192 pixels a unit: about 60 ink of 100, past the first star's 50.
            RigidbodyType2D held = RigidbodyType2D.Static;
            // Runs on every engine tick during the drag. While the button is held and Drawing0
            // exists, it records the line's body type. The Static start value would fail the
            // assert if the watch never saw the line.
            System.Action<float, float> watch = (_, _) =>
            {
                var drawing = Commands.Find("LineRoot/Drawing0");
                if (drawing != null && Input.GetMouseButton(0))
                {
                    held = drawing.GetComponent<Rigidbody2D>().bodyType;
                }
            };
            // The handler is removed right after the drag so it does not run in later steps.
            EngineHost.Ticking += watch;
            string drawn = Run("drag 100,1000 1000,1000 1000,700");
            EngineHost.Ticking -= watch;
            // The line stays kinematic while it is being drawn, then turns dynamic after release
            // and falls.
            Assert.Equal(RigidbodyType2D.Kinematic, held);
            var line = Commands.Find("LineRoot/Drawing0");
            Assert.True(line.GetComponent<LineRenderer>().positionCount > 2);
            Assert.NotNull(line.GetComponent<PolygonCollider2D>());
            Assert.Equal(RigidbodyType2D.Dynamic, line.GetComponent<Rigidbody2D>().bodyType);
            // Ink drops from 100% to a value starting with 4, about 40% after 60 used. The first
            // star is hidden and the second is still shown.
            Assert.Contains("~ DrawingGame/inkCurrent: \"100%\" => \"4", drawn);
            Assert.Contains("- DrawingGame/star1: image", drawn);
            Assert.True(Commands.Find("DrawingGame/star2").GetComponent<Image>().enabled);
        }

        [Fact]
        public void Draw_StopsWhereTheInkEnds()
        {
            NewPlayer();
            OpenLevel(1, 1);
            // 2700 pixels would be about 135 ink of the level's 100.
            Run("drag 100,1500 1000,1500 1000,600 100,600");
            // The stroke is cut where the ink runs out. Ink used times inkScoreRatio lands between
            // 100 and 102, so the last segment may go at most 2 over.
            Assert.Equal("0%", Text("DrawingGame/inkCurrent"));
            Assert.InRange(Assets.Get<FloatValue>("lineInkCountValue").prop.Value * GameConst.inkScoreRatio, 100, 102);
            // With no ink left a drag leaves no line.
            Run("drag 500,300 900,300");
            // A second drag with no ink creates no Drawing1.
            Assert.Null(Commands.Find("LineRoot/Drawing1"));
        }

        [Fact]
        public void Win_WorkerShowsVictoryKeepsScoreUnlocksAndNextLoadsIt()
        {
            NewPlayer();
            // The screenshot is deleted first, so its presence afterward shows this win wrote it.
            File.Delete(Application.persistentDataPath + "/onMobileSavedScreen101.png");
            OpenLevel(1, 1);
            // 480 pixels, at about 20 pixels per ink by the other strokes here, is about 24 ink;
            // the assert allows 15 to 30.
            Run("drag 100,1000 580,1000");
            string won = Win("WorkerBoy");
            Assert.Contains("> state EndWinShow", won);
            Assert.Contains("+ WorkerBoy-Victory: armature WorkerBoy-Victory", won);
            Assert.True(File.Exists(Application.persistentDataPath + "/onMobileSavedScreen101.png"));
            Assert.Contains("VictoryView", Views());
            for (int i = 1; i <= 3; i++)
            {
                Assert.True(Commands.Find("VictoryView/star" + i).activeSelf);
            }
            int ink = DataManager.Instance.starStore.GetInkUsed(101);
            Assert.InRange(ink, 15, 30);
            // This is the first win on level 101, so the ink left and the record both show 100
            // minus the ink used, and NEW RECORD appears.
            Assert.Equal((100 - ink) + "%", Text("VictoryView/inkLeftPercentText"));
            Assert.Equal((100 - ink) + "%", Text("VictoryView/recordPercentText"));
            Assert.Contains("VictoryView/newRecord: \"NEW RECORD\"", Run("show"));
            // Winning level 101 unlocks 102.
            Assert.Equal(102, Store.level);

            // Next loads level 102 directly.
            Run("click next_btn", "wait 1.5");
            Assert.Equal("LEVEL 2", Text("DrawingGame/level_txt"));
            Assert.Equal(102, DataManager.Instance.levelDataValue.prop.Value.levelID);
        }

        [Fact]
        public void Win_ItemsOfOneNameEachSwapTheirStandbyForAVictoryWhereTheyStand()
        {
            // Level 1 with two flowers, at -1,1 and 1,1; a flower has a victory armature here.
            const string flower = "{\"itemName\": \"Flower\", \"localScale\": {\"x\": 1, \"y\": 1, \"z\": 1}, \"position\": {\"x\": ";
            // The first callback edits a copy of the streaming assets, and the second runs the
            // game against that copy.
            WithStreamingCopy(dir =>
            {
                string file = Path.Combine(dir, "LevelDataList.json"), json = File.ReadAllText(file);
                // The index just past the items array's opening bracket; both flowers go in front
                // of the existing items, each followed by ", ".
                int items = json.IndexOf("\"items\": [") + "\"items\": [".Length;
                File.WriteAllText(file, json.Insert(items, flower + "-1, \"y\": 1}}, " + flower + "1, \"y\": 1}}, "));
            }, _ =>
            {
                NewPlayer();
                // Gives the flower a victory armature with a one-second "bloom" animation. It is
                // removed again after the collision so later tests do not see it.
                UnityFactory.factory.RegisterArmature("Flower-Victory", new Dictionary<string, float> { { "bloom", 1f } });
                OpenLevel(1, 1);
                string won = Run("collide hedgehog WorkerBoy");
                UnityFactory.factory.RemoveDragonBonesData("Flower-Victory");
                // Both flowers, named Flower and Flower#2, lose their standby object in the same
                // win.
                Assert.Contains("- GameManager/Flower/Flower-Standby", won);
                Assert.Contains("- GameManager/Flower#2/Flower-Standby", won);
                var victories = Object.FindObjectsOfType<UnityArmatureComponent>().Where(a => a.name == "Flower-Victory");
                // Each victory armature stands at its flower's local position. The positions are
                // sorted, so the order in which objects are found does not matter.
                Assert.Equal(new[] { "-1,1", "1,1" }, victories.Select(a => a.transform.localPosition.x + "," + a.transform.localPosition.y).OrderBy(p => p));
            });
        }

        [Fact]
        public void Win_DanceAlienOnLastLevelOfChapterOpensNextChapter()
        {
            SavedPlayer(("Level", 103), ("Chapter", 1));
            // The empty wait string checks the state right after the tap, before the alien's
            // entrance has ended.
            OpenLevel(1, 3, "");
            Assert.Equal(TurnState.start, Status.turnState.Value);
            // The entrance is over within two seconds and the turn goes idle.
            Run("wait 2");
            Assert.Equal(TurnState.idle, Status.turnState.Value);
            string won = Win("DanceAlien");
            Assert.Contains("+ GameManager/DanceAlien/anim_die_001", won);
            Assert.Contains("+ GameManager/DanceAlien/anim_end_001", won);
            Assert.Equal(GameState.EndWin, Status.gameState.Value);
            Assert.True(Commands.Find("VictoryView/star3").activeSelf);
            // Nothing was drawn, so 0 ink is recorded for level 103 and all three stars are shown.
            Assert.Equal(0, DataManager.Instance.starStore.GetInkUsed(103));
            // Winning the last level of chapter 1 unlocks level 201 and chapter 2.
            Assert.Equal(201, Store.level);
            Assert.Equal(2, Store.chapter);

            Run("click VictoryView/back_btn", "wait 1");
            // Back opens the chapter list, where Chapter 2 has a live button.
            Assert.Contains("ChooseChapterView/content/Chapter2/chapter_Button: button\n", Run("show"));
        }

        [Theory]
        [InlineData(10, "90%", false)]
        [InlineData(90, "42%", true)]
        public void Win_ReplayKeepsTheBetterRecordAndUnlock(int savedInk, string record, bool newRecord)
        {
            SavedPlayer(("Level", 103), ("Chapter", 1), ("InkUsed101", savedInk));
            OpenLevel(1, 1);
            // 1152 pixels: 60 ink, two stars.
            Run("drag 100,1000 1000,1000 1000,748");
            Win("WorkerBoy");
            Assert.Equal("42%", Text("VictoryView/inkLeftPercentText"));
            // With 10 saved, the old record of 90% stays and NEW RECORD is absent. With 90 saved,
            // 58 is better, so 42% becomes the record.
            Assert.Equal(record, Text("VictoryView/recordPercentText"));
            Assert.Equal(newRecord, Run("show").Contains("VictoryView/newRecord"));
            // Only the smaller ink count is stored.
            Assert.Equal(System.Math.Min(savedInk, 58), DataManager.Instance.starStore.GetInkUsed(101));
            // Replaying 101 does not lower the unlocked level, which stays at 103.
            Assert.Equal(103, Store.level);
            Assert.NotNull(Commands.Find("VictoryView/star2"));
            Assert.Null(Commands.Find("VictoryView/star3"));
        }

        [Fact]
        public void Lose_BallOffScreenOrRedSaucerRestartsAfterThreeSeconds()
        {
            SavedPlayer(("Level", 103), ("Chapter", 1));
            OpenLevel(1, 3);
            var ball = Commands.Find("GameManager/hedgehog");
            // The physics host's part: the ball has fallen below the screen.
            Run("move hedgehog 0,-6");
            AssertLostThenRestarted(ball);

            ball = Commands.Find("GameManager/hedgehog");
            Run("collide hedgehog RedSaucer");
            AssertLostThenRestarted(ball);
            // A loss unlocks nothing.
            Assert.Equal(103, Store.level);
        }

        static void AssertLostThenRestarted(GameObject ball)
        {
            // Right after the loss, play pauses and the ball is hidden.
            Assert.Equal(GameState.EndLosePause, Status.gameState.Value);
            Assert.False(ball.activeSelf);
            // The scene does not reload by 2.8 s but does by 4.8 s.
            Assert.DoesNotContain("> scene Game", Run("wait 2.8"));
            Assert.Contains("> scene Game", Run("wait 2"));
            // Unity's overloaded == makes the old scene's destroyed ball compare equal to null.
            Assert.True(ball == null);
            Assert.Equal(GameState.InLevel, Status.gameState.Value);
            // The reload counts as a restart and brings a new, active ball.
            Assert.True(Status.isRestart.Value);
            Assert.True(Commands.Find("GameManager/hedgehog").activeSelf);
        }

        [Fact]
        public void Pause_StopsLevelAndEachButtonDoesItsJob()
        {
            NewPlayer();
            OpenLevel(1, 1);
            Run("click pause_btn");
            Assert.Equal(GameState.InLevelPause, Status.gameState.Value);
            // While paused, a drag draws nothing.
            Run("drag 100,1000 1000,1000");
            Assert.Null(Commands.Find("LineRoot/Drawing0"));

            // Each tap reports the new audio state. Music is muted first, then the sound button
            // mutes click and enter too.
            Assert.Contains("=> music muted, click on, enter on", Run("click music_btn"));
            Assert.Contains("music muted, click muted, enter muted", Run("click sound_btn"));
            Assert.Contains("PauseView/sound_btn/muted: image", Run("show"));
            // Both are tapped again to unmute before the resume checks.
            Run("click sound_btn", "click music_btn");

            // Both buttons resume play. Pausing again after each one leaves the game paused for
            // the restart step.
            foreach (string resume in new[] { "close_btn", "pause_play" })
            {
                Run("click " + resume);
                Assert.Equal(GameState.InLevel, Status.gameState.Value);
                Assert.DoesNotContain("PauseView", Views());
                Run("click pause_btn");
            }

            // Restart from the pause view reloads the Game scene as a restart and goes back into
            // the level.
            Assert.Contains("> scene Game", Run("click PauseView/restart_btn", "wait 1.5"));
            Assert.True(Status.isRestart.Value);
            Assert.Equal(GameState.InLevel, Status.gameState.Value);

            Run("click pause_btn", "click menu_btn", "wait 1");
            // Menu returns to the level list over the main page.
            Assert.Contains("views: LoadingView MainPageView ChooseLevelView", Run("show"));
            // From a level, pause and home load the Menu scene with the main page.
            Run("click LevelItem1/page_btn", "wait 1", "click pause_btn", "click home_btn", "wait 1");
            string home = Run("show");
            Assert.Contains("scene: Menu", home);
            Assert.Contains("views: LoadingView MainPageView FlyCoinView", home);
        }

        [Fact]
        public void Pause_MenuAfterEnteringFromTheMainPageListsTheLevelsChapter()
        {
            SavedPlayer(("Level", 202), ("LastPlayLevel", 202), ("Chapter", 2));
            // The level is entered from the main page rather than through the chapter list, and
            // the menu still opens chapter 2's levels.
            Run("click enterButton", "wait 1", "click pause_btn", "click menu_btn", "wait 1");
            string shown = Run("show");
            Assert.Contains("ChooseLevelView/choose_title_text: \"CHAPTER 2\"", shown);
            Assert.Contains("ChooseLevelView/content/LevelItem2/page_btn: button\n", shown);
        }

        [Fact]
        public void Restart_FromHudReloadsLevelAndDanceAlienSkipsEntrance()
        {
            SavedPlayer(("Level", 103), ("Chapter", 1));
            OpenLevel(1, 3, "");
            // This drag happens during the alien's start turn.
            Run("drag 100,1000 500,1000");
            Assert.Equal(TurnState.start, Status.turnState.Value);
            string again = Run("click DrawingGame/restart_btn", "wait 1.5");
            Assert.Contains("> scene Game", again);
            // The reload skips the entrance: no start turn, and the alien is already idle at x =
            // 1.5.
            Assert.DoesNotContain("> turn start", again);
            Assert.True(Status.isRestart.Value);
            // Restarting clears the drawn line and refills the ink.
            Assert.Null(Commands.Find("LineRoot/Drawing0"));
            Assert.NotNull(Commands.Find("DanceAlien/anim_idle_000"));
            Assert.Equal(1.5f, Commands.Find("GameManager/DanceAlien").transform.position.x, 3);
            Assert.Equal("100%", Text("DrawingGame/inkCurrent"));
        }
    }
}
