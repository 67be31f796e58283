// Stands in for the canvas side of uGUI: Canvas (UnityEngine), CanvasScaler and GraphicRaycaster.
// They keep their settings; nothing is laid out or rendered.
using UnityEngine.EventSystems;

namespace UnityEngine
{
    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
        public Camera worldCamera;
        public string sortingLayerName = "Default";
        public int sortingOrder;
        public bool overrideSorting;
    }
}

namespace UnityEngine.UI
{
    public class CanvasScaler : UIBehaviour
    {
        public enum ScaleMode
        {
            ConstantPixelSize,
            ScaleWithScreenSize,
            ConstantPhysicalSize
        }

        public ScaleMode uiScaleMode = ScaleMode.ConstantPixelSize;
    }

    public class GraphicRaycaster : UIBehaviour
    {
    }
}
