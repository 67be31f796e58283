/*
 * Runs a daily coin gift panel. When enabled, it reads the stored time of the last claim and shows
 * either the free-coin and video buttons, or the VIP button with a countdown. A claim through the
 * coin button or a finished rewarded video adds gold, stores the claim time in the data store and
 * switches the panel to the VIP state. In that state Update redraws the countdown once a second.
 * When the stored claim is older than gameCfg.interval hours, CountDown resets the flags and
 * brings the claim buttons back. The PlayerPrefs keys DailyVedio and DailyVip remember across
 * sessions which claim was taken and whether the VIP bonus was used.
 */
using System;
using DG.Tweening;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Coffee.UIExtensions;
using TMPro;

public class DailyGiftView : MonoBehaviour
{
    public SceneControl sceneControl;
    public BoolValue vipValue;
    public GameCfg gameCfg;
    public FlyCoinAction flyCoinAction;

    public Button GetCoinBtn;
    public AdsButtonObservable vedioBtn;
    public Button vipBtn;
    public Button closeBtn;

    public TextMeshProUGUI coinNum;
    public TextMeshProUGUI vedioNum;
    public TextMeshProUGUI vipNum;

    public Text countDown;

    // 倒计时计时器, 用于计算倒计时(每秒触发一次)
    private float timer;
    // 领取一次奖励后，将isDailyGet置true, 需要gameCfg.interval小时后才能领取下一次
    // 否则，需要待领取时间超过gameCfg.interval小时后，isDailyGet会置false
    private Boolean isDailyGet = false;

    // 当隔天上线或者已领金币倒计时时间已过
    // isDailyGet == false, @interval >= @totalSeconds, 点击领取每日金币按钮后，isDailyGet == true,interval ！>= @totalSeconds
    // isDailyGet == true, 再次倒计时结束后，恢复初始状态isDailyGet == false
    private int interval;
    /// <summary>
    /// Claim period in seconds, set in Awake as gameCfg.interval * 3600; an interval of 24 gives
    /// 86400.
    /// </summary>
    private int totalSeconds = 0;
    // @canDailyGet 为显示vip还是领取金币的控制变量
    private bool canDailyGet;

    /// <summary>
    /// Seconds taken by the DOTween pop-in scale of the buttons in ShowAnim.
    /// </summary>
    private float scaleTime = 0.4f;

    /// <summary>
    /// Each button passes only its first click per two seconds, so a double tap cannot add the gold
    /// twice. The reward labels and the period are read from config once here, which OnEnable
    /// relies on for totalSeconds.
    /// </summary>
    private void Awake()
    {
        GetCoinBtn.OnClickAsObservable().ThrottleFirst(TimeSpan.FromSeconds(2)).Subscribe(_ =>
        {
            OnGetCoinBtnClick();
        }).AddTo(this);
        vipBtn.OnClickAsObservable().ThrottleFirst(TimeSpan.FromSeconds(2)).Subscribe(_ =>
        {
            OnVipBtnClick();
        }).AddTo(this);
        closeBtn.OnClickAsObservable().ThrottleFirst(TimeSpan.FromSeconds(2)).Subscribe(_ =>
        {
            OnCloseClick();
        }).AddTo(this);

        coinNum.text = gameCfg.dailyGold.ToString();
        vedioNum.text = gameCfg.dailyVedioGold.ToString();
        totalSeconds = gameCfg.interval * 3600;
    }
    
    private void OnEnable()
    {
        // TakeUntilDisable ends this subscription when the panel is disabled, so each enabling
        // adds a fresh handler instead of stacking them.
        vedioBtn.RewardObservable().TakeUntilDisable(this).Subscribe(_ =>
        {
            OnRewardCallBack();
        }).AddTo(this);
        
        // 获取每日金币的上次领取时间
        long lastTime = DataManager.Instance.dataStore.dailyGoldGetTime;
        // 标记是否领取
        isDailyGet = (lastTime == 0) ? false : true;
        
        // 计算当前时间与上次领取时间的间距, 并与定义的阈值作比较, 决定是否可领取
        // 基于惯例, 本系统从1970年开始计时(单位: s)
        DateTime now = DateTime.Now;
        // Seconds since the last claim. With no claim stored (0), this is the whole time since
        // 1970, larger than any period.
        interval = (int)(DateTimeToLong(now) - lastTime);
        // The coin buttons are offered here only when no claim is stored at all. Any stored time
        // leaves isDailyGet true, and the CountDown call below then resets the panel if the period
        // has passed.
        canDailyGet = (isDailyGet == false && interval > totalSeconds);

        ShowVipBtn(canDailyGet ? false : true);
        countDown.transform.parent.gameObject.SetActive(canDailyGet ? false : true);

        if (canDailyGet == false) 
        {
            CountDown();
        }
        else
        {
            // 显示领取金币状态则重置vip领取状态
            PlayerPrefs.SetInt("DailyVip", 0);
        }

        if (AnalyticSaga.Instance != null)
        {
            AnalyticSaga.Instance.DailyGiftOnceShow();
        }
    }

