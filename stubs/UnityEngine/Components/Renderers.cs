// Stand-in for UnityEngine.Renderer, SpriteRenderer, LineRenderer, MeshRenderer, Material, Shader,
// ParticleSystem and UnityEngine.Rendering.SortingGroup: they keep what is set on them; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> known = new Dictionary<string, Shader>();

        // Any name is found (one instance per name): shaders are not compiled here.
        public static Shader Find(string name)
        {
            // Where Unity's Find gives null for a shader name it does not know, this stub creates
            // a Shader for the name and keeps it.
            if (!known.TryGetValue(name, out Shader s))
            {
                known[name] = s = new Shader { name = name };
            }
            return s;
        }
    }

    public class Material : Object
    {
        public Color color = Color.white;

        Material()
        {
        }

        public Material(Shader shader)
        {
            name = shader != null ? shader.name : "";
        }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
        }

        /// <summary>
        /// The body is empty in this stub, so the key and scale are ignored. Unity sets the scale
        /// of the named texture property on the material.
        /// </summary>
        public void SetTextureScale(string key, Vector2 scale) { }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
        public string sortingLayerName = "Default";
        public Material sharedMaterial;
        [NonSerialized] bool ownMaterial;

        // Like Unity, the first read gives this renderer its own copy of the shared material.
        public Material material
        {
            get
            {
                if (!ownMaterial || sharedMaterial == null)
                {
                    sharedMaterial = sharedMaterial != null ? new Material(sharedMaterial) : new Material(Shader.Find("Sprites/Default"));
                    ownMaterial = true;
                }
                return sharedMaterial;
            }
            set
            {
                sharedMaterial = value;
                ownMaterial = true;
            }
        }
    }

    // Primitives (GameObject.CreatePrimitive) get this; meshes hold no geometry here.
    public class MeshRenderer : Renderer
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class LineRenderer : Renderer
    {
        Vector3[] positions = { Vector3.zero, new Vector3(0f, 0f, 1f) };
        public bool useWorldSpace = true;
        public Color startColor = Color.white;
        public Color endColor = Color.white;
        public float startWidth = 1f;
        public float endWidth = 1f;

        public int positionCount
        {
            get => positions.Length;
            set => Array.Resize(ref positions, Math.Max(0, value));
        }

        public Vector3 GetPosition(int index) => positions[index];

        public void SetPosition(int index, Vector3 position)
        {
            if (index < 0 || index >= positions.Length)
            {
                Debug.LogError("LineRenderer.SetPosition index out of bounds!");
                return;
            }
            positions[index] = position;
        }

        public void SetPositions(Vector3[] values) => Array.Copy(values, positions, Math.Min(positions.Length, values.Length));
    }

    public class ParticleSystem : Component
    {
        bool playing;

        public bool isPlaying => playing;

        public void Play() => SetPlaying(true);
        public void Stop() => SetPlaying(false);

        // As in Unity, Play and Stop also reach the particle systems below this one.
        void SetPlaying(bool value)
        {
            foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>(true))
            {
                p.playing = value;
            }
        }
    }
}

namespace UnityEngine.Rendering
{
    public class SortingGroup : Behaviour
    {
        public int sortingOrder;
        public string sortingLayerName = "Default";
    }
}
