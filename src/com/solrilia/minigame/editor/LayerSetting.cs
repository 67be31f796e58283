/*
 * Applies one sorting order at start. On a UI object it makes sure a Canvas and a GraphicRaycaster
 * exist and overrides the canvas sorting; otherwise it sets the order on every Renderer in this
 * object and its children.
 */
using UnityEngine;
using UnityEngine.UI;

namespace com.solrilia.minigame.editor
{
    public class LayerSetting : MonoBehaviour
    {
        public int order;
        public bool isUI = true;
        // Use this for initialization
        void Start()
        {
            if (isUI)
            {
                Canvas canvas = GetComponent<Canvas>();
                GraphicRaycaster raycaster = GetComponent<GraphicRaycaster>();
                if (canvas == null)
                {
                    canvas = gameObject.AddComponent<Canvas>();
                }
                if (null == raycaster)
                {
                    raycaster = gameObject.AddComponent<GraphicRaycaster>();
                }
                // Without overrideSorting a nested canvas follows its parent's sorting, so the
                // sortingOrder set below would have no effect.
                canvas.overrideSorting = true;
                canvas.sortingOrder = order;

            }else{
                Renderer[] renders = GetComponentsInChildren<Renderer>();
                foreach (Renderer render in renders)
                {
                    render.sortingOrder = order;
                }
            }
        }
    }
}