    private void Update()
    {
        // 不可领取状态下才需要倒计时
        if (isDailyGet || interval <= totalSeconds)
        {
            timer += Time.deltaTime;
            // timer adds up frame times so the label is redrawn about once a second; setting it to
            // 0 drops any fraction above one second.
            if (timer >= 1)
            {
                timer = 0;
                CountDown();
            }

        }
    }

    /// <summary>
    /// Pays dailyGold and leaves DailyVedio untouched, so a later VIP bonus repeats dailyGold while
    /// that key is 0.
    /// </summary>
    private void OnGetCoinBtnClick()
    {
        ChangeGold(gameCfg.dailyGold);
        if (AnalyticSaga.Instance != null)
        {
            AnalyticSaga.Instance.GetCoinByDailyGift(gameCfg.dailyGold);
        }

        // The claim is saved with the gold, before the coins land, so the gift can't be taken twice.
        flyCoinAction.FlyObsevable(gameCfg.dailyGold, transform, GetCoinBtn.transform.position).Subscribe(_ =>
        {
        }).AddTo(this);
        FinishDailyGet();
    }
    
    private void OnRewardCallBack()
    {
        // Marks the video claim so GetVipGoldNum pays the video amount as the VIP bonus. It is set
        // before FinishDailyGet, whose ShowVipBtn reads it for the label.
        PlayerPrefs.SetInt("DailyVedio", 1);
        ChangeGold(gameCfg.dailyVedioGold);
        flyCoinAction.FlyObsevable(gameCfg.dailyVedioGold, transform, vedioBtn.transform.position).Subscribe().AddTo(this);
        FinishDailyGet();
    }

    /// <summary>
    /// Shared end of both claim paths: it stores the current seconds since 1970 as the claim time,
    /// shows the countdown and the VIP button, and pops the VIP button in. Because isDailyGet is
    /// now true, Update starts counting on the next frames.
    /// </summary>
    private void FinishDailyGet()
    {
        isDailyGet = true;
        long now = DateTimeToLong(DateTime.Now);

        DataManager.Instance.dataStore.SaveDailyGoldGetTime(now);
        countDown.transform.parent.gameObject.SetActive(isDailyGet);
        ShowVipBtn(isDailyGet);
        ShowAnim(isDailyGet);
    }

    /// <summary>
    /// Rereads the stored claim time on every call, so it sees a claim just saved by
    /// FinishDailyGet. Example with totalSeconds 86400 and 3661 s since the claim: remain is 82739,
    /// giving 22 h, (82739 − 79200) / 60 = 58 min and 82739 − 79200 − 3480 = 59 s, shown as
    /// 22:58:59.
    /// </summary>
    private void CountDown() 
    {

        DateTime now = DateTime.Now;
        long lastTime = DataManager.Instance.dataStore.dailyGoldGetTime;
        interval = (int)(DateTimeToLong(now) - lastTime);
        int remain = totalSeconds - interval;

        // 每次触发计算能领取金币还需要等待的时间
        int hour = remain / 3600; 
        int minute = (remain - hour * 3600) / 60;
        int second = (remain - hour * 3600 - minute * 60);

        countDown.text = string.Format("{0:00}:{1:00}:{2:00}", hour, minute, second);

        // Strictly greater, the same test OnEnable uses for canDailyGet.
        if (interval > totalSeconds)
        {
            ResetDailyData();
        }
    }

