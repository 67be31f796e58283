using System;

/// <summary>
/// A lucky-roller prize: id 0 is num coins, any other id is that shop item of shopType.
/// </summary>
[Serializable]
public class PrizeCfg
{
    public int id;
    public int num;
    public ShopType shopType;
}
