/*
 * Picks how the hint button is paid for (Free, VIP, Video or Gold), shows the matching icon and
 * acts on clicks. The state is judged in Awake and again whenever reward-ad readiness changes. On
 * guide-hint levels, or when gameStatus.hasHint is already set, clicks are only reported, and the
 * hint fires each time the turn state becomes idle. Buying a hint sets hasHint and switches to the
 * Game scene, so an Awake that runs after that takes the guide path.
 */
using DG.Tweening;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 显示提示 按钮状态
/// </summary>
public class HintShowStatus : MonoBehaviour
{
    public LevelDataValue levelDataValue;

    public IntValue playerGold;

    public Button hint_btn;

    public Text subGoldText;

    public Image[] hintButtonImage;

    public BoolValue vipValue;

    public SceneControl sceneControl;

    public GameCfg gameCfg;

    public GameStatus gameStatus;

    public BoolValue rewardAdsReadyValue;

    private ShowStatus showState;

    private IntValue freeHintTimes;

    private void Awake()
    {
        var levelUIID = DataManager.Instance.levelIDModel.GetLevelUIID(levelDataValue.prop.Value.levelID);
        var rewardAdsReady = rewardAdsReadyValue.prop.Value;
        // hasHint is read once here, so the readiness subscription below keeps passing this same
        // value.
        var hasHint = gameStatus.hasHint.Value;

        JudgeShowState(levelUIID, rewardAdsReady, hasHint);

        rewardAdsReadyValue.prop.Subscribe(isReady => { JudgeShowState(levelUIID, isReady, hasHint); })
        .AddTo(this);

        // This is added before the guide check, so every click is reported on both paths.
        hint_btn.OnClickAsObservable().Subscribe(_ =>
        {
            ReportHintClick();
        }).AddTo(this);

        if (gameCfg.IsGuideHint(levelUIID) || gameStatus.hasHint.Value)
        {
            sceneControl.gameStatus.turnState
                .Where(t => t == TurnState.idle)
                .Subscribe(_ => ShowGuideHintText())
                .AddTo(this);

            return;
        }
        
        hint_btn.OnClickAsObservable()
            .Subscribe(_ => OnHintClick(), ex => { })
            .AddTo(this);
    }

    public void JudgeShowState(int levelUIID, bool rewardAdsReady, bool hasHint)
    {
        // Earlier branches win. A level at or below the remote free-level count, a guide level or
        // an owned hint is Free even for a VIP, so level 3 with a count of 5 is Free. Next comes
        // VIP while hint times are left, then Video when AdsManager has a reward ad ready, and
        // otherwise Gold.
        if (levelUIID <= DataManager.Instance.remoteAdCfg.ad_rv_hint_free_levels 
            || gameCfg.IsGuideHint(levelUIID) 
            || hasHint) {
            showState = ShowStatus.Free;
        } else if (vipValue.prop.Value && DataManager.Instance.loginStore.VIPHintTimes > 0)
        {
            showState = ShowStatus.VIP;
        } else if (AdsManager.Instance != null && AdsManager.Instance.IsReady(AdsType.Reward))
        {
            showState = ShowStatus.Video;
        } else {
            showState = ShowStatus.Gold;
        }

        if (EditorRoot.Instance != null)
        {
            showState = ShowStatus.Free;
        }

        ChangeButtonImage();
        // Once a hint is owned, the button stops taking clicks.
        hint_btn.enabled = !hasHint;
    }

    private void OnHintClick()
    {
        
        switch (showState)
        {
            case ShowStatus.Free:
                ShowHint();
                break;

            case ShowStatus.Gold:
                ShowHintAfterPayGold();
                break;

            case ShowStatus.VIP:
                ShowHintByVIP();
                break;
        }
    }

    private void ReportHintClick()
    {
        if (AnalyticSaga.Instance != null)
        {
            AnalyticSaga.Instance.NormalLevelHintClickOnce(levelDataValue.prop.Value.levelID);
        }
        
        switch (showState)
        {
            case ShowStatus.Free:
                if (AnalyticSaga.Instance != null)
                {
                    AnalyticSaga.Instance.FreeHintButtonOnClick(levelDataValue.prop.Value.levelID);
                }

                break;

            case ShowStatus.Video:
                if (AnalyticSaga.Instance != null)
                {
                    AnalyticSaga.Instance.VideoHintButtonOnClick(levelDataValue.prop.Value.levelID);
                }

                break;
        }
    }
    private void ShowHint()
    {
        hint_btn.enabled = false;
        gameStatus.hasHint.Value = true;
        sceneControl.SwitchScene("Game", ViewType.DrawingGame, true);
    }

    private void ShowHintAfterPayGold()
    {
        // With a cost of 30, 100 gold becomes 70 and the hint is shown; 25 gold opens the shop
        // instead and nothing is spent.
        if (playerGold.prop.Value >= gameCfg.hintCostCoins)
        {
            // Gold is taken from the stored data and from playerGold alike, so the saved amount
            // and the shown value stay equal.
            DataManager.Instance.dataStore.AddGold(-gameCfg.hintCostCoins);
            playerGold.prop.Value -= gameCfg.hintCostCoins;
            TextFade();
            ShowHint();

            if (AnalyticSaga.Instance != null)
            {
                AnalyticSaga.Instance.HintBoughtByCoin();
                AnalyticSaga.Instance.OnCoinCost(gameCfg.hintCostCoins);
            }
        } else
        {
            sceneControl.viewValue.SetView(ViewType.ShopView);
        }
    }

    private void ShowHintByVIP()
    {
        DataManager.Instance.loginStore.SubVIPHintTimes();
        ShowHint();
    }

    private void ChangeButtonImage()
    {
        for (int i = 0; i < hintButtonImage.Length; i++)
        {
            hintButtonImage[i].gameObject.SetActive(false);
        }

        // Icons are used only when exactly two are given: index 0 for Video and 1 for Gold. Free
        // and VIP leave both hidden.
        if (hintButtonImage.Length == 2)
        {
            switch (showState)
            {
                case ShowStatus.Video:
                    hintButtonImage[0].gameObject.SetActive(true);
                    break;

                case ShowStatus.Gold:
                    hintButtonImage[1].gameObject.SetActive(true);
                    break;
            }
        } 
    }

    private void ShowGuideHintText()
    {
        hint_btn.enabled = false;

        if (HintTools.Instance != null)
        {
            HintTools.Instance.OnHintClick();
        }

        // Clearing the flag means a later Awake takes the guide path only on a guide level.
        gameStatus.hasHint.Value = false;
    }

    private void TextFade()
    {
        // Shows the cost as a negative, such as -30, and fades it out over 4 seconds.
        subGoldText.text = "-" + gameCfg.hintCostCoins;
        subGoldText.DOFade(0, 4).SetLoops(1, LoopType.Yoyo);
    }
}
