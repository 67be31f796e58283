// Hints and skins: the hint button's states and taps, the guide-hint level, the finger
// prompts, and the skin parts following the selected shop item, driven through the start's commands.
using System;
using System.Linq;
using Play;
using UnityEngine;
using Xunit;
using static Game.Tests.TestGame;

namespace Game.Tests
{
    public class HintSkinTests
    {
        static string Show() => Run("show");

        /// <summary>The hint lines on screen: (count, last point of the last line).</summary>
        static (int count, Vector3 end) HintLines()
        {
            // Only active line renderers count, so hidden ones under HintTools are ignored.
            var lines = Commands.Find("HintTools").GetComponentsInChildren<LineRenderer>().Where(l => l.gameObject.activeSelf).ToList();
            var last = lines.Count > 0 ? lines[lines.Count - 1] : null;
            // A zero vector stands for no lines.
            return (lines.Count, last != null ? last.GetPosition(last.positionCount - 1) : Vector3.zero);
        }

        static void AssertFingerAt(Vector2 end)
        {
            var finger = Commands.Find("HintTools/finger");
            Assert.NotNull(finger);
            // The 2D distance ignores z; within 0.01 counts as the same point.
            Assert.True(Vector2.Distance(end, finger.transform.position) < 0.01f, "finger at " + finger.transform.position);
        }

        [Fact]
        public void FreeHint_SecondLevelTapReloadsWithHintLinesAndFinger()
        {
            NewPlayer();
            // A new player clears level 1, then Next opens level 2.
            Run("click enterButton", "wait 2", "collide hedgehog WorkerBoy", "wait 5", "click next_btn", "wait 2");
            string shown = Show();
            Assert.Contains("level_txt: \"LEVEL 2\"", shown);
            // Free by the remote config: neither the video icon (an ad is ready) nor the gold one.
            Assert.Contains("DrawingGame/hint_btn: button\n", shown);
            // No Icon text anywhere in the output means neither the video nor the gold icon is
            // shown.
            Assert.DoesNotContain("Icon", shown);

            // Tapping a free hint reloads the scene with the hint lines drawn.
            string tapped = Run("click hint_btn", "wait 2");
            Assert.Contains("> scene Game", tapped);
            // Gold stays at 0, and the button is shown off once used.
            Assert.Contains("gold: 0 (saved 0)", Show());
            Assert.Contains("DrawingGame/hint_btn: button (off)", Show());
            var (count, end) = HintLines();
            Assert.True(count >= 2, count + " hint lines");
            Assert.Equal(new Vector3(1.4f, -2.4f, 0), end);
            AssertFingerAt(end);
        }

        [Fact]
        public void GoldHint_PaysSavedAndShownGoldThenOpensShopWhenShort()
        {
            // Ads are not ready here, so the hint is offered for gold.
            WithAdsReady(false, () =>
            {
                SavedPlayer(("Level", 201), ("Chapter", 2), ("Gold", 150));
                Run("click enterButton", "wait 2");
                string shown = Show();
                // Saved level 201 is shown as LEVEL 4 here.
                Assert.Contains("level_txt: \"LEVEL 4\"", shown);
                Assert.Contains("hint_btn/goldIcon: image", shown);
                Assert.Equal(0, HintLines().count);

                string paid = Run("click hint_btn", "wait 2");
                Assert.Contains("> scene Game", paid);
                // The hint costs 100: gold goes from 150 to 50, both the shown value and the saved
                // one.
                Assert.Contains("gold: 150 (saved 150) => 50 (saved 50)", paid);
                Assert.Equal(50, PlayerPrefs.GetInt("Gold"));
                Assert.True(HintLines().count >= 1);

                // The level again with 50 gold: the tap opens the shop and takes nothing.
                Run("click restart_btn", "wait 2");
                Assert.Contains("hint_btn/goldIcon: image", Show());
                string shop = Run("click hint_btn");
                Assert.Contains("ShopView", shop);
                Assert.DoesNotContain("> scene", shop);
                Assert.Contains("gold: 50 (saved 50)", Show());
                Assert.Equal(0, HintLines().count);
            });
        }

        [Fact]
        public void GuideHint_FirstLevelShowsGuideTextAndHintLineOnceIdle()
        {
            NewPlayer();
            string entered = Run("click enterButton", "wait 2");
            // The guide line appears only after the turn has gone idle.
            Assert.True(entered.IndexOf("> turn idle") < entered.IndexOf("HintTools/HintLine"), entered);
            Assert.Contains("DrawingGame/hintText: \"Draw a line so the hedgehog rolls to the worker\"", entered);
            // The button itself stays locked below hintButtonUnlockLevel.
            Assert.DoesNotContain("hint_btn", entered);
            var (count, end) = HintLines();
            Assert.Equal(1, count);
            Assert.Equal(new Vector3(1f, -1.8f, 0), end);
            AssertFingerAt(end);
            // The guide line does not set hasHint.
            Assert.False(Assets.Get<GameStatus>().hasHint.Value);
        }

