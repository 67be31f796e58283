// Stands in for uGUI's graphics: Graphic (colour, dirty callbacks), Image, Text, and the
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
        private Color graphicColor = Color.white;
        [System.NonSerialized] private UnityAction onDirtyLayout;
        [System.NonSerialized] private UnityAction onDirtyVertices;
        [System.NonSerialized] private UnityAction onDirtyMaterial;

        public virtual Color color
        {
            get { return graphicColor; }
            set
            {
                if (graphicColor != value)
                {
                    graphicColor = value;
                    SetVerticesDirty();
                }
            }
        }

        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }

        public virtual void SetLayoutDirty() { onDirtyLayout?.Invoke(); }
        public virtual void SetVerticesDirty() { onDirtyVertices?.Invoke(); }
        public virtual void SetMaterialDirty() { onDirtyMaterial?.Invoke(); }

        public void RegisterDirtyLayoutCallback(UnityAction action) { onDirtyLayout += action; }
        public void UnregisterDirtyLayoutCallback(UnityAction action) { onDirtyLayout -= action; }
        public void RegisterDirtyVerticesCallback(UnityAction action) { onDirtyVertices += action; }
        public void UnregisterDirtyVerticesCallback(UnityAction action) { onDirtyVertices -= action; }
        public void RegisterDirtyMaterialCallback(UnityAction action) { onDirtyMaterial += action; }
        public void UnregisterDirtyMaterialCallback(UnityAction action) { onDirtyMaterial -= action; }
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

        private Sprite imageSprite;
        private Type imageType;
        private float imageFillAmount = 1f;

        public Sprite sprite
        {
            get { return imageSprite; }
            set
            {
                if (imageSprite != value)
                {
                    imageSprite = value;
                    SetLayoutDirty();
                    SetVerticesDirty();
                }
            }
        }

        public Type type
        {
            get { return imageType; }
            set
            {
                if (imageType != value)
                {
                    imageType = value;
                    SetVerticesDirty();
                }
            }
        }

        // Kept within [0, 1].
        public float fillAmount
        {
            get { return imageFillAmount; }
            set
            {
                float clamped = Mathf.Clamp01(value);
                if (imageFillAmount != clamped)
                {
                    imageFillAmount = clamped;
                    SetVerticesDirty();
                }
            }
        }
    }

    public class Text : MaskableGraphic
    {
        private string content = "";

        // Never null: null reads back as "".
        public virtual string text
        {
            get { return content; }
            set
            {
                string next = value ?? "";
                if (content != next)
                {
                    content = next;
                    SetLayoutDirty();
                    SetVerticesDirty();
                }
            }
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
