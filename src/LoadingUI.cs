/*
 * Keeps a static reference to the scene's loading cover and listens for GameState messages on the
 * default MessageBroker, fading the cover image in over 0.3 seconds on PreLoading and out on
 * PostLoading.
 */
using DG.Tweening;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class LoadingUI : MonoBehaviour
{
    public static LoadingUI Instance;
    public Image coverBg;
    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        MessageBroker.Default.Receive<GameState>().Subscribe(s=>OnGameStateChange(s));
    }

    private void OnGameStateChange(GameState state)
    {
        if (state == GameState.PreLoading)
        {
            FadeIn();
        }
        else if (state == GameState.PostLoading)
        {
            FadeOut();
        }
    }

    private void FadeIn()
    {
        coverBg.DOFade(1, 0.3f);
    }

    private void FadeOut()
    {
        coverBg.DOFade(0,0.3f);
    }
}
