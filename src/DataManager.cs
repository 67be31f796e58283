using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The game's data root: the config assets, the saved player state (stores over PlayerPrefs) and
/// the remote ad config.
/// </summary>
[CreateAssetMenu(fileName = "DataManager", menuName = "Data/DataManager", order = 0)]
public class DataManager : ScriptableObject
{
    public static DataManager Instance;

    public LevelDataList levelDataList;
    public LevelIDModel levelIDModel;
    public LevelDataValue levelDataValue;
    public GameCfg gameCfg;
    public ShopCfgManager shopCfgManager;
    /// <summary>
    /// The gold shown; seeded from the saved gold.
    /// </summary>
    public IntValue playerGold;
    /// <summary>
    /// The chapter the level list shows; seeded with the chapter of the level the main page starts from.
    /// </summary>
    public IntValue chapterProgress;
    public RemoteAdCfg remoteAdCfg = new RemoteAdCfg();

    public StarStore starStore;
    public DataStore dataStore;
    public LoginStore loginStore;
    private Dictionary<ShopType, ShopItemDataStore> shopStores = new Dictionary<ShopType, ShopItemDataStore>();

    /// <summary>
    /// Makes the asset the Instance and loads the saved state; new players start at the first
    /// level of the first chapter.
    /// </summary>
    public static void InitFromDefault(DataManager defaultData)
    {
        Instance = defaultData;
        OneChapterIDs first = defaultData.levelIDModel.chapters[0];
        defaultData.starStore = new StarStore();
        defaultData.dataStore = new DataStore(first.levelIDs[0], first.chapterID);
        defaultData.loginStore = new LoginStore(defaultData.gameCfg.dailyVIPHintTimes, defaultData.gameCfg.dailyFreeSpinTimes);
        defaultData.shopStores.Clear();
        // The main page starts from the level last played.
        LevelDataList levels = defaultData.levelDataList;
        defaultData.levelDataValue.prop.Value = levels.GetLevelData(defaultData.dataStore.lastPlayLevel)
            ?? levels.GetLevelData(first.levelIDs[0]);
        defaultData.playerGold.prop.Value = defaultData.dataStore.gold;
        defaultData.chapterProgress.prop.Value = defaultData.levelIDModel.GetChapterID(defaultData.levelDataValue.prop.Value.levelID);
    }

    /// <summary>
    /// Reads each RemoteAdCfg field from the remote config by its name; a missing or malformed
    /// value keeps the default.
    /// </summary>
    public void LoadConfig()
    {
        FireBaseController firebase = FireBaseController.GetInstance();
        foreach (FieldInfo field in typeof(RemoteAdCfg).GetFields())
        {
            string value = firebase.GetRemoteConfig(field.Name);
            if (value == string.Empty)
            {
                continue;
            }
            try
            {
                field.SetValue(remoteAdCfg, Convert.ChangeType(value, field.FieldType, CultureInfo.InvariantCulture));
            }
            catch (FormatException)
            {
                Debug.LogWarning("Remote config " + field.Name + " is not a number: " + value);
            }
        }
    }

    /// <summary>
    /// The stars won over the chapter's levels.
    /// </summary>
    public int GetChapterStar(int chapterID)
    {
        int stars = 0;
        OneChapterIDs chapter = levelIDModel.GetChapter(chapterID);
        if (chapter == null)
        {
            return 0;
        }
        foreach (int levelID in chapter.levelIDs)
        {
            Saga.LevelData levelData = levelDataList.GetLevelData(levelID);
            if (levelData != null)
            {
                stars += levelData.Ink2Star(starStore.GetInkUsed(levelID));
            }
        }
        return stars;
    }

    /// <summary>
    /// The selection of one shop; a new player has its first item.
    /// </summary>
    public ShopItemDataStore GetStore(ShopType shopType)
    {
        ShopItemDataStore store;
        if (!shopStores.TryGetValue(shopType, out store))
        {
            ShopItemCfgDic shop = shopCfgManager.GetShopByType(shopType);
            int defaultId = shop != null && shop.items.Count > 0 ? shop.items[0].id : 0;
            store = new ShopItemDataStore(shopType, defaultId);
            shopStores.Add(shopType, store);
        }
        return store;
    }
}
