using UniRx;
using UnityEngine;

/// <summary>
/// The item selected in one shop, kept in PlayerPrefs.
/// </summary>
public class ShopItemDataStore
{
    public IntReactiveProperty currentItemId;

    public ShopItemDataStore(ShopType shopType, int defaultId)
    {
        string key = "ShopItem" + shopType;
        currentItemId = new IntReactiveProperty(PlayerPrefs.GetInt(key, defaultId));
        currentItemId.Skip(1).Subscribe(id => PlayerPrefs.SetInt(key, id));
    }
}
