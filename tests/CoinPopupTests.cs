/*
 * Each test saves a player state, drives the game with the text commands of Run (click, wait,
 * collide, show, events) and checks the text that comes back: lines starting "+ " or "- " for
 * objects that appear or go, "=>" for a value that changes, and single "key: value" lines picked
 * out with Line. Player and Win are shared setup: Player builds the saved prefs, and Win takes
 * that player through one won level so the victory screen's buttons can be clicked.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;
using static Game.Tests.TestGame;

namespace Game.Tests
{
    /// <summary>The shop, the daily gift, the lucky roller with its reward popup, rate us.</summary>
    public class CoinPopupTests
    {
        /// <summary>A player with this saved state (a later day than the first login when asked).</summary>
        static void Player(int level, bool laterDay = false, long giftClaimedSecondsAgo = 0, params (string, object)[] more)
        {
            // The extra pairs come first and the three level keys after them, with the chapter as
            // level / 100 in integer division: level 103 gives chapter 1 and 201 gives chapter 2.
            var prefs = new List<(string, object)>(more) { ("Level", level), ("LastPlayLevel", level), ("Chapter", level / 100) };
            if (laterDay)
            {
                prefs.Add(("FirstLoginDay", 20000));
            }
            // The default of 0 leaves DailyGoldGetTime unsaved, so the gift has never been
            // claimed.
            if (giftClaimedSecondsAgo > 0)
            {
                // Whole seconds since the Unix epoch, read from the local clock (DateTime.Now, not
                // UTC). The claim time is that many seconds minus the given age, saved as text; 25
                // * 3600 puts it 90000 seconds back.
                long now = (long)(DateTime.Now - new DateTime(1970, 1, 1)).TotalSeconds;
                prefs.Add(("DailyGoldGetTime", (now - giftClaimedSecondsAgo).ToString()));
            }
            SavedPlayer(prefs.ToArray());
        }

        /// <summary>Enters the player's level and wins it: the ball hits the worker.</summary>
        static void Win()
        {
            Run("click enterButton", "wait 2", "collide hedgehog WorkerBoy", "wait 4");
        }

        /// <summary>
        /// With (?m), ^ and $ match at each line, and . stops at a line break, so this returns the
        /// rest of the first line that starts with "key: ". For example, key "gold" on "gold: 50
        /// (saved 50)" gives "50 (saved 50)". The key is escaped, so "~ views" and slashes match
        /// literally, and the result is "" when no line has the key.
        /// </summary>
        static string Line(string shown, string key) => Regex.Match(shown, "(?m)^" + Regex.Escape(key) + ": (.*)$").Groups[1].Value;

        [Fact]
        public void ShopOpensFromMainPageAndItsButtonsWork()
        {
            Player(103);
            string opened = Run("click subscribeBtn");
            Assert.Contains("+ ShopView/superPackCoinTxt: \"5000 COINS\"", opened);
            Run("click freeCoinButton");
            Assert.Contains("FreeCoin:Click", Run("events"));
            Assert.Contains("- ShopView/close_btn", Run("click close_btn"));
            // After closing, the views line no longer names the shop.
            Assert.DoesNotContain("ShopView", Line(Run("show"), "views"));
        }

        [Fact]
        public void ShopsOpenedInTheLevelResumeItWhenClosed()
        {
            // Short of gold with no video ready, the HUD's hint opens the shop.
            WithAdsReady(false, () =>
            {
                Player(201);
                Run("click enterButton", "wait 2");
                // The click's output reports the changed view list on a line keyed "~ views".
                Assert.Contains("ShopView", Line(Run("click hint_btn"), "~ views"));
                Run("click close_btn");
                Assert.StartsWith("InLevel ", Line(Run("show"), "state"));
                // The skin shop and the super pack leave the level; their close brings it back.
                foreach (string opener in new[] { "skinShopButton", "noADS_btn" })
                {
                    // Each opener moves the state to InLevelShop, and its closeButton must return
                    // to an InLevel state.
                    Assert.Contains("InLevelShop", Run("click " + opener));
                    Run("click closeButton");
                    Assert.StartsWith("InLevel ", Line(Run("show"), "state"));
                }
            });
        }

        [Fact]
        public void DailyGiftFliesTheGoldInAndCountsDown()
        {
            NewPlayer();
            Run("click dailyGiftButton");
            // Mid flight: coins on the way, the shown gold part way up, the saved gold already whole.
            string flying = Run("click GetCoinBtn");
            // Example: the shown gold is somewhere in 1 to 49 on its way up from 0, while the
            // saved gold is already 50.
            Assert.Matches("gold: 0 \\(saved 0\\) => ([1-9]|[1-4]\\d) \\(saved 50\\)", flying);
            Assert.Contains("DailyGiftView/Coin(Clone)", flying);
            Assert.Contains("- DailyGiftView/GetCoinBtn", flying);
            string landed = Run("wait 3");
            Assert.Contains("=> 50 (saved 50)", landed);
            // This allows the countdown to be full or up to about ten seconds in.
            Assert.Matches("countDown: \"(24:00:00|23:59:5\\d)\"", Run("show"));
            // The coins went back to the pool where they landed: on the coin button.
            var coins = UnityEngine.Object.FindObjectsOfType<CoinFly>(true);
            Assert.All(coins, c => Assert.False(c.gameObject.activeSelf));
            Assert.Contains(coins, c => c.transform.position == new Vector3(2, 4.5f, 0));
        }

        [Fact]
        public void DailyGiftIsRefusedBeforeTheInterval()
        {
            NewPlayer();
            // A double tap grants the gift once.
            Run("click dailyGiftButton", "click GetCoinBtn", "click GetCoinBtn", "wait 3", "click closeBtn");
            // The gift is still refused after a restart, so the claim must have reached the saved
            // state and not only memory.
            Restart();
            string reopened = Run("click dailyGiftButton");
            Assert.DoesNotContain("GetCoinBtn", reopened);
            Assert.Contains("no button GetCoinBtn", Run("click GetCoinBtn"));
            // Only the first tap paid: the gold is 50 and not 100.
            Assert.Equal("50 (saved 50)", Line(Run("show"), "gold"));
            // The VIP button sends a player without VIP to the shop.
            Assert.Contains("+ ShopView/", Run("click vipBtn"));
        }

        [Fact]
        public void DailyGiftIsOfferedAgainOnceTheIntervalIsOver()
        {
            // A VIP player who took the VIP bonus in the last period.
            Player(101, giftClaimedSecondsAgo: 25 * 3600, more: new (string, object)[] { ("VIP", 1), ("DailyVip", 1) });
            string opened = Run("click dailyGiftButton");
            Assert.Contains("+ DailyGiftView/GetCoinBtn", opened);
            Assert.DoesNotContain("countDown", opened);
            // This period's VIP bonus can be taken once the coins are.
            Run("click GetCoinBtn", "wait 3");
            Assert.Equal("button", Line(Run("show"), "DailyGiftView/vipBtn"));
            Run("click vipBtn", "wait 3");
            // This is the total after the coins and the VIP bonus, for a player who starts with no
            // saved gold.
            Assert.Equal(100, DataManager.Instance.dataStore.gold);
        }

        [Fact]
        public void FirstFreeSpinStopsOnPrizeFiveAndPaysItsCoins()
        {
            Player(102);
            Win();
            Run("click freeRoller_btn", "wait 4");
            // The close button is switched off while the wheel turns.
            Assert.Contains("button (off)", Line(Run("show"), "LuckyRollerView/closeButton"));
            string stopped = Run("wait 4");
            // Exactly one pointer shows. Gift objects count from 1, so prize five counted from
            // zero is gift6.
            Assert.Equal(new[] { "gift6" }, Regex.Matches(Run("show"), @"LuckyRollerView/(gift\d)/pointer: image\n").Select(m => m.Groups[1].Value));
            Assert.Contains("+ RewardPopupView/goldObj/rewardNumTxt: \"80\"", stopped);
            Assert.Contains("(saved 80)", stopped);
            Assert.Contains("=> 80 (saved 80)", Run("wait 3"));
            Assert.Contains("+ LuckyRollerView/videoButton", Run("click okBtn"));
        }

        [Fact]
        public void VictoryVideoSpinOpensTheRollerOnlyAfterTheReward()
        {
            SavedPlayer(("Level", 102), ("LastPlayLevel", 102), ("Chapter", 1), ("FreeSpin", 1));
            var weights = DataManager.Instance.remoteAdCfg;
            (weights.ad_rv_winlose_win_spin, weights.ad_rv_winlose_win_coin, weights.ad_rv_winlose_win_nothing) = (1, 0, 0);
            Win();
            // With no ad ready, the click opens nothing, as the next line checks.
            WithAdsReady(false, () => Run("click videoRoller_btn", "wait 2"));
            Assert.DoesNotContain("LuckyRollerView", Run("show"));
            // With an ad ready, the roller opens only once the reward event has been logged.
            Assert.Contains("+ LuckyRollerView", Run("click videoRoller_btn", "wait 1"));
            Assert.Contains("AdsManager.showRewardedVideo Reward", Run("events"));
        }

        [Fact]
        public void SkinPrizeIsGivenAndTheVideoRetryEndsWithOk()
        {
            Player(102);
            // Index 5 is the prize the first free spin stops on (see the gift6 test), so changing
            // it to background 2 changes what this spin pays.
            var prize = Play.Assets.Get<LuckyRollerCfg>().cfgs[5];
            prize.id = 2;
            prize.shopType = ShopType.BackGround;
            Win();
            Run("click freeRoller_btn");
            string shown = Run("wait 8");
            Assert.Contains("+ RewardPopupView/shopObj/shopImg: image BackGround2Icon", shown);
            Assert.DoesNotContain("goldObj", shown);
            // A skin prize adds no gold.
            Assert.Equal("0 (saved 0)", Line(Run("show"), "gold"));
            // With no ad to watch the retry does not spin; with one it spins once the reward comes.
            Run("click okBtn");
            WithAdsReady(false, () => Run("click videoButton", "wait 2"));
            Assert.Contains("LuckyRollerView/videoButton: button", Run("show"));
            Assert.DoesNotContain("RollSpin", Run("events"));
            // This waits long enough for the ad reward, the spin and the reward popup.
            Run("click videoButton", "wait 14");
            Assert.Contains("AdsManager.showRewardedVideo Reward", Run("events"));
            Assert.Contains("+ LuckyRollerView/OKButton", Run("click okBtn"));
            Assert.Contains("- LuckyRollerView/OKButton", Run("click OKButton"));
            // Opened again, the roller spins free and offers the video retry once more.
            Play.Assets.Get<UIViewValue>().SetView(ViewType.LuckyRollerView);
            Assert.Contains("EventManager.logEvent Spin_reward {\"type\":\"free\"}", Run("events"));
            Assert.DoesNotContain("OKButton", Run("show"));
            Run("wait 14");
            Assert.Contains("+ LuckyRollerView/videoButton", Run("click okBtn"));
            Run("click closeButton");
            // The won background is the next level's.
            Run("click next_btn", "wait 2");
            // The sprite name joins the prize's shop type and id set above.
            Assert.Contains("BackgroundCanvas/background: image BackGround2", Run("show"));
        }

        [Fact]
        public void FiveStarsOpenTheStorePage()
        {
            Player(101, laterDay: true);
            Win();
            Run("wait 5");
            Assert.Contains("RateUsView", Line(Run("show"), "views"));
            // The rate button ignores taps until a star is chosen.
            Assert.Contains("does not react", Run("click rateButton"));
            Run("click star5", "click rateButton", "wait 2");
            // Five stars open exactly one URL: the store page for this app's identifier.
            Assert.Equal(new[] { "market://details?id=" + Application.identifier }, Application.openedUrls);
            Assert.DoesNotContain("RateUsView", Line(Run("show"), "views"));
        }

        [Fact]
        public void ThreeStarsShowTheThanksAndRateUsIsNotOfferedAgain()
        {
            Player(101, laterDay: true);
            Win();
            Run("wait 5", "click star3");
            Assert.Contains("+ RateUsView/thanksText", Run("click rateButton"));
            // Three stars show thanks and open no URL.
            Assert.Empty(Application.openedUrls);
            Run("wait 2");
            // A second win, with a longer wait, still brings no RateUsView.
            Run("click next_btn", "wait 2", "collide hedgehog WorkerBoy", "wait 6");
            Assert.DoesNotContain("RateUsView", Line(Run("show"), "views"));
        }
    }
}
