using System;
using UnityEngine;

/// <summary>
/// Read-only game settings, filled from GameCfg.json. "UnlockLevel" fields hold internal level
/// ids (compared with dataStore.level), "UIID" fields and the guide hints UI level ids.
/// </summary>
[CreateAssetMenu(fileName = "GameCfg", menuName = "Data/GameCfg", order = 0)]
public class GameCfg : ScriptableObject
{
    public int dailyGold;
    public int dailyVedioGold;
    /// <summary>
    /// Hours between two daily gifts.
    /// </summary>
    public int interval;
    public float hintJumpInShowTime;
    public int hintCostCoins;
    public int hintButtonUnlockLevel;
    public int skinShopButtonUnlockLevel;
    public int noADSButtonUnlockLevel;
    public int subscribeButtonUnlockLevel;
    public int FreeSpinLevelUIID;
    public int GetCoinLevelUIID;
    public int[] NoRewardedUIID;
    public int superPackCoinNum;
    /// <summary>
    /// Given again on each new day of login.
    /// </summary>
    public int dailyVIPHintTimes;
    public int dailyFreeSpinTimes;
    /// <summary>
    /// Levels whose hint is shown by itself, free.
    /// </summary>
    public int[] guideHintLevelUIIDs;
    /// <summary>
    /// The guide text of UI level i + 1; levels past the end have none.
    /// </summary>
    public string[] hintGuidStrs;

    public string HintGuidStr(int levelUIID)
    {
        int index = levelUIID - 1;
        return index >= 0 && index < hintGuidStrs.Length ? hintGuidStrs[index] : string.Empty;
    }

    public bool IsGuideHint(int levelUIID)
    {
        return Array.IndexOf(guideHintLevelUIIDs, levelUIID) >= 0;
    }
}
