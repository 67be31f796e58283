using System;
using UnityEngine;

/// <summary>
/// Every shop, filled from ShopCfgManager.json.
/// </summary>
[CreateAssetMenu(fileName = "ShopCfgManager", menuName = "Data/ShopCfgManager", order = 0)]
public class ShopCfgManager : ScriptableObject
{
    public ShopItemCfgDic[] shops;

    /// <summary>
    /// Null for a shop type with no entry.
    /// </summary>
    public ShopItemCfgDic GetShopByType(ShopType shopType)
    {
        return Array.Find(shops, s => s.shopType == shopType);
    }
}
