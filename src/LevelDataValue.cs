using UniRx;
using UnityEngine;

/// <summary>
/// The level being shown or played.
/// </summary>
[CreateAssetMenu(fileName = "LevelDataValue", menuName = "Data/LevelDataValue", order = 0)]
public class LevelDataValue : ScriptableObject
{
    public ReactiveProperty<Saga.LevelData> prop = new ReactiveProperty<Saga.LevelData>();
}
