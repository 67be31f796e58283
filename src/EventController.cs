/*
 * Wraps the Android analytics EventManager. Start fetches the Java singleton, then waits for
 * Configs.eventConfig, whose allowed-value lists gate the resource, purchase and custom dimension
 * calls. A value missing from the matching list is logged and dropped without reaching the SDK.
 * LogEvent and progression events are forwarded without any list check.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using DataStatistics;
using com.privacy.sdk;

public class EventController : MonoBehaviour
{
    public static EventController instance;
    private AndroidJavaObject eventManager;
    private StatisticsEvent statisticsEvent;
    private void Awake()
    {
        instance = this;
    }

    void Start()
    {
        using (AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject context = unity.GetStatic<AndroidJavaObject>("currentActivity"))
        using (var eventManagerClass = new AndroidJavaClass("com.privacy.sdk.EventManager"))
        {
            // Every wrapper below calls through this reference, and only IsInitSuccessful checks
            // it for null, so the others need Start to have run first.
            eventManager = eventManagerClass.CallStatic<AndroidJavaObject>("getInstance", context);
        }

        // statisticsEvent stays null until the config is assigned, and the checked methods read
        // its lists directly, so they need the config loaded before use.
        StartCoroutine(Configs.EventConfigInit(() =>
        {
            statisticsEvent = Configs.eventConfig;
        }));
    }
    public bool IsParamsLegal(string param,List<string> pool)
    {
        // Exact, case-sensitive membership test; the result is also printed to the Unity log.
        bool flag = pool.Contains(param);
        print(param + " value legal is:" + flag);
        return flag;
    }
    /// <summary>
    /// 判断事件管理器初始化是否完成
    /// </summary>
    /// <returns></returns>
    public bool IsInitSuccessful()
    {
        if (null != eventManager)
        {
            return eventManager.Call<bool>("isInitSuccessful");
        }
        return false;
    }

    /// <summary>
    /// 发送自定义事件接口
    /// </summary>
    /// <param name="eventName">eventName为事件类判断字段,名字见明确意思eventName</param>
    /// <param name="jsonKeyValuePaires">jsonKeyValuePaires 为该事件需要记录的自定义字段字典形式的json字符串，key-value的含意为eventName中的事件属性名和具体值</param>
    /// <param name="value">value为事件涉及的具体价格, 请以美分为单位填写,默认传-1</param>

    public void LogEvent(string eventName, string jsonKeyValuePaires = "", double value = -1)
    {
        eventManager.Call("logEvent", eventName, jsonKeyValuePaires, value);
    }

    /// <summary>
    /// 资源获取获事件 GA中comment可写1类型,
    /// </summary>
    /// <param name="currency">currency货币名字, 该名字就是GA中参数类型</param>
    /// <param name="amount">amount货币的数量</param>
    /// <param name="itemType">itemType为触发获取源的分类标签,需要在GA官网上定制该分类标签,5个词枚举值详见"获取物品标签分类 "</param>
    /// <param name="itemId">itemId为触发获取源物品的具体标识, 这两个字段结合使用，对具体某个物品的获取数量进行统计</param>
    public void AddResourceSourceEventWithFlowType(string currency, float amount, string itemType, string itemId)
    {
        // Both currency and itemType must be listed; if either is missing, nothing is sent.
        if (IsParamsLegal(currency, statisticsEvent.gameanalytics.currencies) && IsParamsLegal(itemType,statisticsEvent.gameanalytics.itemTypes))
        {
            eventManager.Call("addResourceSourceEventWithFlowType", currency, amount, itemType, itemId);
        }
    }
    /// <summary>
    /// 消耗获取获事件 GA中comment可write1类型, <br/>
    /// </summary>
    /// <param name="currency">currency货币名字, 该名字就是GA中参数类型</param>
    /// <param name="amount">amount货币的数量</param>
    /// <param name="itemType">itemType为触发获取源的分类标签,需要在GA官网上定制该分类标签,5个词枚举值详见"获取物品标签分类 "</param>
    /// <param name="itemId">itemId为触发获取源物品的具体标识, 这两个字段结合使用，对具体某个物品的获取数量进行统计</param>
    public void AddResourceSinkEventWithFlowType(string currency, float amount, string itemType, string itemId)
    {
        if (IsParamsLegal(currency, statisticsEvent.gameanalytics.currencies) && IsParamsLegal(itemType, statisticsEvent.gameanalytics.itemTypes))
        {
            eventManager.Call("addResourceSinkEventWithFlowType", currency, amount, itemType, itemId);
        }
    }

    /// <summary>
    /// 支付相关事件 GA上购买项目类型字段可写item
    /// </summary>
    /// <param name="currency">currency支付货币-开发者自定义约定类型注意此类型不要和资源消耗和获取事件统计中的currency字段冲突</param>
    /// <param name="amount">amount支付货币数量(需要以分为单位),注意需使用真实数量，不要打折前数量</param>
    /// <param name="itemType">itemType购买物品类型-开发者自定义itemType约定</param>
    /// <param name="itemId">itemId购买物品标识-开发者自定义标识</param>
    /// <param name="carType">carType载具类型,和现在的countryCodeId有区别(countryCodeId为国际标准中定义),支付时如果无海外支付此字段可以直接传递"CNY"或者"USD"的字符串</param>
    /// <param name="receipt">receipt支付完成需要验证内购的票据信息, eg:"receipt": "receipt.receipt/InApp.receipt"</param>
    /// <param name="store">store苹果传递”apple“当前只做苹果统计"</param>
    /// <param name="signature">signature可能是签名内容,目前可传递null/None值</param>
    public void LogPurchaseEvent(string currency, int amount, string itemType, string itemId, string carType, string receipt, string store, string signature)
    {
        // Only itemType is checked here; currency is passed on as given.
        if (IsParamsLegal(itemType, statisticsEvent.gameanalytics.itemTypes))
        {
            // Receipt and signature are sent Base64-encoded, and a null for either becomes an
            // empty string.
            eventManager.Call("logPurchaseEvent", currency, amount, itemType, itemId, carType, ToBase64(receipt), store, ToBase64(signature));
        }
    }

    public string ToBase64(string inputText)
    {
        // Null maps to an empty string, so the Java call always gets a string. Example: "ab" is
        // turned into its UTF-8 bytes 0x61 0x62 and encoded as "YWI=".
        if (null == inputText)
        {
            return string.Empty;
        }
        byte[] encbuff = System.Text.Encoding.UTF8.GetBytes(inputText);
        return Convert.ToBase64String(encbuff);
    }
    /// <param name="state">1-state1起始progression,2-state2进行中progression,3-state3完成progression</param>
    /// <param name="progression01">progression01关卡标识，多个关卡需要上报时可将关卡名或标识放入该key标识</param>
    /// <param name="progression02">progression02难度标识，关卡可能存在多种难度，可将难度1体验，2困难3噩梦此类放入该key标识</param>
    /// <param name="progression03">progression03可将场景1上健身房，场景2自定义等情况放入该key标识</param>
    public void AddProgressionEventWithProgressionStatus(int state, string progression01, string progression02, string progression03, double score = -1.0)
    {
        // Any state other than 1, 2 or 3 is dropped without an error.
        if (state == 1 || state == 2 || state == 3)
        {
            eventManager.Call("addProgressionEventWithProgressionStatus", state, progression01, progression02, progression03, score);
        }
    }

    public void SetCustomDimension(int i, string demension)
    {
        // The index picks which dimension pool to check. Example: i=2 with a value listed in
        // customDimensions02 sends setCustomDimension(2, value), while i=4 leaves flag false and
        // sends nothing.
        bool flag = false;
        if (i == 1)
        {
            flag = IsParamsLegal(demension, statisticsEvent.gameanalytics.customDimensions01);
        }
        else if (i == 2)
        {
            flag = IsParamsLegal(demension, statisticsEvent.gameanalytics.customDimensions02);
        }
        else if (i == 3)
        {
            flag = IsParamsLegal(demension, statisticsEvent.gameanalytics.customDimensions03);
        }
        if (flag)
        {
            eventManager.Call("setCustomDimension", i, demension);
        }
    }
}
