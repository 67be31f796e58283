/*
 * Turns gameplay, shop, ad, economy and purchase moments into analytics calls on an
 * EventController, with one public method per tracked moment reached through the static Instance.
 * Awake registers the instance, starts loading an event config and subscribes to the game state,
 * so wins and losses are reported without callers doing it. Start waits for the controller to
 * finish initialising before setting isReady. Every reporting method checks isReady and drops its
 * event until then; nothing is queued. Level and chapter numbers are offset by 10000 into strings,
 * and extra parameters are sent as JSON objects of string pairs.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json;
using SimpleJSON;
using UniRx;
using UnityEngine;
using UnityEngine.Purchasing;

public class AnalyticSaga : MonoBehaviour
{
    /// <summary>
    /// Member names are sent as the item type string through ToString(), e.g. IAP becomes "IAP", so
    /// renaming a member changes the reported data.
    /// </summary>
    public enum EventConfigJsonItemType
    {
        LevelSpin,
        DailyGift,
        IAP,
        FreeCoin,
        Skin,
        HintCoin
    }

    public EventController eventController;
    public LevelIDModel levelIDModel;
    public GameStatus gameStatus;

    public LevelDataValue levelDataValue;

    /// <summary>
    /// Set in Awake with no check for an existing instance, so the last AnalyticSaga to wake is the
    /// one other classes reach.
    /// </summary>
    public static AnalyticSaga Instance;

    /// <summary>
    /// Stays false until Start sees the controller report a successful init; it is never set back
    /// to false.
    /// </summary>
    private bool isReady = false;
    
    /// <summary>
    /// For example, chapter 3 becomes "10003".
    /// </summary>
    private string ChapterIDToString(int chapterID)
    {
        return (chapterID + 10000).ToString();
    }

    /// <summary>
    /// The level is first mapped to its UI ID through levelIDModel, then offset the same way as
    /// chapters, so a UI ID of 5 gives "10005".
    /// </summary>
    private string LevelIDToString(int levelID)
    {
        return (levelIDModel.GetLevelUIID(levelID) + 10000).ToString();
    }

    private string DictionaryToJsonString(Dictionary<string, string> dict)
    {
        return JsonConvert.SerializeObject(dict);
    }
    
    #region 初始化 Init

    void Awake()
    {
        Instance = this;

        // The object is created empty and filled in later by the load callback, so
        // Configs.eventConfig is only set once the file has finished loading.
        var data = new DataStatistics.StatisticsEvent();
        var url = Utility.StreamingPath("runtimeConfig/eventConfig");

        Utility.LoadFromPathWWW(url).Subscribe(textData =>
        {
            // FromJsonOverwrite fills the existing instance in place and leaves fields that are
            // missing from the text unchanged.
            JsonUtility.FromJsonOverwrite(textData, data);
            com.privacy.sdk.Configs.eventConfig = data;
        });

        // AddTo(this) ties the subscription to this component, so it is disposed when this object
        // is destroyed.
        gameStatus.gameState.Subscribe(s =>
        {
            OnGameStateChange(s);
        }).AddTo(this);
    }

    private IEnumerator Start()
    {
        // Runs once per frame until the controller reports success; if init never succeeds,
        // isReady stays false and every event is dropped.
        yield return new WaitUntil(() => eventController.IsInitSuccessful());
        Debug.Log("[AnalyticTools]InitLoad()=>EventController初始化完成");
        isReady = true;
        
        // The one-second pause comes after isReady is set, so the first-launch events below are
        // not dropped by the readiness check.
        yield return new WaitForSeconds(1f);
        CheckFirstEnter();
    }
    
    private void CheckFirstEnter()
    {
        // A missing key reads as 0, which is what marks a first launch.
        if (PlayerPrefs.GetInt("FirstEnterProgram", 0) == 0)
        {
            Debug.Log("第一次进入游戏");
            // The first-open event, the paid total reset to 0 and the user tier all go out before
            // the flag is stored. SetUserDimension(0) lands in the FreeUser tier.
            FirstEnterProgram();
            PlayerPrefs.SetFloat("UserPaidMoney", 0);
            SetUserDimension(PlayerPrefs.GetFloat("UserPaidMoney"));
            PlayerPrefs.SetInt("FirstEnterProgram", 1);
        }
    }

    #endregion

    #region 关卡进度

    public void EnterNormalLevel(int levelID)
    {
        if (!isReady)
        {
            return;
        }
        // The first argument is the progression status. Across these three methods, 1 is used for
        // entering, 2 for success and 3 for losing a level.
        eventController.AddProgressionEventWithProgressionStatus(
            1,
            "Normal",
            ChapterIDToString(levelIDModel.GetChapterID(levelID)),
            LevelIDToString(levelID)
        );
    }
    
    public void NormalLevelSuccess(int levelID)
    {
        if (!isReady)
        {
            return;
        }
        eventController.AddProgressionEventWithProgressionStatus(
            2,
            "Normal",
            ChapterIDToString(levelIDModel.GetChapterID(levelID)),
            LevelIDToString(levelID)
        );
    }
    
    public void NormalLevelLose(int levelID)
    {
        if (!isReady)
        {
            return;
        }
        eventController.AddProgressionEventWithProgressionStatus(
            3,
            "Normal",
            ChapterIDToString(levelIDModel.GetChapterID(levelID)),
            LevelIDToString(levelID)
        );
    }
    
    //第一次进入应用
    public void FirstEnterProgram()
    {
        if (!isReady)
        {
            return;
        }
        eventController.LogEvent("First_open");
    }
    
    //普通关在关卡内点击提示次数(仅记录游戏内，有返回大厅退出去再进来就清掉，所有格式没有参数代入)
    public void NormalLevelHintClickOnce(int levelID)
    {
        if (!isReady)
        {
            return;
        }
        // The level is part of the event name, e.g. UI ID 5 gives "Hint:Normal:Level10005", with a
        // value of 1 for each click.
        eventController.LogEvent("Hint:Normal:Level" + LevelIDToString(levelID), "", 1);
    }
    
    //第一次进入某一关卡
    public void FirstEnterNormalLevel(int levelID)
    {
        if (!isReady)
        {
            return;
        }
        eventController.LogEvent("UE:Normal:Level" + LevelIDToString(levelID));
    }
    
    //关卡1第一次通关后跳转结算界面的时长
    public void NormalLevelFirstStayTime(int levelID, double seconds)
    {
        if (!isReady)
        {
            return;
        }
        // The elapsed seconds are passed as the event value, and the level is encoded in the name
        // as for hints.
        eventController.LogEvent("StayTime:Normal:Level" + LevelIDToString(levelID), "", seconds);
    }
    
    #endregion
    
    #region 商城

    //进入商城(on Show 玩家进入商城界面)
    public void EnterShopView()
    {
        if (!isReady)
        {
            return;
        }
        // Opening the shop is recorded under the same name prefix as the first coin pack.
        eventController.LogEvent("Coin1:Show");
    }
    //免费金币按钮
    public void FreeCoinClick()
    {
        if (!isReady)
        {
            return;
        }
        // VictoryGetCoinButtonOnClick sends this same event name, so the two clicks arrive as one
        // event.
        eventController.LogEvent("FreeCoin:Click");
    }

    //金币1(1000金币)
    public void CoinShopButton1OnClick()
    {
        if (!isReady)
        {
            return;
        }
        eventController.LogEvent("Coin1:Click");
    }

    /// <summary>
    /// Each coin pack has a Click and a Purchase event, sent by separate methods, so callers must
    /// report the purchase only after it completes.
    /// </summary>
    public void CoinShopButton1Bought()
    {
        if (!isReady)
        {
            return;
        }
        eventController.LogEvent("Coin1:Purchase");
    }

    //金币2(5000金币)
    public void CoinShopButton2OnClick()
    {
        if (!isReady)
        {
            return;
        }
        eventController.LogEvent("Coin2:Click");
    }

    public void CoinShopButton2Bought()
    {
        if (!isReady)
        {
            return;
        }
        eventController.LogEvent("Coin2:Purchase");
    }

    //金币3(12000金币)
    public void CoinShopButton3OnClick()
    {
        if (!isReady)
        {
            return;
        }
        eventController.LogEvent("Coin3:Click");
    }

    public void CoinShopButton3Bought()
    {
        if (!isReady)
        {
            return;
        }
        eventController.LogEvent("Coin3:Purchase");
    }

    //金币4(25000金币)
    public void CoinShopButton4OnClick()
    {
        if (!isReady)
        {
            return;
        }
        eventController.LogEvent("Coin4:Click");
    }

    public void CoinShopButton4Bought()
    {
        if (!isReady)
        {
            return;
        }
        eventController.LogEvent("Coin4:Purchase");
    }

    //superPack
    public void ShopSuperPackOnClick()
    {
        if (!isReady)
        {
            return;
        }
        eventController.LogEvent("SP:Click");
    }

    public void ShopSuperPackBought()
    {
        if (!isReady)
        {
            return;
        }
        eventController.LogEvent("SP:Purchase");
    }
    
    //周认购
    public void WeekSubscribeOnClick()
    {
        if (!isReady)
        {
            return;
        }
        eventController.LogEvent("WeekSubscribe:Click");
    }

    public void WeekSubscribeBought()
    {
        if (!isReady)
        {
            return;
        }
        eventController.LogEvent("WeekSubscribe:Purchase");
    }
    
    //月认购
    public void MonthSubscribeOnClick()
    {
        if (!isReady)
        {
            return;
        }
        eventController.LogEvent("MonthSubscribe:Click");
    }

    public void MonthSubscribeBought()
    {
        if (!isReady)
        {
            return;
        }
        eventController.LogEvent("MonthSubscribe:Purchase");
    }
    
    //年认购
    public void YearSubscribeOnClick()
    {
        if (!isReady)
        {
            return;
        }
        eventController.LogEvent("YearSubscribe:Click");
    }

    public void YearSubscribeBought()
    {
        if (!isReady)
        {
            return;
        }
        eventController.LogEvent("YearSubscribe:Purchase");
    }
    
    #endregion
    
    #region 广告

    //激励视频是否显示
    public void RVOnceShow()
    {
        if (!isReady)
        {
            return;
        }
        eventController.LogEvent("RV:Show");
    }
    
    //插屏视频是否显示
    public void InterOnceShow()
    {
        if (!isReady)
        {
            return;
        }
        eventController.LogEvent("Inter:Show");
    }
    
    #endregion
    
    #region 结算弹窗

    //开局普通关卡抽奖按钮在结算界面第一次显示
    public void VictorySpinButtonOnceShow()
    {
        if (!isReady)
        {
            return;
        }
        // Show and Click share the "Spin" prefix, so a click-through rate can be built from the
        // two counts.
        eventController.LogEvent("Spin:Show");
    }
    
    //开局普通关结算界面抽奖按钮点击
    public void VictorySpinButtonOnClick()
    {
        if (!isReady)
        {
            return;
        }
        eventController.LogEvent("Spin:Click");
    }
    
    //开局金币按钮在结算界面第一次显示
    public void VictoryGetCoinButtonOnceShow()
    {
        if (!isReady)
        {
            return;
        }
        eventController.LogEvent("FreeCoin:Show");
    }
    //开局金币按钮点击
    public void VictoryGetCoinButtonOnClick()
    {
        if (!isReady)
        {
            return;
        }
        eventController.LogEvent("FreeCoin:Click");
    }
    
    #endregion
    
    #region 结算奖励
    
    //每日签到在签到界面第一次显示(勾选前者)
    public void DailyGiftOnceShow()
    {
        if (!isReady)
        {
            return;
        }
        eventController.LogEvent("DailyGift:Show");
    }
    
    #endregion
    
    #region 章节解锁
    
    public void NormalChapterUnlock(int chapterID)
    {
        if (!isReady)
        {
            return;
        }
        // The chapter is offset by 10000 in the name, e.g. chapter 2 gives
        // "CptUnlock:Normal:Chapter10002".
        eventController.LogEvent("CptUnlock:Normal:Chapter" + ChapterIDToString(chapterID));
    }
    
    public void NormalChapterComplete(int chapterID)
    {
        if (!isReady)
        {
            return;
        }
        eventController.LogEvent("CptComplete:Normal:Chapter" + ChapterIDToString(chapterID));
    }
    
    #endregion
    
    #region 经济数值

    public void GetCoinByVictorySpin(float amount)
    {
        if (!isReady)
        {
            return;
        }
        // Sends a coin source event with currency, amount, item type and item ID. The item ID is
        // built from the amount, so a spin of 150 gives "Coin150".
        eventController.AddResourceSourceEventWithFlowType("Coin", amount, EventConfigJsonItemType.LevelSpin.ToString(), "Coin" + amount);
    }
    
    public void GetCoinByCoinShopButton1()
    {
        if (!isReady)
        {
            return;
        }
        // The pack's coin count and price label are fixed here, so they must be kept in step with
        // the shop's actual products.
        eventController.AddResourceSourceEventWithFlowType("Coin", 1000, EventConfigJsonItemType.IAP.ToString(), "0.99For1000");
    }
    
    public void GetCoinByCoinShopButton2()
    {
        if (!isReady)
        {
            return;
        }
        eventController.AddResourceSourceEventWithFlowType("Coin", 5000, EventConfigJsonItemType.IAP.ToString(), "4.99For5000");
    }
    
    public void GetCoinByCoinShopButton3()
    {
        if (!isReady)
        {
            return;
        }
        eventController.AddResourceSourceEventWithFlowType("Coin", 12000, EventConfigJsonItemType.IAP.ToString(), "9.99For12000");
    }
    
    public void GetCoinByCoinShopButton4()
    {
        if (!isReady)
        {
            return;
        }
        eventController.AddResourceSourceEventWithFlowType("Coin", 25000, EventConfigJsonItemType.IAP.ToString(), "19.99For25000");
    }
    
    public void GetCoinBySuperPack()
    {
        if (!isReady)
        {
            return;
        }
        eventController.AddResourceSourceEventWithFlowType("Coin", 5000, EventConfigJsonItemType.IAP.ToString(), "SPfor5000");
    }
    
    public void GetCoinByVIP()
    {
        if (!isReady)
        {
            return;
        }
        eventController.AddResourceSourceEventWithFlowType("Coin", 200, EventConfigJsonItemType.IAP.ToString(), "VIPfor200");
    }
    
    public void GetCoinByWatchVideo()
    {
        if (!isReady)
        {
            return;
        }
        eventController.AddResourceSourceEventWithFlowType("Coin", 100, EventConfigJsonItemType.FreeCoin.ToString(), "FreeCoin100");
    }
    
    public void GetCoinByDailyGift(float amount)
    {
        if (!isReady)
        {
            return;
        }
        // As with spins, the item ID repeats the amount, e.g. 50 coins gives "Coin50", and the
        // item type is "DailyGift".
        eventController.AddResourceSourceEventWithFlowType("Coin", amount, EventConfigJsonItemType.DailyGift.ToString(), "Coin" + amount);
    }

    public void SkinBoughtByCoin(float amount, int skinID)
    {
        if (!isReady)
        {
            return;
        }
        // Spending is sent as a sink event rather than a source event. The skin ID becomes the
        // item ID, e.g. skin 7 gives "7".
        eventController.AddResourceSinkEventWithFlowType("Coin", amount, EventConfigJsonItemType.Skin.ToString(), skinID.ToString());
    }

    public void HintBoughtByCoin()
    {
        if (!isReady)
        {
            return;
        }
        // A hint is always recorded as costing 100 coins, whatever amount the caller actually
        // deducted.
        eventController.AddResourceSinkEventWithFlowType("Coin", 100, EventConfigJsonItemType.HintCoin.ToString(), "hint");
    }
    
    #endregion
    
    #region 维度

    /// <summary>
    /// Maps a total paid amount to a spending tier, with each upper bound included. For example, 0
    /// or less gives FreeUser, 0.99 gives "0.99User", 3.5 gives "1-4.99User" and 25 gives RichUser.
    /// This method has no readiness check of its own; each setter applies it.
    /// </summary>
    public void SetUserDimension(float amount)
    {
        if (amount <= 0)
        {
            SetFreeUserDimension();
        }
        else if (0 < amount && amount <= 0.99f)
        {
            Set099UserDimension();
        }
        else if (0.99f < amount && amount <= 4.99f)
        {
            Set499UserDimension();
        }
        else if (4.99f < amount && amount <= 9.99f)
        {
            Set999UserDimension();
        }
        else if (9.99f < amount && amount <= 19.99f)
        {
            Set1999UserDimension();
        }
        else
        {
            SetRichUserDimension();
        }
    }
    
    public void SetFreeUserDimension()
    {
        if (!isReady)
        {
            return;
        }
        // All tiers write to custom dimension slot 1, so each call replaces the previous tier.
        eventController.SetCustomDimension(1, "FreeUser");
    }
    
    public void Set099UserDimension()
    {
        if (!isReady)
        {
            return;
        }
        eventController.SetCustomDimension(1, "0.99User");
    }
    
    public void Set499UserDimension()
    {
        if (!isReady)
        {
            return;
        }
        eventController.SetCustomDimension(1, "1-4.99User");
    }
    
    public void Set999UserDimension()
    {
        if (!isReady)
        {
            return;
        }
        eventController.SetCustomDimension(1, "5-9.99User");
    }
    
    public void Set1999UserDimension()
    {
        if (!isReady)
        {
            return;
        }
        eventController.SetCustomDimension(1, "10-19.99User");
    }
    
    public void SetRichUserDimension()
    {
        if (!isReady)
        {
            return;
        }
        eventController.SetCustomDimension(1, "RichUser");
    }
    
    #endregion
    
    #region 内购

    //点击支付前
    public void PayButtonOnClick(double amount)
    {
        if (!isReady)
        {
            return;
        }
        // The amount is sent with a dot as the decimal mark whatever the device's locale, e.g.
        // {"af_revenue":"0.99"}.
        var dict = new Dictionary<string, string>() {{"af_revenue" ,amount.ToString(CultureInfo.InvariantCulture)}};
        // The dictionary is serialised with Json.NET into a one-key object that is passed as the
        // event's parameter string.
        eventController.LogEvent("af_initiated_checkout", DictionaryToJsonString(dict));
    }
    //支付成功
    public void PaySuccess(double amount)
    {
        if (!isReady)
        {
            return;
        }
        var dict = new Dictionary<string, string>() {{"af_revenue" ,amount.ToString(CultureInfo.InvariantCulture)}};
        // A successful subscription sends this same event name, so purchases and subscriptions
        // arrive together and differ only by amount.
        eventController.LogEvent("af_purchase", DictionaryToJsonString(dict));
    }
    //支付取消
    public void PayCancel(double amount)
    {
        if (!isReady)
        {
            return;
        }
        var dict = new Dictionary<string, string>() {{"af_revenue" ,amount.ToString(CultureInfo.InvariantCulture)}};
        eventController.LogEvent("purchase_canncelled", DictionaryToJsonString(dict));
    }
    //订阅成功
    public void SubscribeSuccess(double amount)
    {
        if (!isReady)
        {
            return;
        }
        var dict = new Dictionary<string, string>() {{"af_revenue" ,amount.ToString(CultureInfo.InvariantCulture)}};
        eventController.LogEvent("af_purchase", DictionaryToJsonString(dict));
    }
    //订阅取消
    public void SubscribeCancel(string amount)
    {
        if (!isReady)
        {
            return;
        }
        // Unlike the other payment methods, the amount arrives as a string and is passed through
        // unformatted.
        var dict = new Dictionary<string, string>() {{"af_revenue" ,amount}};
        // A cancelled purchase uses this same event name, so the two cancellations cannot be told
        // apart downstream.
        eventController.LogEvent("purchase_canncelled", DictionaryToJsonString(dict));
    }
    
    #endregion

    #region Appsflyer

    public void FirstInLevelAndPass(int levelID)
    {
        if (!isReady)
        {
            return;
        }
        
        // Reads live game state from DataManager. The score is the star rating that Ink2Star gives
        // for the ink used on this level. The coin balance and the ID of the current Ball-shop
        // item are also included, all as strings.
        var dict = new Dictionary<string, string>()
        {
            {"af_level" ,"Normal" + LevelIDToString(levelID)},
            {"af_score" ,DataManager.Instance.levelDataList.GetLevelData(levelID)
                .Ink2Star(DataManager.Instance.starStore.GetInkUsed(levelID)).ToString()},
            {"coins", DataManager.Instance.dataStore.gold.ToString()},
            {"skin", DataManager.Instance.GetStore(ShopType.Ball).currentItemId.Value.ToString()},
        };
        // The same JSON string that is sent is also written to the Unity console.
        Debug.Log(DictionaryToJsonString(dict));
        eventController.LogEvent("af_level_achieved", DictionaryToJsonString(dict));
    }

    public void OnLevelLose(int levelID)
    {
        if (!isReady)
        {
            return;
        }
        
        // The same fields as a level pass, without the skin. It is called from OnGameStateChange
        // on a loss, next to the progression lose event.
        var dict = new Dictionary<string, string>()
        {
            {"af_level" ,"Normal" + LevelIDToString(levelID)},
            {"af_score" ,DataManager.Instance.levelDataList.GetLevelData(levelID)
                .Ink2Star(DataManager.Instance.starStore.GetInkUsed(levelID)).ToString()},
            {"coins", DataManager.Instance.dataStore.gold.ToString()},
        };
        eventController.LogEvent("level_failed", DictionaryToJsonString(dict));
    }

    public void VideoHintButtonOnClick(int levelID)
    {
        if (!isReady)
        {
            return;
        }
        
        var dict = new Dictionary<string, string>()
        {
            {"af_level" ,"Normal" + LevelIDToString(levelID)},
            {"type", "rewarded"}
        };
        eventController.LogEvent("hint_rewarded", DictionaryToJsonString(dict));
    }

    public void FreeHintButtonOnClick(int levelID)
    {
        if (!isReady)
        {
            return;
        }
        
        var dict = new Dictionary<string, string>()
        {
            {"af_level" ,"Normal" + LevelIDToString(levelID)},
            {"type", "free"}
        };
        eventController.LogEvent("hint_free", DictionaryToJsonString(dict));
    }

    public void GetFreeCoin(double amount)
    {
        if (!isReady)
        {
            return;
        }
        
        // The three coin-gain methods send the same fields and differ only in the "type" value and
        // the event name.
        var dict = new Dictionary<string, string>()
        {
            {"type", "free"},
            {"coins", amount.ToString()}
        };
        eventController.LogEvent("Coins_achived_free", DictionaryToJsonString(dict));
    }

    public void GetDoubleCoinByWatchVideo(double amount)
    {
        if (!isReady)
        {
            return;
        }
        
        var dict = new Dictionary<string, string>()
        {
            {"type", "rewarded"},
            {"coins", amount.ToString()}
        };
        eventController.LogEvent("Coins_achived_rewarded", DictionaryToJsonString(dict));
    }

    public void GetCoinByPaid(double amount)
    {
        if (!isReady)
        {
            return;
        }
        
        var dict = new Dictionary<string, string>()
        {
            {"type", "paid"},
            {"coins", amount.ToString()}
        };
        eventController.LogEvent("Coins_achived_paid", DictionaryToJsonString(dict));
    }

    public void RollSpinByFree()
    {
        if (!isReady)
        {
            return;
        }
        
        var dict = new Dictionary<string, string>()
        {
            {"type", "free"}
        };
        // Free and video spins share this event name and are told apart only by the "type" value.
        eventController.LogEvent("Spin_reward", DictionaryToJsonString(dict));
    }

    public void RollSpinByWatchVideo()
    {
        if (!isReady)
        {
            return;
        }
        
        var dict = new Dictionary<string, string>()
        {
            {"type", "rewarded"}
        };
        eventController.LogEvent("Spin_reward", DictionaryToJsonString(dict));
    }

    public void OnCoinCost(double amount)
    {
        if (!isReady)
        {
            return;
        }
        
        var dict = new Dictionary<string, string>()
        {
            {"type", "Coin"},
            {"coins", amount.ToString()}
        };
        eventController.LogEvent("Coins_consume", DictionaryToJsonString(dict));
    }

    #endregion

    /// <summary>
    /// Reads the receipt as JSON and takes its "Payload" string, which is itself parsed as JSON to
    /// get the "json" and "signature" values. Those values are passed on with the price and item
    /// details.
    /// </summary>
    public void RecordPurchaseSuccess(Product product, EventConfigJsonItemType itemTypeForStatisEvent, string buttonName)
    {
        if (!isReady)
        {
            return;
        }
        var receipt = product.receipt;
        var play = JSON.Parse(receipt);

        var payload = (string)play["Payload"];
        var temp = JSON.Parse(payload);

        var json = (string)temp["json"];
        var signature = (string)temp["signature"];

        // The store name is always "google_play". The price is sent in cents, so 9.99 is sent as 999.
        eventController.LogPurchaseEvent(
            product.metadata.isoCurrencyCode,
            (int)decimal.Round(product.metadata.localizedPrice * 100),
            itemTypeForStatisEvent.ToString(),
            buttonName,
            "shopview",
            json,
            "google_play",
            signature
        );
    }

    #region 游戏状态

    /// <summary>
    /// Runs on every state change. Only EndWin and EndLosePause report anything, and the level ID
    /// is read from levelDataValue at that moment.
    /// </summary>
    private void OnGameStateChange(GameState s)
    {
        if (Instance != null)
        {
            if (s == GameState.EndWin)
            {
                Instance.NormalLevelSuccess(levelDataValue.prop.Value.levelID);
            }
            else if (s == GameState.EndLosePause)
            {
                // A loss sends two events: the progression lose status and the level_failed event
                // with score and coins.
                Instance.NormalLevelLose(levelDataValue.prop.Value.levelID);
                Instance.OnLevelLose(levelDataValue.prop.Value.levelID);
            }
        }
    }

    #endregion
}
