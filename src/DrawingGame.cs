/*
 * Drives the in-level HUD of a drawing level: pause, restart, shop and super pack buttons, the
 * level label and hint text, the ink bar and two star images. Ink use flows from lineInkCountValue
 * through ShowStarUpdate, which sets the stars and writes inkPercentValue; that value's
 * subscription redraws the bar. Changes of sceneControl.gameStatus decide the ending: a loss waits
 * three seconds and restarts, and a win opens the victory view. A restart may first show an
 * interstitial ad and goes on when the ad closes or its stream fails.
 */
using System;
using System.Collections;
using DG.Tweening;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Saga;

public class DrawingGame : MonoBehaviour
{
    [Header("Status")]
    public SceneControl sceneControl;
    public LevelDataValue levelDataValue;
    public FloatValue lineInkCountValue;
    public FloatValue inkPercentValue;
    public GameCfg gameCfg;
    public BoolValue isDrawing;

    [Header("UI Element")]
    public Button pause_btn;
    public Button restart_btn;
    public Button hint_btn;
    public Button skinShopButton;
    public Button noADS_btn;
    public Text level_txt;
    public Text hintText;
    public Image[] stars;
    public Image inkRange;
    public Text inkCurrent;
    public GameObject hintJumpIn;
    /// <summary>
    /// Shop and super pack clicks pass only while the state is InLevel. lineInkCountValue is reset
    /// to 0 after its subscription, so a leftover value from a previous level reaches
    /// ShowStarUpdate. Each Awake also adds one to RestartCount in PlayerPrefs.
    /// </summary>
    private void Awake()
    {
        pause_btn.OnClickAsObservable().ThrottleFirst(TimeSpan.FromSeconds(0.5)).Subscribe(_ =>
        {
            OnPauseClick();
        }).AddTo(this);
        restart_btn.OnClickAsObservable().ThrottleFirst(TimeSpan.FromSeconds(0.5)).Subscribe(_ =>
        {
            RestartGameFunction(AdsType.Inter_restart);
        }).AddTo(this);
        noADS_btn.OnClickAsObservable().Where(_ => sceneControl.gameStatus.gameState.Value == GameState.InLevel).
            ThrottleFirst(TimeSpan.FromSeconds(0.5)).Subscribe(_ =>
        {
            GoToSuperPackView();
        }).AddTo(this);
        skinShopButton.OnClickAsObservable().Where(_ => sceneControl.gameStatus.gameState.Value == GameState.InLevel).
            ThrottleFirst(TimeSpan.FromSeconds(0.5)).Subscribe(_ =>
            {
                OnSkinShopClick();
            }).AddTo(this);
        inkPercentValue.prop.Subscribe(p => InkUpdate(p)).AddTo(this);
        var levelUIID = DataManager.Instance.levelIDModel.GetLevelUIID(levelDataValue.prop.Value.levelID);
        level_txt.text = "LEVEL " + levelUIID;
        sceneControl.gameStatus.turnState.Where(t=>t==TurnState.idle).Subscribe(_ =>
        {
            ShowHintText(levelUIID);
        }).AddTo(this);

        var levelData = levelDataValue.prop.Value;
        lineInkCountValue.prop.Subscribe(l => ShowStarUpdate(l, levelData)).AddTo(this);
        lineInkCountValue.prop.Value = 0f;
        
        // Skip(1) drops the first true. If no further true arrives within
        // gameCfg.hintJumpInShowTime seconds, Timeout ends the stream with an error and the error
        // handler shows the hint prompt; each true in time restarts the window.
        isDrawing.prop.Where(b => b == true).Skip(1)  //跳过第一次isDrawing=true状态
            .Timeout(TimeSpan.FromSeconds(gameCfg.hintJumpInShowTime)).Subscribe(_ =>{},ex=>
        {
            ShowHintJumpIn();
        }).AddTo(this);

        sceneControl.gameStatus.gameState.Subscribe(s => OnGameStateChange(s)).AddTo(this);

        int restartCount = PlayerPrefs.GetInt("RestartCount", 0);
        PlayerPrefs.SetInt("RestartCount", restartCount + 1);
    }

    private void GoToSuperPackView()
    {
        sceneControl.gameStatus.gameState.Value = GameState.InLevelShop;
        sceneControl.viewValue.SetView(ViewType.SuperPackPopUpView);
    }

    private void OnSkinShopClick()
    {
        sceneControl.gameStatus.gameState.Value = GameState.InLevelShop;
        sceneControl.viewValue.SetView(ViewType.SkinShopView);
    }

    private void OnEnable()
    {
        // In the editor the hint button is left as it is; elsewhere it is hidden below its unlock
        // level.
        if (EditorRoot.Instance == null)
            UnLockButton(hint_btn, gameCfg.hintButtonUnlockLevel);
        UnLockButton(skinShopButton, gameCfg.skinShopButtonUnlockLevel);
        UnLockButton(noADS_btn, gameCfg.noADSButtonUnlockLevel);
    }

