using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A rewarded-video button: a click shows the rewarded ad when one is ready, and the stream emits
/// when its reward arrives.
/// </summary>
public class AdsButtonObservable : MonoBehaviour
{
    public Button adsBtn;

    public IObservable<Unit> RewardObservable()
    {
        return adsBtn.OnClickAsObservable()
            .Where(_ => AdsManager.Instance != null && AdsManager.Instance.IsReady(AdsType.Reward))
            .SelectMany(_ => AdsManager.Instance.AdsStateResutOb(AdsType.Reward)
                .DoOnSubscribe(() => AdsManager.Instance.ShowAd(AdsType.Reward))
                .TakeWhile(t => t.Item1 != AdsState.Closed)
                .Where(t => t.Item2 == AdsResult.Rewarded)
                .Take(1)
                // A failed ad gives no reward but keeps the button working.
                .CatchIgnore())
            .AsUnitObservable();
    }
}
