// Ads, analytics, remote config, VIP and purchase cancel, driven through the start's scenes and commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;
using Play;
using UniRx;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;
using static Game.Tests.TestGame;

namespace Game.Tests
{
    /// <summary>
    /// Exercises the ad, analytics, remote config, VIP and purchase paths by driving the game with
    /// Run and reading the calls returned by the "events" command, which lists only events logged
    /// since its previous call; tests call it once beforehand to clear older events. WithAdsReady
    /// sets whether ads are available for one block, StandInStore.GiveReceipt supplies a store
    /// receipt that VIPManager.SyncVip then reads, and UniRx subscriptions record ad states and
    /// game states in the order they occur.
    /// </summary>
    public class ServiceTests
    {
        /// <summary>
        /// Colliding the hedgehog with WorkerBoy wins the current level; PlayToLevel3 uses it for
        /// both level 1 and level 2.
        /// </summary>
        const string WinLevel1 = "collide hedgehog WorkerBoy";

        /// <summary>A new player wins levels 1 and 2 with "next" and stands in level 3.</summary>
        static void PlayToLevel3()
        {
            NewPlayer();
            // The waits leave time for the win screen and for each new level to load before the
            // next command.
            Run("click enterButton", "wait 1", WinLevel1, "wait 5", "click next_btn", "wait 2",
                WinLevel1, "wait 5", "click next_btn", "wait 3");
        }

        [Fact]
        public void LossShowsFailInterstitialAndRestartsWhenItCloses()
        {
            PlayToLevel3();
            // The win interstitial (AdsType.Inter_Win names the unit Inter_win, not Inter_fail by number).
            Assert.Contains("AdsManager.showInterstitial Inter_win", Run("events"));
            // Thirty seconds pass after the win interstitial, so the loss that follows can show
            // one again.
            Run("wait 30");
            var order = new List<string>();
            // Ad states and GameState messages go into the same list, so the final assert checks
            // that the ad opens and closes before the level reloads.
            using var ad = AdsManager.Instance.AdsStateResutOb(AdsType.Inter_fail).Subscribe(t => order.Add(t.Item1.ToString()));
            using var load = MessageBroker.Default.Receive<GameState>().Subscribe(s => order.Add(s.ToString()));

            Run("collide hedgehog RedSaucer");
            string lost = Run("events");
            Assert.Contains("EventManager.addProgressionEventWithProgressionStatus 3 Normal 10001 10003", lost);
            Assert.Contains("EventManager.logEvent level_failed {\"af_level\":\"Normal10003\"", lost);
            // The reload comes 3.5 seconds after the loss.
            Assert.Contains("> scene Game", Run("wait 3.5"));
            Assert.Contains("AdsManager.showInterstitial Inter_fail", Run("events"));
            Assert.Equal(new[] { "Opened", "Closed", "PreLoading", "PostLoading" }, order);
        }

        [Fact]
        public void WithAdsNotReadyRestartStillComesAfterThreeTenths()
        {
            WithAdsReady(false, () =>
            {
                NewPlayer();
                Run("click enterButton", "wait 1");
                // No interstitial ready: DrawingGame restarts on Observable.Timer(0.3 s).
                QuickTaps(0.25f, () => Assert.DoesNotContain("PreLoading", Run("click restart_btn")));
                // The extra 0.1 second moves time past the 0.3 second timer, so loading starts
                // with no interstitial shown.
                string later = Run("wait 0.1");
                Assert.Contains("> loading PreLoading", later);
                Assert.DoesNotContain("showInterstitial", Run("events"));
                Assert.Contains("> scene Game", later + Run("wait 1"));
                // The reloaded level is flagged as a restart.
                Assert.True(Assets.Get<GameStatus>().isRestart.Value);
            });
        }

        [Fact]
        public void RestartInterstitialKeepsItsInterval()
        {
            NewPlayer();
            // The first restart shows Inter_restart, a second one straight away shows none, and
            // after 30 seconds one shows again.
            Run("click enterButton", "wait 1", "click restart_btn", "wait 1");
            Assert.Contains("AdsManager.showInterstitial Inter_restart", Run("events"));
            Run("click restart_btn", "wait 1");
            Assert.DoesNotContain("showInterstitial", Run("events"));
            Run("wait 30", "click restart_btn", "wait 1");
            Assert.Contains("AdsManager.showInterstitial Inter_restart", Run("events"));
        }