    private void OnGameStateChange(GameState s)
    {
        if (s == GameState.EndLosePause)
        {
            StartCoroutine(CountDownToRestart());
        }
        else if (s == GameState.EndWin)
        {
            sceneControl.viewValue.SetView(ViewType.VictoryView);
        }
    }
    
    private void OnPauseClick()
    {
        // Outside the level editor, pause opens the pause view; from the editor, it returns to the
        // LevelEditor scene.
        if (EditorRoot.Instance == null)
        {
            sceneControl.gameStatus.gameState.Value = GameState.InLevelPause;
            sceneControl.viewValue.SetView(ViewType.PauseView);
        }
        else
        {
            sceneControl.SwitchScene("LevelEditor", ViewType.NullView, false);
        }
    }

    /// <summary>
    /// Shows the interstitial only when AdsManager exists and reports both interval and readiness
    /// as fine. The restart then waits for the first Closed state, and an error on that stream
    /// restarts too; otherwise it restarts after 0.3 seconds.
    /// </summary>
    public void RestartGameFunction(AdsType adsType)
    {
        if (AdsManager.Instance != null && AdsManager.Instance.IsOkInterval(adsType) && AdsManager.Instance.IsReady(adsType))
        {
            // The listener is set up before ShowAd is called.
            AdsManager.Instance.AdsStateResutOb(adsType).First(t => t.Item1 == AdsState.Closed).Subscribe(t =>
            {
                RestartGameEnter();
            }, ex => RestartGameEnter()).AddTo(this);
            AdsManager.Instance.ShowAd(adsType);
        }
        else
        {
            Observable.Timer(TimeSpan.FromSeconds(0.3f)).Subscribe(_ =>
            {
                RestartGameEnter();
            }).AddTo(this);
        }
    }

    private void RestartGameEnter()
    {
        // Restarts only when a main or editor root exists, and reports the level to analytics as a
        // loss.
        if (MainManager.Instance != null || EditorRoot.Instance != null)
        {
            sceneControl.RestartGame();
            Debug.Log("restart game----");
            if (AnalyticSaga.Instance != null)
            {
                AnalyticSaga.Instance.OnLevelLose(levelDataValue.prop.Value.levelID);
            }
        }
    }

    /// <summary>
    /// Started on EndLosePause; after three seconds, it restarts using the fail interstitial.
    /// </summary>
    public IEnumerator CountDownToRestart()
    {
        yield return new WaitForSeconds(3);
        RestartGameFunction(AdsType.Inter_fail);
    }

    public void InkUpdate(float curInkPercent)
    {
        if (null != inkRange)
        {
            inkRange.fillAmount = curInkPercent;
            // Shown as a whole percent: 0.456 gives 45%, and negative values show as 0%.
            inkCurrent.text = string.Format("{0}%", Mathf.Max(0, (int)(curInkPercent * 100)));
        }
    }
    /// <summary>
    /// Scales the ink by GameConst.inkScoreRatio and keeps star i lit while that score is below
    /// starScore[i], checking only the first two stars. It needs at least two thresholds and two
    /// star images.
    /// </summary>
    public void ShowStarUpdate(float lineInkCount, LevelData leveldata)
    {
        if (leveldata == null || stars == null || leveldata.starScore.Count < 2)
        {
            return;
        }

        var lineCount = lineInkCount * GameConst.inkScoreRatio;
        for (int i = 0; i < 2; ++i)
        {
            stars[i].enabled = (lineCount < leveldata.starScore[i]);
        }
        //Score
        inkPercentValue.prop.Value = ComputeInkPercent(lineCount, leveldata);
    }

    /// <summary>
    /// Share of the level's limitLength still left, clamped to 0..1; with limitLength 200 and a
    /// score of 50, it returns 0.75.
    /// </summary>
    private float ComputeInkPercent(float lineCount, LevelData levelData)
    {
        return Mathf.Clamp01(1f - lineCount / levelData.limitLength);
    }

    /// <summary>
    /// The prompt appears only if the hint button is enabled, which UnLockButton turns off below
    /// the unlock level.
    /// </summary>
    private void ShowHintJumpIn()
    {
        if (hint_btn.enabled)
        {
            hintJumpIn.SetActive(true);
        }
    }

    /// <summary>
    /// Below the unlock level, the button is shrunk to zero scale and its Button component
    /// disabled; at or above it, nothing changes.
    /// </summary>
    private void UnLockButton(Button unlockButton, int unlockLevel)
    {
        if (DataManager.Instance.dataStore.level < unlockLevel)
        {
            unlockButton.transform.localScale = Vector3.zero;
            unlockButton.enabled = false;
        }
    }

    private void ShowHintText(int LevelUIID)
    {
        hintText.text = gameCfg.HintGuidStr(LevelUIID);
    }

    /// <summary>
    /// Saves the level being played when this HUD is destroyed.
    /// </summary>
    private void OnDestroy()
    {
        DataManager.Instance.dataStore.SaveLastPlayLevel(levelDataValue.prop.Value.levelID);
    }
}
