using UnityEngine;

/// <summary>
/// The best (lowest) ink used per level, kept in PlayerPrefs; int.MaxValue marks a level entered
/// but never won. Recording a win also unlocks the next level.
/// </summary>
public class StarStore
{
    private const string InkKey = "InkUsed";

    public int GetInkUsed(int levelID)
    {
        return PlayerPrefs.GetInt(InkKey + levelID, int.MaxValue);
    }

    public bool IsLevelFirstEnter(int levelID)
    {
        return !PlayerPrefs.HasKey(InkKey + levelID);
    }

    public void SaveScore(int levelID, int inkUsed)
    {
        if (IsLevelFirstEnter(levelID) || inkUsed < GetInkUsed(levelID))
        {
            PlayerPrefs.SetInt(InkKey + levelID, inkUsed);
            PlayerPrefs.Save();
        }
        // Only a win has a real ink count (VictoryView); a first entry saves int.MaxValue.
        if (inkUsed < int.MaxValue)
        {
            DataManager.Instance.dataStore.UnlockAfter(levelID);
        }
    }
}