        [Fact]
        public void DailyGiftVideoPaysAfterTheReward()
        {
            NewPlayer();
            Run("click dailyGiftButton");
            // No ad to watch: the tap shows nothing and pays nothing.
            WithAdsReady(false, () => Run("click vedioBtn"));
            Assert.Equal(0, DataManager.Instance.dataStore.gold);

            // With an ad ready the video plays, and the gold arrives only after the reward, hence
            // "wait 2".
            Run("click vedioBtn", "wait 2");
            Assert.Contains("AdsManager.showRewardedVideo Reward", Run("events"));
            Assert.Equal(150, DataManager.Instance.dataStore.gold);
            // "saved 150" shows that the gold was also written to the saved state.
            Assert.Contains("gold: 150 (saved 150)", Run("show"));
        }

        [Fact]
        public void RewardStateStreamErrorsOnNativeError()
        {
            NewPlayer();
            Exception error = null;
            // Failures on the reward stream are captured through the error handler rather than the
            // value handler.
            using var s = AdsManager.Instance.AdsStateResutOb(AdsType.Reward).Subscribe(_ => { }, e => error = e);
            WithAdsReady(false, () =>
            {
                AdsManager.Instance.ShowAd(AdsType.Reward);
                Run("wait 0.1");
            });
            // If no error arrived, error?.Message is null and the assert fails.
            Assert.Contains("No fill", error?.Message);
        }

        [Fact]
        public void EnteringAndWinningALevelAreLoggedByName()
        {
            NewPlayer();
            Run("click enterButton", "wait 1", WinLevel1, "wait 5");
            string events = Run("events");
            // Entering and winning level 1 each log one progression event, differing only in the
            // first field.
            Assert.Contains("EventManager.addProgressionEventWithProgressionStatus 1 Normal 10001 10001", events);
            Assert.Contains("EventManager.addProgressionEventWithProgressionStatus 2 Normal 10001 10001", events);
        }

        [Fact]
        public void EventWithACurrencyNotAllowedIsDropped()
        {
            NewPlayer();
            Run("click dailyGiftButton", "click GetCoinBtn", "wait 2");
            // The logged currency is "Coin"; the lower-case "coin" and "Gold" below are rejected,
            // so no new event appears.
            Assert.Contains("EventManager.addResourceSourceEventWithFlowType Coin 50 DailyGift Coin50", Run("events"));
            EventController.instance.AddResourceSourceEventWithFlowType("coin", 50, "DailyGift", "Coin50");
            EventController.instance.AddResourceSinkEventWithFlowType("Gold", 100, "HintCoin", "hint");
            Assert.Equal("(no new events)\n", Run("events"));
        }

        [Fact]
        public void RemoteConfigSetsTheHintFreeLevels()
        {
            // Only one key: the others keep their defaults.
            WithStreamingCopy(dir => File.WriteAllText(Path.Combine(dir, "remoteConfig.json"), "{\"ad_rv_hint_free_levels\": \"1\"}"), _ =>
            {
                NewPlayer();
                // The string "1" from the JSON is read as the integer 1.
                Assert.Equal(1, DataManager.Instance.remoteAdCfg.ad_rv_hint_free_levels);
                Run("click enterButton", "wait 1", WinLevel1, "wait 5", "click next_btn", "wait 2");
                // Level 2 is past the free levels: with an ad ready the hint offers the video.
                Assert.Contains("DrawingGame/hint_btn/videoIcon: image", Run("show"));
            });
        }

        /// <summary>
        /// Builds a Google Play receipt in nested layers: purchase data, including a
        /// developerPayload that is itself a JSON string, is serialized into "json", which sits
        /// inside "Payload" beside a signature and one-month skuDetails. The purchase time is one
        /// day ago and autoRenewing defaults to true.
        /// </summary>
        static string GooglePlayReceipt(string productId, object developerPayload, bool autoRenewing = true)
        {
            string json = JsonConvert.SerializeObject(new
            {
                productId,
                purchaseTime = DateTimeOffset.UtcNow.AddDays(-1).ToUnixTimeMilliseconds(),
                purchaseState = 0,
                autoRenewing,
                developerPayload = JsonConvert.SerializeObject(developerPayload)
            });
            string payload = JsonConvert.SerializeObject(new { json, signature = "", skuDetails = "{\"subscriptionPeriod\":\"P1M\"}" });
            return JsonConvert.SerializeObject(new { Store = "GooglePlay", TransactionID = "t7", Payload = payload });
        }

