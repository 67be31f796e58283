using System;
using UnityEngine;

/// <summary>
/// One shop item. Its prefab and icon are set on the asset; the start names them after the shop type and id (Ball1, Ball1Icon).
/// </summary>
[Serializable]
public class ShopItemCfg
{
    public int id;
    public GameObject prefab;
    public Sprite icon;
}
