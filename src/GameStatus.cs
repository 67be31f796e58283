using UniRx;
using UnityEngine;

/// <summary>
/// Shared game and turn state; hasHint asks the next Game scene to show the hint lines, isRestart
/// marks a reload of the same level.
/// </summary>
[CreateAssetMenu(fileName = "GameStatus", menuName = "Data/GameStatus", order = 0)]
public class GameStatus : ScriptableObject
{
    public ReactiveProperty<GameState> gameState = new ReactiveProperty<GameState>();
    public ReactiveProperty<TurnState> turnState = new ReactiveProperty<TurnState>();
    public BoolReactiveProperty hasHint = new BoolReactiveProperty();
    public BoolReactiveProperty isRestart = new BoolReactiveProperty();
}
