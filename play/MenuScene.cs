// The start program's part (the editor's): the Menu scene as Unity's scene file holds it (objects,
// components, field references and the inspector's button wiring), and the popups both scenes hold.
using UniRx;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Coffee.UIExtensions;

namespace Play
{
    public static class MenuScene
    {
        public static void Build()
        {
            Ui.Basics();
            // The persistent root lives on once built; Unity would build a copy that destroys itself, and
            // that copy's siblings would take over the services' singletons in their Awake first.
            if (MainManager.Instance == null)
            {
                Root();
            }
            var vv = Assets.Get<UIViewValue>();

            var start = Ui.View("StartView", ViewType.StartView, false);
            Ui.Btn(start, "playButton", () =>
            {
                start.SetActive(false);
                vv.SetView(ViewType.MainPageView);
            });

            var main = Ui.View("MainPageView", ViewType.MainPageView, true);
            var page = main.AddComponent<MainPageView>();
            page.stars = Ui.Many<Image>(main, "star", 3);
            // The daily spin: its label is the third child.
            page.spinButton = Ui.Btn(main, "spinButton");
            Assets.Child(page.spinButton.gameObject, "bg", typeof(Image));
            Assets.Child(page.spinButton.gameObject, "icon", typeof(Image));
            Ui.Label(page.spinButton.gameObject, "label");
            Ui.Btn(main, "dailyGiftButton", () => vv.SetView(ViewType.DailyGiftView));
            Ui.Wire(main);
            Ui.Hide(page.subscribeBtn);
            Ui.Hide(page.superPackButton);
            Ui.Hide(page.user_pic);

            var chapters = Ui.View("ChooseChapterView", ViewType.ChooseChapterView, false);
            var cc = chapters.AddComponent<ChooseChapterView>();
            cc.content = Assets.Child(chapters, "content").transform;
            cc.chapterItem = Prefabs.chapterItem;
            Ui.Wire(chapters);
            Ui.Btn(main, "chaptersButton", () =>
            {
                main.SetActive(false);
                vv.SetView(ViewType.ChooseChapterView);
            });

            var levels = Ui.View("ChooseLevelView", ViewType.ChooseLevelView, false);
            var cl = levels.AddComponent<ChooseLevelView>();
            cl.content = (RectTransform)Assets.Child(levels, "content").transform;
            cl.levelItem = Prefabs.levelItem;
            Ui.Wire(levels);

            Ui.SoundView<SettingView>(ViewType.SettingView, "BGMButton", "_volumeButton", (s, music, sound) => (s.BGMButton, s._volumeButton) = (music, sound));

            var gift = Ui.View("DailyGiftView", ViewType.DailyGiftView, false);
            var dg = gift.AddComponent<DailyGiftView>();
            dg.vedioBtn = Ui.AdsButton(gift, "vedioBtn");
            dg.vipBtn = Ui.Btn(gift, "vipBtn");
            dg.vipBtn.gameObject.AddComponent<UIEffect>().enabled = false;
            dg.countDown = Ui.Label(Assets.Child(gift, "countDownPanel"), "countDown");
            Ui.Wire(gift);

            Popups();
            Ui.CoinView();
        }

        /// <summary>MainManager with the phone services beside it and the loading cover, kept across scenes.</summary>
        static void Root()
        {
            var root = new GameObject("MainManager");
            root.AddComponent<MainManager>();
            var events = root.AddComponent<EventController>();
            root.AddComponent<AdController>();
            root.AddComponent<AdsManager>();
            root.AddComponent<VIPManager>().productIDs = Start.vipProducts;
            root.AddComponent<AnalyticSaga>().eventController = events;
            // What the IAP buttons' "on purchase failed" is wired to.
            CodelessIAPStoreListener.Instance.purchaseFailed += root.AddComponent<PurchaseCancel>().OnParchaseCancel;
            Ui.Wire(root);

            var loading = Ui.View("LoadingView", ViewType.LoadingView, true, root);
            var cover = Assets.Child(loading, "cover").AddComponent<Image>();
            cover.color = new Color(0, 0, 0, 0);
            loading.AddComponent<LoadingUI>().coverBg = cover;
        }

