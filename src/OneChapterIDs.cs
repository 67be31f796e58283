using System;

/// <summary>
/// A chapter and its level ids in play order.
/// </summary>
[Serializable]
public class OneChapterIDs
{
    public int chapterID;
    public int[] levelIDs;
}
