/*
 * Runs a settings panel whose music and sound buttons toggle volumes on the AudioManager on the
 * same object. Child 2 of each button is a mute marker that matches the current state, refreshed
 * on every enable and after each toggle. The close and to-menu buttons both play a click and hide
 * the panel.
 */
using System;
using EasyMobile;
using Saga;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class SettingView : MonoBehaviour
{
    public Button close_btn;
    public Button toMenu_btn;
    public Button _volumeButton;
    public Button BGMButton;
    public Button noads_btn;



    void Awake()
    {
        close_btn.OnClickAsObservable()
            .ThrottleFirst(TimeSpan.FromSeconds(0.5f))
            .Subscribe( _ =>
            {
                OnCloseClick();
            } )
            .AddTo(this);
        // The to-menu button only closes the panel, exactly like the close button.
        toMenu_btn.OnClickAsObservable()
            .ThrottleFirst(TimeSpan.FromSeconds(0.5f))
            .Subscribe( _ =>
            {
                OnCloseClick();
            } )
            .AddTo(this);
        BGMButton.OnClickAsObservable()
            .ThrottleFirst(TimeSpan.FromSeconds(0.5f))
            .Subscribe( _ =>
            {
                SetBGM();
            } )
            .AddTo(this);
        _volumeButton.OnClickAsObservable()
            .ThrottleFirst(TimeSpan.FromSeconds(0.5f))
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

    void SetSoundOffImage()
    {
        // The marker follows IsEffectMute after the change, so it reflects the AudioManager's
        // state rather than a local flag.
        bool mute = GetComponent<AudioManager>().IsEffectMute();
        _volumeButton.transform.GetChild(2).gameObject.SetActive(mute);
    }

    void SetBGM()
    {
        GetComponent<AudioManager>().ChangeBGMVolume();
        SetBGMOffImage();
    }

    void SetBGMOffImage()
    {
        bool mute = GetComponent<AudioManager>().IsBGMMute();
        BGMButton.transform.GetChild(2).gameObject.SetActive(mute);
    }

    void OnCloseClick()
    {
        GameObject.FindWithTag("Audio").transform.GetChild(1).GetComponent<AudioSource>().Play();
        gameObject.SetActive(false);
    }
}
