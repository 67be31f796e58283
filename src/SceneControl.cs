using UniRx;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Switches scenes: tells LoadingUI (through MessageBroker) before and after the asynchronous load,
/// then opens the requested view in the new scene.
/// </summary>
[CreateAssetMenu(fileName = "SceneControl", menuName = "Data/Control/SceneControl", order = 0)]
public class SceneControl : ScriptableObject
{
    public GameStatus gameStatus;
    public UIViewValue viewValue;

    public void SwitchScene(string scene, ViewType view, bool restart = false)
    {
        MessageBroker.Default.Publish(GameState.PreLoading);
        gameStatus.isRestart.Value = restart;
        SceneManager.LoadSceneAsync(scene).ToObservable().Subscribe(_ => { }, () =>
        {
            AudioManager.ApplyMute();
            MessageBroker.Default.Publish(GameState.PostLoading);
            viewValue.SetView(view);
        });
    }

    /// <summary>
    /// Reloads the Game scene with the level in levelDataValue; the target skips its entrance.
    /// </summary>
    public void RestartGame()
    {
        gameStatus.gameState.Value = GameState.WaitToStart;
        SwitchScene("Game", ViewType.DrawingGame, true);
    }
}
