using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Every level's data, filled from LevelDataList.json.
/// </summary>
[CreateAssetMenu(fileName = "LevelDataList", menuName = "Data/LevelDataList", order = 0)]
public class LevelDataList : ScriptableObject
{
    public List<Saga.LevelData> levels = new List<Saga.LevelData>();

    /// <summary>
    /// Null for an unknown id.
    /// </summary>
    public Saga.LevelData GetLevelData(int levelID)
    {
        return levels.Find(l => l.levelID == levelID);
    }
}