        /// <summary>The shop, skin shop, super pack, lucky roller, reward and rate-us popups.</summary>
        public static void Popups()
        {
            var vv = Assets.Get<UIViewValue>();
            var shop = Ui.View("ShopView", ViewType.ShopView, false);
            Ui.Wire(shop.AddComponent<ShopView>().gameObject);
            // Unity IAP's codeless buttons, one per VIP product of the catalog.
            foreach (var id in Start.vipProducts)
            {
                Ui.Btn(shop, id, () => CodelessIAPStoreListener.Instance.InitiatePurchase(id));
            }
            foreach (var (name, type) in new[] { ("SkinShopView", ViewType.SkinShopView), ("SuperPackPopUpView", ViewType.SuperPackPopUpView) })
            {
                // They carry the shop's script: its close is the game's only code that ends InLevelShop,
                // the state the HUD opens them with (a plain close left the level stuck).
                var plain = Ui.View(name, type, false);
                plain.AddComponent<ShopView>().close_btn = Ui.Btn(plain, "closeButton");
                Ui.Wire(plain);
            }

            var rollerView = Ui.View("LuckyRollerView", ViewType.LuckyRollerView, false);
            var roller = rollerView.AddComponent<LuckyRollerView>();
            roller.gifts = new Transform[Assets.Get<LuckyRollerCfg>().cfgs.Length];
            for (int i = 0; i < roller.gifts.Length; i++)
            {
                var slot = Assets.Child(rollerView, "gift" + (i + 1));
                Assets.Child(slot, "icon", typeof(Image));
                Assets.Child(slot, "pointer", typeof(Image));
                roller.gifts[i] = slot.transform;
            }
            // The retry is a rewarded video: the roller spins again when its reward arrives.
            var retry = Ui.AdsButton(rollerView, "videoButton");
            roller.videoButton = retry.adsBtn;
            retry.RewardObservable().Subscribe(_ => roller.RotateAgain()).AddTo(roller);
            Assets.Child(rollerView, "rays", typeof(Image), typeof(RotateEffect));
            // The bulbs blink: the lit and the dim ring swap every half second.
            var lights = Assets.Child(rollerView, "lights").AddComponent<UILoopChange>();
            lights._originObject = Assets.Child(lights.gameObject, "lit", typeof(Image));
            lights._targetObject = Assets.Child(lights.gameObject, "dim", typeof(Image));
            lights._targetObject.SetActive(false);
            lights._intervalTime = 0.5f;
            Ui.Wire(rollerView);
            Ui.Hide(roller.videoButton);
            Ui.Hide(roller.OKButton);

            var rewardView = Ui.View("RewardPopupView", ViewType.RewardPopupView, false);
            var reward = rewardView.AddComponent<RewardPopupView>();
            reward.goldObj = Assets.Child(rewardView, "goldObj");
            reward.rewardNumTxt = Ui.Label(reward.goldObj, "rewardNumTxt");
            reward.shopObj = Assets.Child(rewardView, "shopObj");
            reward.shopImg = Assets.Child(reward.shopObj, "shopImg").AddComponent<Image>();
            Ui.Wire(rewardView);

            var rateView = Ui.View("RateUsView", ViewType.RateUsView, false);
            var rate = rateView.AddComponent<RateUsView>();
            rate.starButton = Ui.Many<Button>(rateView, "star", 5);
            foreach (var b in rate.starButton)
            {
                b.gameObject.AddComponent<Image>().sprite = Assets.Sprite("blankStar");
            }
            Ui.Wire(rateView);
            rate.thanksText.localScale = Vector3.zero;
        }
    }
}
