using System;
using System.Collections.Generic;

/// <summary>
/// The items of one shop; the first is the one selected by default.
/// </summary>
[Serializable]
public class ShopItemCfgDic
{
    public ShopType shopType;
    public List<ShopItemCfg> items = new List<ShopItemCfg>();

    /// <summary>
    /// Null for an unknown id.
    /// </summary>
    public ShopItemCfg GetShopItemCfg(int id)
    {
        return items.Find(i => i.id == id);
    }
}
