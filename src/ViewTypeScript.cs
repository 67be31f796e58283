/*
 * Gives a view's Canvas a camera and the "UI" sorting layer, and sets screen-size scaling. Each
 * component is optional.
 */
using UnityEngine;
using UnityEngine.UI;

public class ViewTypeScript : MonoBehaviour {

    public ViewType viewType;
    public void Init(Camera cam){
        Canvas canvas = GetComponent<Canvas>();
        if(canvas){
            canvas.worldCamera = cam;
            canvas.sortingLayerName = "UI";
        }

        var canvasScaler = GetComponent<CanvasScaler>();
        if(canvasScaler){
            canvasScaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
        }
    }
}
