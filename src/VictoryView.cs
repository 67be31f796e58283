/*
 * Runs the win screen. Start turns the ink used into a score, saves it, counts the ink-left and
 * record percentages up, and starts WinReward. WinReward plays the stars and their sounds, picks
 * at most one reward button, then shows the next button and maybe the rate-us view. Awake wires
 * the buttons, each throttled to one click per half second, and OnEnable wires the rewarded-ad
 * results, which end on disable. Next and restart both go through RestartGameFunction, which may
 * show an interstitial before changing scene.
 */
using System;
using DG.Tweening;
using Newtonsoft.Json.Linq;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// 胜利界面，战胜curLevel，解锁nextLevel
/// </summary>
public class VictoryView : MonoBehaviour
{
    [Header("status")] public SceneControl sceneControl;

    public LevelDataList levelDataList;

    public LevelDataValue levelDataValue;

    public LevelIDModel levelIDModel;

    public FloatValue lineInkCountValue;

    public GameCfg gameCfg;

    [Header("UI Items")] public Button next_btn;

    public Button videoRoller_btn;
    public Button freeRoller_btn;

    public AdsButtonObservable getCoinButton;

    public Button back_btn;

    public Button restart_btn;

    /// <summary>
    /// 显示星级
    /// </summary>
    public GameObject[] stars;

    /// <summary>
    /// The mask is shown 1.2 seconds after the free spin button and hidden again when that button
    /// is clicked.
    /// </summary>
    public GameObject unavailableMask;

    public VictoryWords words;

    public AudioSource[] rewardSound;

    public ParticleSystem[] starSpreads;
    public ParticleSystem spread;
    public DOTweenAnimation newRecord;
    public Text inkLeftPercentText;
    public Text recordPercentText;


    private void Awake()
    {
        next_btn.OnClickAsObservable()
            .ThrottleFirst(TimeSpan.FromSeconds(0.5f))
            .Subscribe(_ =>
            {
                OnNextClick();
            })
            .AddTo(this);

        restart_btn.OnClickAsObservable()
            .ThrottleFirst(TimeSpan.FromSeconds(0.5f))
            .Subscribe(_ =>
            {
                RestartGameFunction(AdsType.Inter_restart);
            })
            .AddTo(this);

        back_btn.OnClickAsObservable()
            .ThrottleFirst(TimeSpan.FromSeconds(0.5f))
            .Subscribe(_ =>
            {
                OnBackClick();
            })
            .AddTo(this);

        // This click only reports; the roller opens from the reward subscription in OnEnable once
        // the ad pays.
        videoRoller_btn.OnClickAsObservable()
            .ThrottleFirst(TimeSpan.FromSeconds(0.5f))
            .Subscribe(_ => { GoToLuckyRollerView(); })
            .AddTo(this);

        freeRoller_btn.OnClickAsObservable()
            .ThrottleFirst(TimeSpan.FromSeconds(0.5f))
            .Subscribe(_ =>
            {
                // The free spin button and the mask hide after use, so the free spin is taken
                // once.
                GoToFreeLuckyRollerView();
                freeRoller_btn.gameObject.SetActive(false);
                unavailableMask.SetActive(false);
            })
            .AddTo(this);

        getCoinButton.adsBtn.OnClickAsObservable()
        .ThrottleFirst(TimeSpan.FromSeconds(0.5f))
        .Subscribe(_ => { GetCoinButtonOnClick();})
        .AddTo(this);
    }

    private void OnEnable()
    {
        // TakeUntilDisable completes the stream when the view is disabled, and completion hides
        // the coin button, so the button also hides on disable. Subscribing in OnEnable gives a
        // fresh subscription each time the view is shown.
        getCoinButton.RewardObservable().TakeUntilDisable(this)
        .Subscribe(_=>{ }, ()=>getCoinButton.gameObject.SetActive(false))
        .AddTo(this);
        // The video spin opens the roller once its rewarded ad pays.
        videoRoller_btn.GetComponent<AdsButtonObservable>().RewardObservable().TakeUntilDisable(this)
        .Subscribe(_ => sceneControl.viewValue.SetView(ViewType.LuckyRollerView))
        .AddTo(this);
     }

