/*
 * Runs the in-game pause panel. Closing or resuming sets the game state back to InLevel, while
 * home and menu set it to BeforeGame and switch to the Menu scene with a chosen view. Restart may
 * first show an interstitial ad. The music and sound buttons toggle AudioManager volumes on the
 * same object and keep a mute marker in sync, both on each enable and after each toggle. Every
 * button click is throttled to once per half second.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using EasyMobile;
using Saga;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PauseView : MonoBehaviour
{
    [Header("Status")]
    public SceneControl sceneControl;

    [Header("UI Element")]
    public Button close_btn;
    public Button menu_btn;
    public Button pause_play;

    public Button home_btn;
    public Button restart_btn;
    public Button music_btn;
    public Button sound_btn;

    void Awake()
    {
        close_btn.OnClickAsObservable()
            .ThrottleFirst(TimeSpan.FromSeconds(0.5f))
            .Subscribe( _ =>
            {
                OnCloseClick();
            } )
            .AddTo(this);
        menu_btn.OnClickAsObservable()
            .ThrottleFirst(TimeSpan.FromSeconds(0.5f))
            .Subscribe( _ =>
            {
                OnMenuClick();
            } )
            .AddTo(this);
        // The pause/play button resumes the game the same way as the close button.
        pause_play.OnClickAsObservable()
            .ThrottleFirst(TimeSpan.FromSeconds(0.5f))
            .Subscribe( _ =>
            {
                OnCloseClick();
            } )
            .AddTo(this);
        home_btn.OnClickAsObservable()
            .ThrottleFirst(TimeSpan.FromSeconds(0.5f))
            .Subscribe( _ =>
            {
                BackToMainPageView();
            } )
            .AddTo(this);
        restart_btn.OnClickAsObservable()
            .ThrottleFirst(TimeSpan.FromSeconds(0.5f))
            .Subscribe( _ =>
            {
                RestartGameFunction();
            } )
            .AddTo(this);
        // These two throttles use a scheduler that ignores Time.timeScale, so their half-second
        // window still expires when the time scale is zero.
        music_btn.OnClickAsObservable()
            .ThrottleFirst(TimeSpan.FromSeconds(0.5f),Scheduler.MainThreadIgnoreTimeScale)
            .Subscribe( _ =>
            {
                SetBGM();
            } )
            .AddTo(this);
        sound_btn.OnClickAsObservable()
            .ThrottleFirst(TimeSpan.FromSeconds(0.5f),Scheduler.MainThreadIgnoreTimeScale)
            .Subscribe( _ =>
            {
                SetSound();
            } )
            .AddTo(this);
    }


    void OnEnable()
    {
        SetBGMOffImage();
        SetSoundOffImage();
    }

    void SetSound()
    {
        GetComponent<AudioManager>().ChangeEffectVolume();
        SetSoundOffImage();
    }

    /// <summary>
    /// Child 2 of the sound button is the mute marker, shown exactly when effects are muted.
    /// </summary>
    void SetSoundOffImage()
    {
        bool mute = GetComponent<AudioManager>().IsEffectMute();
        sound_btn.transform.GetChild(2).gameObject.SetActive(mute);
    }

    void SetBGM()
    {
        GetComponent<AudioManager>().ChangeBGMVolume();
        SetBGMOffImage();
    }

    void SetBGMOffImage()
    {
        bool mute = GetComponent<AudioManager>().IsBGMMute();
        music_btn.transform.GetChild(2).gameObject.SetActive(mute);
    }

    /// <summary>
    /// An ad is shown only when the manager exists, the restart interval allows it and the ad is
    /// ready. The restart then runs when the ad reports Closed, or when its state stream errors.
    /// The stream is subscribed before ShowAd so the Closed event cannot be missed. In every other
    /// case the restart runs after a 0.3 second timer.
    /// </summary>
    public void RestartGameFunction()
    {
        if (AdsManager.Instance != null && AdsManager.Instance.IsOkInterval(AdsType.Inter_restart) && AdsManager.Instance.IsReady(AdsType.Inter_restart))
        {
            AdsManager.Instance.AdsStateResutOb(AdsType.Inter_restart)
                .First(t => t.Item1 == AdsState.Closed)
                .Subscribe(t =>
                {
                    RestartGameEnter();
                }, ex =>
                {
                    RestartGameEnter();
                } )
                .AddTo(this);
            AdsManager.Instance.ShowAd(AdsType.Inter_restart);
        }
        else
        {
            Observable.Timer(TimeSpan.FromSeconds(0.3f))
                .Subscribe(_ =>
                {
                    RestartGameEnter();
                })
                .AddTo(this);
        }
            
        // The panel closes and the state goes to InLevel right away, before the delayed restart
        // runs. The pending subscriptions use AddTo(this), which ends on destroy rather than on
        // disable, so hiding the panel does not cancel them.
        OnCloseClick();
    }

    private void RestartGameEnter()
    {
        // Restarts only if a MainManager or EditorRoot instance exists; otherwise the call does
        // nothing.
        if (MainManager.Instance != null || EditorRoot.Instance != null)
        {
            GameObject.FindWithTag("Audio").transform.GetChild(1).GetComponent<AudioSource>().Play();
            sceneControl.RestartGame();
        }
    }

    void BackToMainPageView()
    {
        GameObject.FindWithTag("Audio").transform.GetChild(1).GetComponent<AudioSource>().Play();
        sceneControl.gameStatus.gameState.Value = GameState.BeforeGame;
        sceneControl.SwitchScene("Menu",ViewType.MainPageView); 
    }

    void OnCloseClick()
    {
        GameObject.FindWithTag("Audio").transform.GetChild(1).GetComponent<AudioSource>().Play();
        gameObject.SetActive(false);
        sceneControl.gameStatus.gameState.Value = GameState.InLevel;
    }

    void OnMenuClick()
    {
        GameObject.FindWithTag("Audio").transform.GetChild(1).GetComponent<AudioSource>().Play();
        gameObject.SetActive(false);
        sceneControl.gameStatus.gameState.Value = GameState.BeforeGame;
        sceneControl.SwitchScene("Menu",ViewType.ChooseLevelView);
    }
}
