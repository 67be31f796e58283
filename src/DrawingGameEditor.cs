/*
 * Gives the editor's test-play scene a pause button that, clicked at most once per half second,
 * switches back to the LevelEditor scene with no view.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class DrawingGameEditor : MonoBehaviour
{
    public SceneControl sceneControl;
    public Button pause_btn;

    private void Awake()
    {
        pause_btn.OnClickAsObservable().ThrottleFirst(TimeSpan.FromSeconds(0.5)).Subscribe(_ =>
        {
            OnPauseClick();
        }).AddTo(this);
    }


    private void OnPauseClick()
    {
        sceneControl.SwitchScene("LevelEditor", ViewType.NullView, false);
    }
}
