// Stands in for the native ads SDK class com.privacy.sdk.AdsManager, which AdController reaches through
// AndroidJavaClass. No ad network: units are ready per a setting, and "showing" an ad calls the game's
// listener (a com.privacy.sdk.listener.MessageCallBackListerner proxy) back, one call a frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace NativeSdk
{
    [JavaClass("com.privacy.sdk.AdsManager")]
    public class AdsManager
    {
        const string ListenerInterface = "com.privacy.sdk.listener.MessageCallBackListerner";

        /// <summary>Host side: whether every ad unit reports itself loaded (env GAME_ADS_READY=0 turns it off).</summary>
        public static bool unitsReady = Environment.GetEnvironmentVariable("GAME_ADS_READY") != "0";

        static AdsManager instance;
        AndroidJavaProxy listener;
        readonly Queue<(string method, object[] args)> pending = new Queue<(string, object[])>();

        public static AdsManager getInstance(object context)
        {
            return instance ??= new AdsManager();
        }

        public bool isInitSuccessfull()
        {
            return true;
        }

        public void setMessageCallBackListerner(AndroidJavaProxy proxy)
        {
            if (proxy.interfaceName != ListenerInterface)
            {
                throw new Exception("proxy does not implement " + ListenerInterface + ": " + proxy.interfaceName);
            }
            listener = proxy;
        }

        public bool isRewardedVideoReady(string placementName)
        {
            return unitsReady;
        }

        public bool isInterstitialReady(string placementName)
        {
            return unitsReady;
        }

        public void loadRewardedVideo()
        {
            NativeLog.Add("AdsManager", "loadRewardedVideo");
        }

        public void loadRewardedVideo(string placementName)
        {
            Load("loadRewardedVideo", placementName);
        }

        public void loadInterstitial()
        {
            NativeLog.Add("AdsManager", "loadInterstitial");
        }

        public void loadInterstitial(string placementName)
        {
            Load("loadInterstitial", placementName);
        }

        public void showRewardedVideo(string placementName)
        {
            Show("showRewardedVideo", placementName, true);
        }

        public void showInterstitial(string placementName)
        {
            Show("showInterstitial", placementName, false);
        }

        public void showBanner(string placementName)
        {
            NativeLog.Add("AdsManager", "showBanner", placementName);
        }

        public void removeBanner(string placementName)
        {
            NativeLog.Add("AdsManager", "removeBanner", placementName);
        }

        void Load(string method, string placementName)
        {
            NativeLog.Add("AdsManager", method, placementName);
            if (unitsReady)
            {
                Post("ready", placementName);
            }
        }

        void Show(string method, string placementName, bool rewarded)
        {
            NativeLog.Add("AdsManager", method, placementName);
            if (!unitsReady)
            {
                Post("error", placementName, 3, "No fill");
                return;
            }
            Post("opened", placementName);
            if (rewarded)
            {
                Post("rewared", placementName);
            }
            Post("closed", placementName);
        }

        void Post(string method, params object[] args)
        {
            pending.Enqueue((method, args));
            EngineHost.Ticking -= Deliver;
            EngineHost.Ticking += Deliver;
        }

        // One callback a frame, as the SDK would report over the ad's life.
        void Deliver(float scaledDelta, float unscaledDelta)
        {
            if (pending.Count > 0)
            {
                var (method, args) = pending.Dequeue();
                listener?.Invoke(method, args);
            }
            if (pending.Count == 0)
            {
                EngineHost.Ticking -= Deliver;
            }
        }
    }
}
