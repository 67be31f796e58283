/*
 * Coin shop panel that sets viewValue.isShopView while it is open. When an AnalyticSaga instance
 * exists, it reports shop entry and free-coin taps.
 */
using System;
using Saga;
using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ShopView : MonoBehaviour
{
    public UIViewValue viewValue;

    [Header("UI Element")]
    public Button close_btn;
    public Button freeCoinButton;
    public Text superPackCoinTxt;

    void Awake()
    {
        close_btn.OnClickAsObservable()
            .ThrottleFirst(TimeSpan.FromSeconds(0.5f))
            .Subscribe( _ =>
            {
                OnCloseClick();
            } )
            .AddTo(this);
        // Free-coin taps are throttled to one per second, twice the interval of the close button.
        freeCoinButton.OnClickAsObservable()
            .ThrottleFirst(TimeSpan.FromSeconds(1))
            .Subscribe(_ =>
            {
                FreeCoinButtonOnClick();
            })
            .AddTo(this);
        // The super pack coin label is set only once, in Awake, from gameCfg.
        superPackCoinTxt.text = DataManager.Instance.gameCfg.superPackCoinNum + " COINS";
    }

    void FreeCoinButtonOnClick()
    {
        if (AnalyticSaga.Instance != null)
        {
            AnalyticSaga.Instance.FreeCoinClick();
        }
    }

    void OnEnable()
    {
        if (AnalyticSaga.Instance != null)
        {
            AnalyticSaga.Instance.EnterShopView();
        }
        viewValue.isShopView.Value = true;
    }

    void OnCloseClick()
    {
        GameObject.FindWithTag("Audio").transform.GetChild(1).GetComponent<AudioSource>().Play();
        // Closing puts the game state back to InLevel only in the Game scene; in other scenes the
        // state is left untouched.
        if (SceneManager.GetActiveScene().name == "Game")
        {
            GameManager.Instance.gameStatus.gameState.Value = GameState.InLevel;
        }
        gameObject.SetActive(false);
        viewValue.isShopView.Value = false;
    }
}
