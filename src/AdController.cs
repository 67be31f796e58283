/*
 * Wraps the Android ad SDK for Unity. Start fetches the Java AdsManager singleton for the current
 * activity, then waits for Configs.adConfig and flattens the units of all its networks into one
 * static list. That list maps placement names back to AdUnit objects. Each public ad method first
 * checks that the manager exists, then forwards the placement name to the matching Java method.
 * SDK messages come back through MessageCallBackListener, a Java proxy attached by the first
 * IsInitSuccessfull call. It turns each callback into an AdMessage and raises the OnAdMessageEvent
 * handlers that were subscribed at the moment the proxy was made.
 */
using System;
using System.Collections.Generic;
using com.privacy.sdk;
using UnityEngine;
using UnityEngine.UI;

public class AdController : MonoBehaviour
{
    private AndroidJavaObject adsManager;
    public static AdController instance;

    /// <summary>
    /// Static, so every AdController shares it; InitAdUnits rebuilds it wholesale, so it only holds
    /// units from the latest config.
    /// </summary>
    private static List<AdUnit> adUnits = new List<AdUnit>();

    /// <summary>
    /// Fully qualified name of the Java interface the proxy implements; the SDK calls the proxy's
    /// methods by these names.
    /// </summary>
    private static string messageCallBackListenerClassName = "com.privacy.sdk.listener.MessageCallBackListerner";

    public event EventHandler<MessageCallBackEventArgs> OnAdMessageEvent;

    /// <summary>
    /// Set only once the proxy has been handed to the SDK, so IsInitSuccessfull attaches the
    /// listener on its first pass and then skips that step.
    /// </summary>
    public bool messageListenerAdded;

    // Use this for initialization
    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        using (AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        using (AndroidJavaObject context = unity.GetStatic<AndroidJavaObject>("currentActivity"))
        using (var adsManagerClass = new AndroidJavaClass("com.privacy.sdk.AdsManager"))
        {
            // Every SDK wrapper below calls through this reference; until it is set, CheckParam
            // throws.
            adsManager = adsManagerClass.CallStatic<AndroidJavaObject>("getInstance", context);
        }
        // The coroutine waits until Configs.adConfig is assigned elsewhere, so the unit list stays
        // empty and IsAdControllerReady stays false until then.
        StartCoroutine(Configs.AdConfigInit(() =>
        {
            InitAdUnits(Configs.adConfig);
        }));
    }

    public bool IsAdControllerReady()
    {
        // Ready only when both the unit list and the Java manager exist; a config with no units
        // keeps this false.
        return adUnits.Count > 0 && null != adsManager;
    }

    public static void InitAdUnits(AdConfig adConfig)
    {
        // Clearing first means a second call replaces the list instead of appending, so no unit is
        // listed twice. Example: two networks with 2 and 3 units give a list of 5, in network
        // order.
        adUnits.Clear();
        foreach (AdNetwork an in adConfig.ads)
        {
            foreach (AdUnit u in an.units)
            {
                adUnits.Add(u);

            }
        }
    }

    private static void gc()
    {
        InitAdUnits(Configs.adConfig);
    }

    public static AdUnit GetAdUnitFromPlacement(string placement)
    {
        // Throws instead of returning null while the list is empty, so an SDK callback that
        // arrives before the config loads raises an exception instead of an event.
        if (null == adUnits || adUnits.Count == 0)
        {
            throw new Exception("AdController adUnits's Count can't be ZORE");
        }
        // Linear search with an exact, case-sensitive match. When names repeat, the first unit
        // with that name wins; an unknown placement returns null.
        foreach (var ad in adUnits)
        {
            if (ad.name.Equals(placement))
            {
                return ad;
            }
        }
        return null;
    }

    private void CheckParam()
    {
        // Guard that every SDK wrapper runs before its Java call.
        if (null == adsManager)
        {
            throw new Exception("AdController's adsManager can't be null");
        }
    }

    public bool IsRewardedVideoReady(String placementName)
    {
        CheckParam();
        return adsManager.Call<bool>("isRewardedVideoReady", placementName);
    }

    public void LoadRewardedVideo()
    {
        CheckParam();
        adsManager.Call("loadRewardedVideo");
    }

    public void LoadRewardedVideo(string placementName)
    {
        CheckParam();
        adsManager.Call("loadRewardedVideo", placementName);
    }

    //展示视频接口,广告加载时候开启此接口
    public void ShowRewardedVideo(String placementName)
    {
        CheckParam();
        adsManager.Call("showRewardedVideo", placementName);
    }

    public bool IsInterstitialReady(String placementName)
    {
        CheckParam();
        return adsManager.Call<bool>("isInterstitialReady", placementName);
    }