    void GetCoinButtonOnClick()
    {
        if (AnalyticSaga.Instance != null)
        {
            AnalyticSaga.Instance.VictoryGetCoinButtonOnClick();
        }
    }
   
    void GoToFreeLuckyRollerView()
    {
        sceneControl.viewValue.SetView(ViewType.LuckyRollerView);
        if (AnalyticSaga.Instance != null)
        {
            AnalyticSaga.Instance.VictorySpinButtonOnClick();
        }
    }

    void GoToLuckyRollerView()
    {
        if (AnalyticSaga.Instance != null)
        {
            AnalyticSaga.Instance.VictorySpinButtonOnClick();
        }
    }

    private void OpenShopView()
    {
        sceneControl.viewValue.SetView(ViewType.ShopView);
    }

    private void Start()
    {
        var levelData = levelDataValue.prop.Value;
        // Mathf.RoundToInt rounds halves to the even integer, so a product of 12.5 gives 12.
        var inkUsed = Mathf.RoundToInt(lineInkCountValue.prop.Value * GameConst.inkScoreRatio);
        InitScoreRecord(levelData, inkUsed);
    }

    void InitScoreRecord(Saga.LevelData levelData, int inkUsed)
    {
        // The old score is read before this one is saved, so the record shown is the one this win
        // may beat.
        int oldScore = DataManager.Instance.starStore.GetInkUsed(levelData.levelID);
        DataManager.Instance.starStore.SaveScore(levelData.levelID, inkUsed);
        var percent = levelData.InkPercent(inkUsed);
        // Ink left counts up over 1 second and the record over 0.8 seconds, so the record finishes
        // first and can then be replaced.
        DOTween.To((v) => SetPercentText(inkLeftPercentText, v), 0, percent, 1.0f);

        var recordpercent = levelData.InkPercent(oldScore);
        DOTween.To(v => SetPercentText(recordPercentText, v), 0, recordpercent, 0.8f)
        .OnComplete(() =>
        {
            // Only a strictly higher percentage counts as a new record; an equal one leaves the
            // old text and skips the animation.
            if (percent > recordpercent)
            {
                newRecord.DORestart();
                SetPercentText(recordPercentText, percent);
            }

        });

        var numStar = levelData.Ink2Star(inkUsed);
        StartCoroutine(WinReward(numStar));
    }

    void SetPercentText(Text textObj, float value)
    {
        // The format multiplies by 100 and rounds to a whole percent, so 0.456 shows as 46%.
        textObj.text = string.Format("{0:0%}", value);
    }
    void OnNextClick()
    {
        var currentLevelID = levelDataValue.prop.Value.levelID;
        var nextLevelID = levelIDModel.NextLevelID(currentLevelID);
        // The shared level value is replaced before the scene change that RestartGameEnter makes.
        levelDataValue.prop.Value = levelDataList.GetLevelData(nextLevelID);

        if (AnalyticSaga.Instance != null)
        {
            AnalyticSaga.Instance.EnterNormalLevel(nextLevelID);
            if (DataManager.Instance.starStore.IsLevelFirstEnter(nextLevelID))
            {
                AnalyticSaga.Instance.FirstEnterNormalLevel((nextLevelID));
            }
        }

        // Any type other than Inter_restart makes RestartGameEnter switch to the Game scene rather
        // than restart.
        RestartGameFunction(AdsType.Inter_Win);
    }

