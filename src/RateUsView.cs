/*
 * Shows a rating prompt. Tapping a star sets a score from 1 to 5, fills that many stars and
 * enables the rate button. Rating with 5 opens the store page, any lower score shows a thank-you
 * text, and the panel closes two seconds later.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using EasyMobile;
using Saga;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class RateUsView : MonoBehaviour
{
    [Header("UI Element")]
    public Button closeButton;
    public Button rateButton;
    public Button[] starButton;
    public Sprite fullStar;
    public Sprite blankStar;
    public Transform thanksText;

    private int rateScore;
    private IDisposable rateClickSubscription;

    void Awake()
    {
        closeButton.OnClickAsObservable()
            .ThrottleFirst(TimeSpan.FromSeconds(0.5f))
            .Subscribe(_ =>
            {
                OnCloseClick();
            })
            .AddTo(this);
        for (int i = 0; i < starButton.Length; i++)
        {
            // The score is copied into a per-iteration local so each lambda keeps its own value
            // instead of the loop's final one.
            int score = i + 1;
            starButton[i].OnClickAsObservable()
                .ThrottleFirst(TimeSpan.FromSeconds(0.5f))
                .Subscribe(_ =>
                {
                    UpdateStar(score);
                })
                .AddTo(this);
        }

        rateButton.interactable = false;
        // The HasRate flag is stored as soon as the view first awakes, before any star is chosen.
        PlayerPrefs.SetInt("HasRate", 1);
    }

    void UpdateStar(int starScore)
    {
        rateScore = Mathf.Clamp(starScore, 0, 5);

        // For example, a score of 3 with five buttons makes indices 0 to 2 full and 3 and 4 blank.
        int i = 0;
        for (i = 0; i < rateScore; i++)
        {
            starButton[i].transform.GetComponent<Image>().sprite = fullStar;
        }

        for (; i < starButton.Length; i++)
        {
            starButton[i].transform.GetComponent<Image>().sprite = blankStar;
        }

        rateButton.interactable = true;

        // The previous rate subscription is disposed so one click starts only one coroutine.
        if (rateClickSubscription != null)
        {
            rateClickSubscription.Dispose();
        }

        rateClickSubscription = rateButton.OnClickAsObservable()
            .ThrottleFirst(TimeSpan.FromSeconds(0.5f))
            .Subscribe(_ =>
            {
                StartCoroutine(OnRateClick());
            })
            .AddTo(this);
    }

    IEnumerator OnRateClick()
    {
        if (rateScore == 5)
        {
            Application.OpenURL("market://details?id=" + Application.identifier);
        }
        else
        {
            thanksText.localScale = Vector3.one;
        }

        yield return new WaitForSeconds(2);

        OnCloseClick();
    }

    void OnCloseClick()
    {
        gameObject.SetActive(false);
    }
}