        [Fact]
        public void VipStaysOffWithTheUnpaidStore()
        {
            NewPlayer();
            var vip = Assets.Get<BoolValue>("vipValue");
            Assert.False(vip.prop.Value);
            Assert.Equal(0, PlayerPrefs.GetInt("VIP", 0));

            // A receipt of an IAP SDK before 1.19 is not read by the subscription check.
            StandInStore.GiveReceipt("vip_month", GooglePlayReceipt("vip_month", new { }));
            VIPManager.Instance.SyncVip("vip_month");
            Assert.False(vip.prop.Value);

            // With both trial flags present the receipt counts as a paid subscription: VIP turns
            // on and NoAds is saved.
            StandInStore.GiveReceipt("vip_month", GooglePlayReceipt("vip_month", new { is_free_trial = false, has_introductory_price_trial = false }));
            VIPManager.Instance.SyncVip("vip_month");
            Assert.True(vip.prop.Value);
            Assert.Equal(1, PlayerPrefs.GetInt("NoAds", 0));

            // Started again over an unpaid store: the saved VIP holds.
            Restart();
            Assert.True(Assets.Get<BoolValue>("vipValue").prop.Value);
        }

        [Fact]
        public void ASubscribersLossRestartsWithNoInterstitial()
        {
            SavedPlayer(("Level", 103), ("LastPlayLevel", 103), ("Chapter", 1));
            StandInStore.GiveReceipt("vip_month", GooglePlayReceipt("vip_month", new { is_free_trial = false, has_introductory_price_trial = false }));
            VIPManager.Instance.SyncVip("vip_month");
            // The trailing "events" clears older events so that only the loss is checked.
            Run("click enterButton", "wait 2", "events");
            // The loss still reloads the Game scene after 3.5 seconds, only without an ad.
            Assert.Contains("> scene Game", Run("collide hedgehog RedSaucer", "wait 3.5"));
            Assert.DoesNotContain("showInterstitial", Run("events"));
        }

        [Fact]
        public void AShopPurchaseTheUserBacksOutOfIsReported()
        {
            SavedPlayer(("Level", 103), ("LastPlayLevel", 103), ("Chapter", 1));
            Run("click subscribeBtn", "wait 1", "events");
            // The shop tap ends as a cancelled purchase, logged with the product price 4.99 as
            // revenue, and VIP stays off.
            Run("click ShopView/vip_week");
            Assert.Contains("EventManager.logEvent purchase_canncelled {\"af_revenue\":\"4.99\"}", Run("events"));
            Assert.False(Assets.Get<BoolValue>("vipValue").prop.Value);

            // A locale that writes a decimal comma still reports the revenue with a dot.
            var culture = CultureInfo.CurrentCulture;
            // Under de-DE a plain ToString would write 4,99.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Run("click ShopView/vip_week");
            }
            finally
            {
                // The culture is restored in finally so that a failing click does not leave later
                // code running under de-DE.
                CultureInfo.CurrentCulture = culture;
            }
            Assert.Contains("EventManager.logEvent purchase_canncelled {\"af_revenue\":\"4.99\"}", Run("events"));

            // A subscription that no longer renews is reported as cancelled, not as a purchase.
            var trial = new { is_free_trial = false, has_introductory_price_trial = false };
            StandInStore.GiveReceipt("vip_week", GooglePlayReceipt("vip_week", trial, autoRenewing: false));
            VIPManager.Instance.SyncVip("vip_week");
            string cancelled = Run("events");
            Assert.Contains("EventManager.logEvent purchase_canncelled", cancelled);
            Assert.DoesNotContain("af_purchase", cancelled);

            // A paid purchase is recorded in cents.
            StandInStore.GiveReceipt("vip_week", GooglePlayReceipt("vip_week", trial));
            // 4.99 dollars are logged as 499 cents.
            AnalyticSaga.Instance.RecordPurchaseSuccess(CodelessIAPStoreListener.Instance.GetProduct("vip_week"), AnalyticSaga.EventConfigJsonItemType.IAP, "vip_week");
            Assert.Contains("EventManager.logPurchaseEvent USD 499 IAP vip_week shopview", Run("events"));
        }
    }
}