    /// <summary>
    /// Starts a new period. It clears both PlayerPrefs flags, turns the UIEffect off and returns
    /// the panel to the coin and video buttons with the countdown hidden.
    /// </summary>
    private void ResetDailyData() 
    {
        PlayerPrefs.SetInt("DailyVedio", 0);
        PlayerPrefs.SetInt("DailyVip", 0);
        // The VIP bonus of the new period can be taken again.
        vipBtn.enabled = true;
        vipBtn.GetComponent<UIEffect>().enabled = false;
        isDailyGet = false;
        ShowVipBtn(isDailyGet);
        countDown.transform.parent.gameObject.SetActive(isDailyGet);
    }

    /// <summary>
    /// Whole seconds between the given time and 1 January 1970, with the fraction cut off.
    /// DateTime.Now is local time, so stored and compared values both count on the local clock.
    /// </summary>
    private long DateTimeToLong(DateTime time) 
    {
        DateTime date = new DateTime(1970, 1, 1);
        return (long)(time - date).TotalSeconds;
    }

    /// <summary>
    /// With the VIP flag set, it pays the bonus and records DailyVip, so reopening keeps the button
    /// disabled; the button itself is disabled once the coins finish flying. Without the flag, the
    /// click opens the shop view.
    /// </summary>
    private void OnVipBtnClick()
    {
        if (vipValue.prop.Value)
        {
            int goldNum = GetVipGoldNum();
            if (AnalyticSaga.Instance != null)
            {
                AnalyticSaga.Instance.GetCoinByVIP();
            }
            ChangeGold(goldNum);
            flyCoinAction.FlyObsevable(goldNum, transform, GetCoinBtn.transform.position).Subscribe(_ =>
            {
                DisableVipBtn();
            }).AddTo(this);
            PlayerPrefs.SetInt("DailyVip", 1);
        }
        else
        {
            sceneControl.viewValue.SetView(ViewType.ShopView);
        }
    }

    /// <summary>
    /// The VIP bonus repeats the amount of the period's claim: dailyVedioGold if DailyVedio is 1,
    /// otherwise dailyGold.
    /// </summary>
    private int GetVipGoldNum()
    {
        int goldNum;
        if (PlayerPrefs.GetInt("DailyVedio") == 1)
        {
            goldNum = gameCfg.dailyVedioGold;
        }
        else
        {
            goldNum = gameCfg.dailyGold;
        }

        return goldNum;
    }

    private void OnCloseClick()
    {
        gameObject.SetActive(false);
    }

    private void ChangeGold(int goldEarn)
    {
        DataManager.Instance.dataStore.AddGold(goldEarn);
    }

    /// <summary>
    /// Shows either the VIP button or the coin and video pair, never both. The disable test uses
    /// canDailyGet from the last OnEnable, so a VIP bonus already taken keeps the button disabled
    /// when the panel reopens.
    /// </summary>
    private void ShowVipBtn(bool visible)
    {
        vipBtn.gameObject.SetActive(visible);
        GetCoinBtn.gameObject.SetActive(!visible);
        vedioBtn.gameObject.SetActive(!visible);
        if (visible)
        {
            vipNum.text = GetVipGoldNum().ToString();
        }

        if (!canDailyGet && PlayerPrefs.GetInt("DailyVip") == 1)
        {
            DisableVipBtn();
        }
    }

    /// <summary>
    /// Turns off the Button component so clicks stop, and turns on its UIEffect; ResetDailyData
    /// undoes both.
    /// </summary>
    private void DisableVipBtn()
    {
        vipBtn.enabled = false;
        vipBtn.GetComponent<UIEffect>().enabled = true;
    }

    /// <summary>
    /// Pops the shown buttons in from scale zero with an OutBack ease over scaleTime seconds: true
    /// animates the VIP button, false the coin and video buttons.
    /// </summary>
    private void ShowAnim(bool visible)
    {
        if (visible)
        {
            vipBtn.transform.localScale = Vector2.zero;
            vipBtn.transform.DOScale(Vector2.one, scaleTime).SetEase(Ease.OutBack);
        }
        else
        {
            GetCoinBtn.transform.localScale = Vector2.zero;
            vedioBtn.transform.localScale = Vector2.zero;
            GetCoinBtn.transform.DOScale(Vector2.one, scaleTime).SetEase(Ease.OutBack);
            vedioBtn.transform.DOScale(Vector2.one, scaleTime).SetEase(Ease.OutBack);
        }
    }
}
