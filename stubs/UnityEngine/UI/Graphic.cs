// Stands in for uGUI's graphics: Graphic (colour; its dirty callbacks never fire), Image, Text, and the
// VertexHelper/UIVertex mesh data that mesh effects read. Nothing is drawn.
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public struct UIVertex
    {
        public Vector3 position;
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        // UniRx's Dirty*CallbackAsObservable register here; nothing is drawn, so nothing gets dirty.
        public void RegisterDirtyLayoutCallback(UnityAction action) { }
        public void UnregisterDirtyLayoutCallback(UnityAction action) { }
        public void RegisterDirtyVerticesCallback(UnityAction action) { }
        public void UnregisterDirtyVerticesCallback(UnityAction action) { }
        public void RegisterDirtyMaterialCallback(UnityAction action) { }
        public void UnregisterDirtyMaterialCallback(UnityAction action) { }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }

    public class Image : MaskableGraphic
    {
        public enum Type
        {
            Simple,
            Sliced,
            Tiled,
            Filled
        }

        private float imageFillAmount = 1f;

        public Sprite sprite { get; set; }

        public Type type { get; set; }

        // Kept within [0, 1].
        public float fillAmount
        {
            get { return imageFillAmount; }
            set { imageFillAmount = Mathf.Clamp01(value); }
        }
    }

    public class Text : MaskableGraphic
    {
        private string content = "";

        // Never null: null reads back as "".
        public virtual string text
        {
            get { return content; }
            set { content = value ?? ""; }
        }
    }

    public class VertexHelper
    {
        private readonly List<UIVertex> vertices = new List<UIVertex>();

        public int currentVertCount
        {
            get { return vertices.Count; }
        }

        public void AddVert(UIVertex v)
        {
            vertices.Add(v);
        }

        public void PopulateUIVertex(ref UIVertex vertex, int i)
        {
            vertex = vertices[i];
        }
    }
}
