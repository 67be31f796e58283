/*
 * Shows the prize read from viewValue.prizeCfg whenever the popup is enabled. An id of 0 means
 * coins, which are credited and animated flying in. Any other id means a shop item, whose icon is
 * shown and which becomes its shop's selected item. OK cancels any running coin animation, hides
 * the popup and returns to the lucky view.
 */
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class RewardPopupView : MonoBehaviour
{
    public FlyCoinAction flyCoinAction;
    public UIViewValue viewValue;
    public ShopCfgManager shopCfgManager;

    //UI
    public Button okBtn;
    public Text rewardNumTxt;

    private int gold;

    public static RewardPopupView Instance;

    public GameObject goldObj;
    public GameObject shopObj;
    public Image shopImg;

    private PrizeCfg prizeCfg;
    private IDisposable cancelFly;

    public void SetGold(int goldNum)
    {
        rewardNumTxt.text = goldNum.ToString();
        gold = goldNum;
    }

    void Awake()
    {
        Instance = this;
        okBtn.OnClickAsObservable()
            .ThrottleFirst(TimeSpan.FromSeconds(0.5f))
            .Subscribe(_ =>
            {
                OnOkBtnClick();
            })
            .AddTo(this);
    }

    private void OnEnable()
    {
        prizeCfg = viewValue.prizeCfg;
        if (prizeCfg.id == 0)
        {
            RewardCoin();
        }
        else
        {
            RewardSkin();
        }
    }

    /// <summary>
    /// The OK button stays hidden until the fly animation finishes, and that animation starts after
    /// a one-second delay. The gold is credited right away, not when the animation ends.
    /// </summary>
    private void RewardCoin()
    {
        //不給關!
        okBtn.gameObject.SetActive(false);
        goldObj.SetActive(true);
        shopObj.SetActive(false);
        // SetGold must run first, because AddGold below reads the gold field it sets.
        SetGold(prizeCfg.num);
        cancelFly = Observable
            .Timer(TimeSpan.FromSeconds(1))
            .SelectMany(flyCoinAction.FlyObsevable(prizeCfg.num, transform, Vector3.zero))
            .Subscribe
            (_ => { }
            , () =>
            {
                okBtn.gameObject.SetActive(true);
            }
            ).AddTo(this);
        DataManager.Instance.dataStore.AddGold(gold);
    }

    private void RewardSkin()
    {
        goldObj.SetActive(false);
        shopObj.SetActive(true);
        ShopItemCfg currentShopItem = shopCfgManager.GetShopByType(prizeCfg.shopType).GetShopItemCfg(prizeCfg.id);
        // If the shop has no item with this id, the icon and the selection stay unchanged.
        if (currentShopItem != null)
        {
            shopImg.sprite = currentShopItem.icon;
            // The won item becomes its shop's selection.
            DataManager.Instance.GetStore(prizeCfg.shopType).currentItemId.Value = prizeCfg.id;
        }
    }

    void OnOkBtnClick()
    {
        if (cancelFly != null)
        {
            cancelFly.Dispose();
        }

        gameObject.SetActive(false);
        viewValue.BackToLucky();
    }

    /// <summary>
    /// Emits each OK click while the popup is enabled and completes when it is disabled.
    /// </summary>
    public IObservable<Unit> CloseObservable()
    {
        return okBtn.OnClickAsObservable().TakeUntilDisable(this);
    }
}