    /// <summary>
    /// 重新开始当前游戏
    /// </summary>
    public void RestartGameFunction(AdsType adsType)
    {
        // An interstitial is shown only when its interval allows and it is loaded. The close
        // subscription is made before ShowAd, so the Closed state cannot be missed. First takes
        // only that one event, and an error also continues into the game. Without an ad, the game
        // continues after 0.3 seconds.
        if (AdsManager.Instance != null && AdsManager.Instance.IsOkInterval(adsType) &&
            AdsManager.Instance.IsReady(adsType))
        {
            AdsManager.Instance.AdsStateResutOb(adsType)
                .First(t => t.Item1 == AdsState.Closed)
                .Subscribe(t => { RestartGameEnter(adsType); }, ex => { RestartGameEnter(adsType); })
                .AddTo(this);

            AdsManager.Instance.ShowAd(adsType);
        }
        else
        {
            Observable.Timer(TimeSpan.FromSeconds(0.3f))
                .Subscribe(_ => { RestartGameEnter(adsType); })
                .AddTo(this);
        }
    }

    private void RestartGameEnter(AdsType adsType)
    {
        if (GameObject.FindWithTag("Audio") != null)
            GameObject.FindWithTag("Audio").transform.GetChild(1).GetComponent<AudioSource>().Play();
        // With neither MainManager nor EditorRoot present, no scene change happens.
        if (MainManager.Instance != null || EditorRoot.Instance != null)
        {
            if (adsType == AdsType.Inter_restart)
            {
                sceneControl.RestartGame();
            }
            else
            {
                sceneControl.SwitchScene("Game", ViewType.DrawingGame, false);
            }
        }
    }

    /// <summary>
    /// 返回章节菜单
    /// </summary>
    private void OnBackClick()
    {
        if (EditorRoot.Instance != null)
        {
            sceneControl.SwitchScene("LevelEditor", ViewType.NullView, false);
            return;
        }

        // This needs an object tagged Audio with at least two children.
        GameObject.FindWithTag("Audio").transform.GetChild(1).GetComponent<AudioSource>().Play();
        sceneControl.gameStatus.gameState.Value = GameState.BeforeGame;
        sceneControl.SwitchScene("Menu", ViewType.ChooseChapterView, false);
    }
    /// <summary>
    /// 展示星级动画
    /// </summary>
    /// <param name="numStar"></param>
    /// <returns></returns>
    System.Collections.IEnumerator WinReward(int numStar)
    {
        ShowStars(numStar);
        // For three stars, the sounds play at 0.2, 0.65 and 1.1 seconds in real time, unaffected
        // by timeScale. In scaled time, the reward button follows 0.5 seconds later, the next
        // button 1 second after that, and the rate-us check 1 second later.
        yield return new WaitForSecondsRealtime(0.2f);
        rewardSound[0].Play();
        // This needs numStar of at least 1 and as many reward sounds as stars.
        for (int i = 0; i != numStar - 1; i++)
        {
            yield return new WaitForSecondsRealtime(0.45f);
            rewardSound[i + 1].Play();
        }
        // The extra spread effect plays only for a full three stars.
        if (numStar == 3)
        {
            spread.Play();
        }
        yield return new WaitForSeconds(0.5f);
        ChooseRewardButton();
        yield return new WaitForSeconds(1f);
        next_btn.gameObject.SetActive(true);
        yield return new WaitForSeconds(1f);
        ShowRateUsView();
    }
    
    private void ShowStars(int numStar)
    {

        // stars and starSpreads need at least numStar entries.
        for (int i = 0; i != numStar; i++)
        {
            stars[i].SetActive(true);
            stars[i].GetComponent<DOTweenAnimation>().DORestart();
            starSpreads[i].Play();
        }
        words.Init(numStar);
    }