    public void LoadInterstitial()
    {
        CheckParam();
        adsManager.Call("loadInterstitial");
    }

    public void LoadInterstitial(string placementName)
    {
        CheckParam();
        adsManager.Call("loadInterstitial", placementName);
    }

    public void ShowInterstitial(String placementName)
    {
        CheckParam();
        adsManager.Call("showInterstitial", placementName);
    }

    public void ShowBanner(String placementName)
    {
        CheckParam();
        adsManager.Call("showBanner", placementName);
    }

    public void RemoveBanner(string placementName)
    {
        CheckParam();
        adsManager.Call("removeBanner", placementName);
    }

    public bool IsInitSuccessfull()
    {
        CheckParam();
        // The listener is attached here, not in Start, so code must subscribe to OnAdMessageEvent
        // before the first call that reaches this line.
        if (!messageListenerAdded)
        {
            InitMessageCallBackListener();
        }
        return adsManager.Call<bool>("isInitSuccessfull");
    }

    private void InitMessageCallBackListener()
    {
        // Passes the delegate value as it is right now; handlers added to OnAdMessageEvent later
        // are not seen by this proxy.
        MessageCallBackListener callback = new MessageCallBackListener(OnAdMessageEvent);
        if (null != adsManager)
        {
            Debug.Log("adsManager is not null");
            adsManager.Call("setMessageCallBackListerner", callback);
            messageListenerAdded = true;
        }
        else
        {
            Debug.Log("adsManager is null");
        }
    }

    /// <summary>
    /// Proxy whose method names match the Java listener's. Each method maps its callback to an
    /// AdAction, looks up the unit by placement name, and raises nothing when no handler was
    /// captured.
    /// </summary>
    public class MessageCallBackListener : AndroidJavaProxy
    {
        public MessageCallBackListener(EventHandler<MessageCallBackEventArgs> OnAdMessageCallBackEvent) : base(messageCallBackListenerClassName)
        {
            this.OnAdMessageCallBackEvent = OnAdMessageCallBackEvent;
        }

        public event EventHandler<MessageCallBackEventArgs> OnAdMessageCallBackEvent;

        public void ready(string placementName)
        {
            if (null != OnAdMessageCallBackEvent)
            {
                OnAdMessageCallBackEvent(this, new MessageCallBackEventArgs(AdAction.READY, AdController.GetAdUnitFromPlacement(placementName)));
            }
        }

        public void shown(string placementName)
        {
            if (null != OnAdMessageCallBackEvent)
            {
                OnAdMessageCallBackEvent(this, new MessageCallBackEventArgs(AdAction.SHOWN, AdController.GetAdUnitFromPlacement(placementName)));
            }
        }

        public void opened(string placementName)
        {
            if (null != OnAdMessageCallBackEvent)
            {
                OnAdMessageCallBackEvent(this, new MessageCallBackEventArgs(AdAction.OPENED, AdController.GetAdUnitFromPlacement(placementName)));
            }
        }

        public void closed(string placementName)
        {
            if (null != OnAdMessageCallBackEvent)
            {
                OnAdMessageCallBackEvent(this, new MessageCallBackEventArgs(AdAction.CLOSED, AdController.GetAdUnitFromPlacement(placementName)));
            }
        }

        /// <summary>
        /// Only this callback carries the SDK's error code and message; the others use the defaults
        /// 0 and an empty string.
        /// </summary>
        public void error(string placementName, int errorCode, string errorMessage)
        {
            if (null != OnAdMessageCallBackEvent)
            {
                OnAdMessageCallBackEvent(this, new MessageCallBackEventArgs(AdAction.ERROR, AdController.GetAdUnitFromPlacement(placementName), errorCode, errorMessage));
            }
        }

        public void rewared(string placementName)
        {
            if (null != OnAdMessageCallBackEvent)
            {
                OnAdMessageCallBackEvent(this, new MessageCallBackEventArgs(AdAction.REWARDED, AdController.GetAdUnitFromPlacement(placementName)));
            }
        }
    }

    public class MessageCallBackEventArgs : EventArgs
    {
        public MessageCallBackEventArgs(AdMessage message)
        {
            this.message = message;
        }

        /// <summary>
        /// Builds the AdMessage itself, so callers need not create one. errorCode and errorMessage
        /// default to 0 and an empty string for actions that are not errors.
        /// </summary>
        public MessageCallBackEventArgs(AdAction action, AdUnit adUnit, int errorCode = 0, string errorMessage = "")
        {
            this.message = new AdMessage(action, adUnit, errorCode, errorMessage);
        }

        public AdMessage message { get; private set; }
    }
}
