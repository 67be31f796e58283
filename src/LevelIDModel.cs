using System;
using UnityEngine;

/// <summary>
/// The chapters in play order. A level's UI id is its 1-based place over all chapters.
/// </summary>
[CreateAssetMenu(fileName = "LevelIDModel", menuName = "Data/LevelIDModel", order = 0)]
public class LevelIDModel : ScriptableObject
{
    public OneChapterIDs[] chapters;

    /// <summary>
    /// 0 for an unknown id.
    /// </summary>
    public int GetLevelUIID(int levelID)
    {
        int place = 0;
        foreach (OneChapterIDs chapter in chapters)
        {
            int index = Array.IndexOf(chapter.levelIDs, levelID);
            if (index >= 0)
            {
                return place + index + 1;
            }
            place += chapter.levelIDs.Length;
        }
        return 0;
    }

    /// <summary>
    /// The chapter holding the level, 0 if none does.
    /// </summary>
    public int GetChapterID(int levelID)
    {
        foreach (OneChapterIDs chapter in chapters)
        {
            if (Array.IndexOf(chapter.levelIDs, levelID) >= 0)
            {
                return chapter.chapterID;
            }
        }
        return 0;
    }

    public OneChapterIDs GetChapter(int chapterID)
    {
        return Array.Find(chapters, c => c.chapterID == chapterID);
    }

    /// <summary>
    /// The next level in play order. The last level (or an unknown one) returns itself, so
    /// "next" after the end replays it rather than loading no level.
    /// </summary>
    public int NextLevelID(int levelID)
    {
        // The 1-based place of this level is the 0-based index of the next one.
        int next = GetLevelUIID(levelID);
        if (next == 0)
        {
            return levelID;
        }
        foreach (OneChapterIDs chapter in chapters)
        {
            if (next < chapter.levelIDs.Length)
            {
                return chapter.levelIDs[next];
            }
            next -= chapter.levelIDs.Length;
        }
        return levelID;
    }
}
