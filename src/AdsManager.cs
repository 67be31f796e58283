using System;
using System.Collections;
using com.privacy.sdk;
using UniRx;
using UnityEngine;

/// <summary>
/// Façade over AdController for the game: readiness, showing, the ad's progress as
/// (AdsState, AdsResult) tuples, and a minimum interval between interstitials. Sits with
/// AdController on the persistent root; loads Configs.adConfig as AnalyticSaga loads the event
/// config.
/// </summary>
public class AdsManager : MonoBehaviour
{
    public static AdsManager Instance;
    public BoolValue rewardAdsReadyValue;
    /// <summary>
    /// Set by VIPManager for a subscriber: no interstitials, as if none were ready.
    /// </summary>
    public BoolValue noAdsValue;
    /// <summary>
    /// Seconds that must pass after an interstitial before the next one.
    /// </summary>
    public float interstitialInterval = 30f;

    private readonly Subject<AdMessage> messages = new Subject<AdMessage>();
    private AdController controller;
    private bool isInit;
    private float lastInterstitialTime = float.NegativeInfinity;

    private void Awake()
    {
        if (Instance != null)
        {
            return;
        }
        Instance = this;
        var data = new AdConfig();
        Utility.LoadFromPathWWW(Utility.StreamingPath("runtimeConfig/adConfig")).Subscribe(textData =>
        {
            JsonUtility.FromJsonOverwrite(textData, data);
            Configs.adConfig = data;
        });
    }

    /// <summary>
    /// Waits for the controller's units and native manager, listens to its messages, then
    /// registers the native listener (IsInitSuccessfull does that on its first call, copying the
    /// handlers subscribed so far).
    /// </summary>
    private IEnumerator Start()
    {
        if (Instance != this)
        {
            yield break;
        }
        yield return new WaitUntil(() => AdController.instance != null && AdController.instance.IsAdControllerReady());
        controller = AdController.instance;
        controller.OnAdMessageEvent += OnAdMessage;
        yield return new WaitUntil(() => controller.IsInitSuccessfull());
        isInit = true;
        rewardAdsReadyValue.prop.Value = IsReady(AdsType.Reward);
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    /// <summary>
    /// Native callbacks may come from another thread; the game sees them on the main thread.
    /// </summary>
    private void OnAdMessage(object sender, AdController.MessageCallBackEventArgs e)
    {
        MainThreadDispatcher.Post(_ =>
        {
            messages.OnNext(e.message);
            rewardAdsReadyValue.prop.Value = IsReady(AdsType.Reward);
        }, null);
    }

    /// <summary>
    /// AdsType and AdName differ in numbers and case (Inter_Win / Inter_win): mapped by name.
    /// </summary>
    private static AdName ToAdName(AdsType type)
    {
        AdName name;
        return Enum.TryParse(type.ToString(), true, out name) ? name : AdName.UNKNOWN;
    }

    private AdUnit GetUnit(AdsType type)
    {
        return isInit ? AdController.GetAdUnitFromPlacement(ToAdName(type).ToString()) : null;
    }

    public bool IsReady(AdsType type)
    {
        AdUnit unit = GetUnit(type);
        if (unit == null || (unit.AdType == AdType.INTERSTITIAL && noAdsValue.prop.Value))
        {
            return false;
        }
        switch (unit.AdType)
        {
            case AdType.REWARDVIDEO:
                return controller.IsRewardedVideoReady(unit.name);
            case AdType.INTERSTITIAL:
                return controller.IsInterstitialReady(unit.name);
            default:
                return false;
        }
    }

    public void ShowAd(AdsType type)
    {
        AdUnit unit = GetUnit(type);
        if (unit == null)
        {
            return;
        }
        if (unit.AdType == AdType.REWARDVIDEO)
        {
            controller.ShowRewardedVideo(unit.name);
        }
        else if (unit.AdType == AdType.INTERSTITIAL)
        {
            lastInterstitialTime = Time.realtimeSinceStartup;
            controller.ShowInterstitial(unit.name);
        }
    }

    /// <summary>
    /// Interstitials only once interstitialInterval seconds passed since the last one; rewarded
    /// videos always.
    /// </summary>
    public bool IsOkInterval(AdsType type)
    {
        AdUnit unit = GetUnit(type);
        return unit == null || unit.AdType != AdType.INTERSTITIAL
            || Time.realtimeSinceStartup - lastInterstitialTime >= interstitialInterval;
    }

    /// <summary>
    /// The messages of this ad type's unit as (state, result); a native error ends the stream with
    /// an error.
    /// </summary>
    public IObservable<Tuple<AdsState, AdsResult>> AdsStateResutOb(AdsType type)
    {
        AdName name = ToAdName(type);
        return messages.Where(m => m.adUnit != null && m.adUnit.AdName == name).SelectMany(m =>
            m.action == AdAction.ERROR
                ? Observable.Throw<Tuple<AdsState, AdsResult>>(new Exception(m.errorCode + " " + m.errorMessage))
                : Observable.Return(ToStateResult(m.action)));
    }

    private static Tuple<AdsState, AdsResult> ToStateResult(AdAction action)
    {
        switch (action)
        {
            case AdAction.READY:
                return Tuple.Create(AdsState.Loaded, AdsResult.newRound);
            case AdAction.OPENED:
                return Tuple.Create(AdsState.Opened, AdsResult.Shown);
            case AdAction.REWARDED:
                return Tuple.Create(AdsState.Started, AdsResult.Rewarded);
            case AdAction.CLOSED:
                return Tuple.Create(AdsState.Closed, AdsResult.Shown);
            default:
                return Tuple.Create(AdsState.Started, AdsResult.Shown);
        }
    }
}
