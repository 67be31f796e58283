using System;
using UniRx;
using UnityEngine;

/// <summary>
/// Opens views by type; the views hide themselves. Also carries a lucky-roller prize to the reward
/// popup and the callback back.
/// </summary>
[CreateAssetMenu(fileName = "UIViewValue", menuName = "Data/Control/UIViewValue", order = 0)]
public class UIViewValue : ScriptableObject
{
    public BoolReactiveProperty isShopView = new BoolReactiveProperty();
    [NonSerialized] public PrizeCfg prizeCfg;
    private Action rewardCallBack;

    /// <summary>
    /// Activates every view object, inactive ones included, whose ViewTypeScript has this type and
    /// binds it to the game camera. NullView opens nothing.
    /// </summary>
    public void SetView(ViewType viewType)
    {
        if (viewType == ViewType.NullView)
        {
            return;
        }
        Camera cam = CameraManager.Instance != null ? CameraManager.Instance.cam : Camera.main;
        foreach (ViewTypeScript view in FindObjectsOfType<ViewTypeScript>(true))
        {
            if (view.viewType == viewType)
            {
                view.gameObject.SetActive(true);
                view.Init(cam);
            }
        }
    }

    public void ShowReward(PrizeCfg prize, Action callBack)
    {
        // Kept before the popup opens: RewardPopupView reads prizeCfg in OnEnable.
        prizeCfg = prize;
        rewardCallBack = callBack;
        SetView(ViewType.RewardPopupView);
    }

    public void BackToLucky()
    {
        Action callBack = rewardCallBack;
        rewardCallBack = null;
        if (callBack != null)
        {
            callBack();
        }
    }
}
