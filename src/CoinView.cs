/*
 * Publishes the most recently started instance as a static singleton and renders its Canvas
 * through CameraManager's camera when both exist.
 */
using UnityEngine;

/// <summary>
/// 金币显示 
/// </summary>
public class CoinView : MonoBehaviour
{
    public static  CoinView Instance;
	private void Start()
	{
        Instance = this;

		Canvas canvas = this.GetComponent<Canvas>();

		if (null != canvas && null != CameraManager.Instance)
		{
			canvas.worldCamera = CameraManager.Instance.cam;
		}
		
	}
}
