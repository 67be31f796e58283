/*
 * Runs a prize wheel. Each time the panel opens, it picks a prize index at random, steps a
 * highlight pointer around the gift slots until it stops on that index, then shows the configured
 * reward. After a free spin a video button appears; RotateAgain spins once more and then shows an
 * OK button instead. The close button is disabled while the pointer moves.
 */
using System.Collections;
using DG.Tweening;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using System;

public class LuckyRollerView : MonoBehaviour
{
    [Header("Status")]
    public UIViewValue viewValue;
    public LuckyRollerCfg rollerCfg;
    [Header("UI Element")]
    public Button closeButton;
    public Button videoButton;
    public Button OKButton;
    public Transform[] gifts;

    private int giftNum;
    private bool isTryAgain;
    private float fastTime = 0.05f;

    private void Awake()
    {
        closeButton.OnClickAsObservable().ThrottleFirst(TimeSpan.FromSeconds(0.5)).Subscribe(_ =>
        {
            OnCloseClick();
        }).AddTo(this);
        OKButton.OnClickAsObservable().ThrottleFirst(TimeSpan.FromSeconds(0.5)).Subscribe(_ =>
        {
            OnCloseClick();
        }).AddTo(this);
    }

    private void OnEnable()
    {
        // Each opening starts as a free spin: the last opening's video retry is over.
        isTryAgain = false;
        OKButton.gameObject.SetActive(false);
        LuckyRoll();
    }

    /// <summary>
    /// Public entry for the second spin. Setting isTryAgain first makes analytics count a video
    /// spin and makes AfterReward show OK rather than the video button.
    /// </summary>
    public void RotateAgain()
    {
        Debug.Log("RotateAgain");
        isTryAgain = true;
        videoButton.gameObject.SetActive(false);
        LuckyRoll();
    }

    private void OnCloseClick()
    {
         gameObject.SetActive(false);
    }

    private void LuckyRoll() 
    {
        ResetLuckyRolley();
        ChooseGiftNumber();
        StartCoroutine(MovePointer());
        if (AnalyticSaga.Instance != null) 
        {
            if (isTryAgain)
            {
                AnalyticSaga.Instance.RollSpinByWatchVideo();
            }
            else
            {
                AnalyticSaga.Instance.RollSpinByFree();
            }
        }
    }

    /// <summary>
    /// Maps one uniform draw in [0, 1) onto the cumulative bounds below; x = 0.40 falls in 0.32 to
    /// 0.47 and picks 3. NextDouble never returns 1, so the else branch is not reached. The first
    /// roll ever, tracked by RollTimes in PlayerPrefs, is set to 5.
    /// </summary>
    private void ChooseGiftNumber() 
    {
        System.Random random = new System.Random();
        double x = random.NextDouble();

        //0 5% 画笔*1
        //1 8% 水晶x50
        //2 19% 星星x1
        //3 15% 功能性道具x2
        //4 15% 碎片x2
        //5 8% 金币x80
        //6 15% 墨水无限长
        //7 15% 金币x50

        if (0 <= x && x < 0.05) { giftNum = 0; }
        else if (0.05 <= x && x < 0.13) { giftNum = 1; }
        else if (0.13 <= x && x < 0.32) { giftNum = 2; }
        else if (0.32 <= x && x < 0.47) { giftNum = 3; }
        else if (0.47 <= x && x < 0.62) { giftNum = 4; }
        else if (0.62 <= x && x < 0.7) { giftNum = 5; }
        else if (0.7 <= x && x < 0.85) { giftNum = 6; }
        else if (0.85 <= x && x < 1) { giftNum = 7; }
        else { 
            Debug.Log("未取到下标"); 
            giftNum = 3;
        }

        if (PlayerPrefs.GetInt("RollTimes", 0) == 0) 
        {
            // 第一次进游戏不记在随机数给用户玩，按照指针来确定给第5个水晶
            Debug.Log("第一次抽奖");
            giftNum = 5;
            PlayerPrefs.SetInt("RollTimes", 1);
        }
    }

    /// <summary>
    /// Blinks the start pointer, then moves it slot by slot through three full laps plus giftNum
    /// steps, so it stops on gifts[giftNum]. With 8 slots and giftNum 5, i runs 0 to 29 and 29 % 8
    /// = 5. Each slot's second child is its pointer image.
    /// </summary>
    private IEnumerator MovePointer() {
        Debug.Log("MovePointer " + giftNum);
        closeButton.enabled = false;
        yield return new WaitForSeconds(0.5f);
        GameObject oldPointer = gifts[0].GetChild(1).gameObject;
        // Six yoyo loops of a 0.1 s fade blink the pointer three times and end at its starting
        // alpha.
        yield return oldPointer.GetComponent<Image>().DOFade(0, 0.1f).
            SetLoops(6, LoopType.Yoyo).WaitForCompletion();
        for (int i = 0; i <= ((gifts.Length) * 3 + giftNum); i++)
        {
            GameObject newPointer = gifts[i % gifts.Length].GetChild(1).gameObject;
            float timer = GetMoveTime(i);
            yield return new WaitForSeconds(timer);
            oldPointer.SetActive(false);
            newPointer.SetActive(true);
            oldPointer = newPointer;
        }
        
        yield return oldPointer.GetComponent<Image>().DOFade(0, 0.1f).
            SetLoops(6, LoopType.Yoyo).WaitForCompletion();
        
        yield return new WaitForSeconds(0.3f);
        closeButton.enabled = true;
        ShowReward();
    }

    /// <summary>
    /// Step delay by step index. Steps 0 to 9 speed up from 0.4 s toward 0.05 s, steps 10 to 19
    /// stay at 0.05 s, and from 20 on the delay is i × 0.01 s, so the pointer slows: 0.2 s at step
    /// 20, 0.29 s at step 29.
    /// </summary>
    private float GetMoveTime(int i) 
    {
        float moveTime = fastTime;
        if (i < 10) 
        {
            moveTime = Mathf.Lerp(0.4f, fastTime, i / 10f);
        }
        else if (i < 20)
        {
            moveTime = fastTime;
        }
        else 
        {
            moveTime = i * 0.01f;
        }

        return moveTime;
    }

    /// <summary>
    /// Lights only the first slot's pointer, the place MovePointer starts from.
    /// </summary>
    private void ResetLuckyRolley() 
    {
        gifts[0].GetChild(1).gameObject.SetActive(true);
        for( int i = 1; i < gifts.Length; i++) 
        {
            gifts[i].GetChild(1).gameObject.SetActive(false);
        }
    } 

    /// <summary>
    /// Shows the reward for giftNum only when the config has that entry, passing AfterReward as the
    /// callback. Index 5 is left out of the coin analytics.
    /// </summary>
    private void ShowReward() 
    {
        if (giftNum >= 0 && giftNum < rollerCfg.cfgs.Length) 
        {
            viewValue.ShowReward(rollerCfg.cfgs[giftNum], AfterReward);
            if (AnalyticSaga.Instance != null && giftNum != 5) {
                AnalyticSaga.Instance.GetCoinByVictorySpin(rollerCfg.cfgs[giftNum].num);
            }
        }
    }

    private void AfterReward() 
    {
        if (!isTryAgain)
        {
            videoButton.gameObject.SetActive(true);
        }
        else
        {
            OKButton.gameObject.SetActive(true);
        }
    }
}
