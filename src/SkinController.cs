/*
 * Base class for skin appliers. From Start it follows the store's currentItemId for
 * cfgDic.shopType and resolves each id to curCfg, which is null for unknown ids, before subclasses
 * apply it.
 */
using UniRx;
using UnityEngine;

public class SkinController : MonoBehaviour
{
    public ShopItemCfgDic cfgDic;

    protected ShopItemDataStore skinDataStore;

    protected ShopItemCfg curCfg;

    void Start()
    {
        skinDataStore = DataManager.Instance.GetStore(cfgDic.shopType);
        skinDataStore.currentItemId.Subscribe(id =>
            {
                OnSelect(id);
            })
            .AddTo(this);
    }

    protected virtual void OnSelect(int id)
    {
        curCfg = cfgDic.GetShopItemCfg(id);
        if (curCfg == null)
        {
            return;
        }
    }
}