    void ChooseRewardButton()
    {
        System.Random randButton = new System.Random();
        //按概率选择
        double buttonRoll = randButton.NextDouble();
        var levelUIID = levelIDModel.GetLevelUIID(DataManager.Instance.dataStore.level) - 1;
        var spinRate = DataManager.Instance.remoteAdCfg.ad_rv_winlose_win_spin;
        var coinRate = DataManager.Instance.remoteAdCfg.ad_rv_winlose_win_coin;
        var noThingRate = DataManager.Instance.remoteAdCfg.ad_rv_winlose_win_nothing;
        // The three remote rates are weights: the roll picks spin in the first share, coin in the
        // next and nothing in the rest. A zero sum is replaced by 1, so with all rates at 0 both
        // bands are empty and no button shows.
        var rateSum = spinRate + coinRate + noThingRate;
        rateSum = rateSum > 0 ? rateSum : 1;
        // Special levels skip the roll; CheckSpecialLevel may show its own button.
        if (CheckSpecialLevel(levelUIID) == false)
        {
            if (0 <= buttonRoll && buttonRoll < spinRate / rateSum)//触发turn
            {
                videoRoller_btn.gameObject.SetActive(true);
                if (AnalyticSaga.Instance != null)
                {
                    AnalyticSaga.Instance.VictorySpinButtonOnceShow();
                }
            }
            else if (spinRate / rateSum <= buttonRoll && buttonRoll < (spinRate + coinRate) / rateSum)//触发GetCoin
            {
                getCoinButton.gameObject.SetActive(true);
                if (AnalyticSaga.Instance != null)
                {
                    AnalyticSaga.Instance.VictoryGetCoinButtonOnceShow();
                }
            }
        }
    }
    bool CheckSpecialLevel(int levelUIID)
    {
        // 第一次不放任何奖励按钮
        var flag = false;
        // Each one-off reward is gated by a PlayerPrefs flag that reads 0 until set. ShowFreeSpin
        // and ShowGetCoinButton set their flags, so those levels roll normally after the first
        // win.
        if (levelUIID == gameCfg.FreeSpinLevelUIID && PlayerPrefs.GetInt("FreeSpin") == 0)
        {
            StartCoroutine(ShowFreeSpin());
            flag = true;
        }
        else if (levelUIID == gameCfg.GetCoinLevelUIID && PlayerPrefs.GetInt("GetVideoCoin") == 0)
        {
            ShowGetCoinButton();
            flag = true;
        }
        else
        {
            for (int i = 0; i < gameCfg.NoRewardedUIID.Length; i++)
            {
                // Only the last no-reward level is remembered. With NoRewardedUIID of 5 and 9,
                // winning 5 stores 5 and shows nothing, and winning 5 again rolls normally.
                // Winning 9 then stores 9, and a later win on 5 is quiet again.
                if(levelUIID == gameCfg.NoRewardedUIID[i] && PlayerPrefs.GetInt("NoRewardlLevel") != levelUIID)
                {
                    PlayerPrefs.SetInt("NoRewardlLevel", levelUIID);
                    flag = true;
                }
            }
        }
        return flag;
    }
    System.Collections.IEnumerator ShowFreeSpin()
    {
        freeRoller_btn.gameObject.SetActive(true);
        PlayerPrefs.SetInt("FreeSpin", 1);
        // The mask comes 1.2 seconds after the button appears, in scaled time.
        yield return new WaitForSeconds(1.2f);
        unavailableMask.SetActive(true);
        if (AnalyticSaga.Instance != null)
        {
            AnalyticSaga.Instance.VictorySpinButtonOnceShow();
        }
    }
    private void ShowGetCoinButton()
    {
        getCoinButton.gameObject.SetActive(true);
        PlayerPrefs.SetInt("GetVideoCoin", 1);
        if (AnalyticSaga.Instance != null)
        {
            AnalyticSaga.Instance.VictoryGetCoinButtonOnceShow();
        }
    }

    void ShowRateUsView()
    {
        // Rate-us needs the loginStore day check to pass, no HasRate flag (a missing key reads 0)
        // and the remote if_rate_us switch set to 1.
        if (DataManager.Instance.loginStore.IsOverDay() && PlayerPrefs.GetInt("HasRate", 0) == 0
            && DataManager.Instance.remoteAdCfg.if_rate_us == 1)
        {
            sceneControl.viewValue.SetView(ViewType.RateUsView);
        }
    }
}