        [Fact]
        public void VipHints_LastWhileTimesRemainThenGold()
        {
            // Today's day count since 1970 from the local date, saved as LoginDay.
            int today = (int)(DateTime.Now.Date - new DateTime(1970, 1, 1)).TotalDays;
            WithAdsReady(false, () =>
            {
                SavedPlayer(("Level", 201), ("Chapter", 2), ("Gold", 150), ("VIP", 1), ("LoginDay", today), ("VIPHintTimes", 1));
                Run("click enterButton", "wait 2");
                // With a VIP hint left, no icon is shown.
                Assert.DoesNotContain("Icon", Show());

                Assert.Contains("> scene Game", Run("click hint_btn", "wait 2"));
                Assert.True(HintLines().count >= 1);
                // Using the hint takes the VIP count from 1 to 0, in the store and in prefs alike,
                // and gold is untouched.
                Assert.Equal(0, DataManager.Instance.loginStore.VIPHintTimes);
                Assert.Equal(0, PlayerPrefs.GetInt("VIPHintTimes"));
                Assert.Contains("gold: 150 (saved 150)", Show());

                // No VIP hint left: the same level now asks for gold.
                Run("click restart_btn", "wait 2");
                // With no VIP hints left, the gold icon comes back.
                Assert.Contains("hint_btn/goldIcon: image", Show());
            });
        }

        [Fact]
        public void Prompts_FingerAndHintJumpInAfterTheirDelaysThenHide()
        {
            SavedPlayer(("Level", 102), ("Chapter", 1));
            Run("click enterButton", "wait 1");
            // Timeline from entry: no finger by 4 s, finger by 5 s, finger gone and no hint by 7
            // s, hint background by 8 s, hidden by 11 s.
            Assert.DoesNotContain("DrawingGame/finger", Run("wait 3"));
            Assert.Contains("+ DrawingGame/finger: image", Run("wait 1"));
            string moved = Run("wait 2");
            Assert.Contains("- DrawingGame/finger: image", moved);
            Assert.DoesNotContain("hintJumpIn", moved);
            Assert.Contains("+ DrawingGame/hintJumpIn/hintBackground: image fill", Run("wait 1"));
            Assert.Contains("- DrawingGame/hintJumpIn/hintBackground", Run("wait 3"));

            // Strokes within the delay: no finger then; it comes when the player stops drawing that long.
            Restart();
            // Strokes reset the idle delay, so the finger is absent 3.5 s after the last stroke
            // and appears by 5.5 s.
            Run("click enterButton", "wait 1", "drag 300,1000 500,1000", "drag 300,800 500,800");
            Assert.DoesNotContain("DrawingGame/finger", Run("wait 3.5"));
            Assert.Contains("+ DrawingGame/finger: image", Run("wait 2"));

            // The free spin after level 2's win: its finger after one second, gone after its moves.
            Run("collide hedgehog WorkerBoy");
            // Polls in 0.2 s steps, up to 8 s, until the free spin button shows.
            for (int i = 0; i < 40 && !Show().Contains("VictoryView/freeRoller_btn: button"); i++)
            {
                Run("wait 0.2");
            }
            // The spin finger is absent at 0.6 s, appears by 1.2 s and is gone by 3.4 s.
            Assert.DoesNotContain("freeRoller_btn/finger", Run("wait 0.6"));
            Assert.Contains("+ VictoryView/freeRoller_btn/finger: image", Run("wait 0.6"));
            Assert.Contains("- VictoryView/freeRoller_btn/finger: image", Run("wait 2.2"));
        }

        [Fact]
        public void Skins_BackgroundAndInkFollowSelectionAtOnceAndAtStart()
        {
            NewPlayer();
            Run("click enterButton", "wait 2");
            Assert.Contains("BackgroundCanvas/background: image BackGround1", Show());

            // What a shop's selection does: the store's current id changes.
            DataManager.Instance.GetStore(ShopType.BackGround).currentItemId.Value = 2;
            DataManager.Instance.GetStore(ShopType.Ink).currentItemId.Value = 2;
            Assert.Contains("BackgroundCanvas/background: image BackGround2", Show());
            Run("drag 300,1000 700,1000");
            Assert.Equal("Ink2", Commands.Find("LineRoot/Drawing0").GetComponent<LineRenderer>().sharedMaterial.name);

            // Saved: the next start opens with them.
            Restart();
            Run("click enterButton", "wait 2", "drag 300,1000 700,1000");
            Assert.Contains("BackgroundCanvas/background: image BackGround2", Show());
            Assert.Equal("Ink2", Commands.Find("LineRoot/Drawing0").GetComponent<LineRenderer>().sharedMaterial.name);

            // A saved selection the config does not hold changes nothing; the next selection applies.
            SavedPlayer(("ShopItemBackGround", 99), ("ShopItemInk", 99));
            Run("click enterButton", "wait 2");
            DataManager.Instance.GetStore(ShopType.BackGround).currentItemId.Value = 2;
            DataManager.Instance.GetStore(ShopType.Ink).currentItemId.Value = 2;
            Run("drag 300,1000 700,1000");
            Assert.Contains("BackgroundCanvas/background: image BackGround2", Show());
            Assert.Equal("Ink2", Commands.Find("LineRoot/Drawing0").GetComponent<LineRenderer>().sharedMaterial.name);
        }
    }
}
