using UnityEngine;

/// <summary>
/// The player's progress and gold, kept in PlayerPrefs. level and chapter are the highest
/// unlocked (internal ids); dailyGoldGetTime is local seconds since 1970, 0 = never.
/// </summary>
public class DataStore
{
    public int gold;
    public int chapter;
    public int level;
    public long dailyGoldGetTime;
    public int lastPlayLevel;

    public DataStore(int firstLevel, int firstChapter)
    {
        gold = PlayerPrefs.GetInt("Gold", 0);
        level = PlayerPrefs.GetInt("Level", firstLevel);
        chapter = PlayerPrefs.GetInt("Chapter", firstChapter);
        dailyGoldGetTime = long.Parse(PlayerPrefs.GetString("DailyGoldGetTime", "0"));
        lastPlayLevel = PlayerPrefs.GetInt("LastPlayLevel", level);
    }

    public void AddGold(int amount)
    {
        gold += amount;
        Save();
    }

    public void SaveDailyGoldGetTime(long time)
    {
        dailyGoldGetTime = time;
        Save();
    }

    public void SaveLastPlayLevel(int levelID)
    {
        lastPlayLevel = levelID;
        Save();
    }

    /// <summary>
    /// A win on levelID opens the level after it (and its chapter); replays of older levels and
    /// the last level change nothing.
    /// </summary>
    public void UnlockAfter(int levelID)
    {
        LevelIDModel model = DataManager.Instance.levelIDModel;
        int next = model.NextLevelID(levelID);
        if (next > level)
        {
            level = next;
            chapter = Mathf.Max(chapter, model.GetChapterID(next));
            Save();
        }
    }

    private void Save()
    {
        PlayerPrefs.SetInt("Gold", gold);
        PlayerPrefs.SetInt("Level", level);
        PlayerPrefs.SetInt("Chapter", chapter);
        PlayerPrefs.SetString("DailyGoldGetTime", dailyGoldGetTime.ToString());
        PlayerPrefs.SetInt("LastPlayLevel", lastPlayLevel);
        PlayerPrefs.Save();
    }
}
