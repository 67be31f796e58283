using System;
using UnityEngine;

/// <summary>
/// One shop item. The JSON names its prefab and icon; the loader resolves them into the fields.
/// </summary>
[Serializable]
public class ShopItemCfg
{
    public int id;
    public string prefabName;
    public string iconName;
    public GameObject prefab;
    public Sprite icon;
}
