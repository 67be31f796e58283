// The start program's part (the editor's): the project's ScriptableObject assets, each created once and
// shared by every script that names it, and the inspector's filling of serialized fields.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Play
{
    public static class Assets
    {
        static readonly Dictionary<string, ScriptableObject> shared = new Dictionary<string, ScriptableObject>();
        static readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite>();

        /// <summary>Value assets of these types are several, told apart by the field that names them.</summary>
        static readonly HashSet<Type> named = new HashSet<Type> { typeof(IntValue), typeof(BoolValue), typeof(FloatValue) };

        /// <summary>Fields of other names that hold the same asset.</summary>
        static readonly Dictionary<string, string> alias = new Dictionary<string, string>
        {
            { "vipvalue", "vip" }, { "drawendsignal", "drawend" }, { "drawendvalue", "drawend" },
        };

        public static void Clear()
        {
            shared.Clear();
            sprites.Clear();
        }

        public static T Get<T>(string field = null) where T : ScriptableObject => (T)Get(typeof(T), field);

        public static ScriptableObject Get(Type type, string field)
        {
            string key = type.Name;
            if (named.Contains(type))
            {
                string f = field.ToLowerInvariant();
                key += ":" + (alias.TryGetValue(f, out var a) ? a : f);
            }
            if (!shared.TryGetValue(key, out var asset))
            {
                // Filled before its Awake and OnEnable, as a loaded asset is.
                EngineHost.Batch(() =>
                {
                    asset = ScriptableObject.CreateInstance(type);
                    asset.name = key;
                    shared[key] = asset;
                    Wire(asset, null);
                });
            }
            return asset;
        }

        /// <summary>One sprite per name, as an imported texture would be.</summary>
        public static Sprite Sprite(string name)
        {
            if (!sprites.TryGetValue(name, out var s))
            {
                var tex = new Texture2D(4, 4);
                s = UnityEngine.Sprite.Create(tex, new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
                s.name = name;
                sprites[name] = s;
            }
            return s;
        }

        /// <summary>
        /// The inspector's part: every serialized field still unset gets the shared asset of its type, a
        /// named sprite, or (on a scene or prefab object) a child object holding a component of its type.
        /// Arrays, prefabs and cross references are the builders' own.
        /// </summary>
        public static void Wire(object target, GameObject owner)
        {
            for (var t = target.GetType(); t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.IsNotSerialized || f.IsDefined(typeof(HideInInspector)) || f.GetValue(target) != null)
                    {
                        continue;
                    }
                    var value = Make(f.FieldType, f.Name, owner);
                    if (value != null)
                    {
                        f.SetValue(target, value);
                    }
                }
            }
        }

        static object Make(Type type, string name, GameObject owner)
        {
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                return type.IsAbstract ? null : Get(type, name);
            }
            if (type == typeof(Sprite))
            {
                return Sprite(name);
            }
            if (owner == null || !(type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)))
            {
                return null;
            }
            var child = Child(owner, name);
            if (type == typeof(GameObject))
            {
                return child;
            }
            if (typeof(Transform).IsAssignableFrom(type))
            {
                // A transform the scripts scale or move is a picture on screen (a lock, a mask, a mark).
                child.AddComponent<Image>();
                return child.transform;
            }
            var c = child.AddComponent(Concrete(type));
            Wire(c, child);
            return c;
        }

        static Type Concrete(Type type)
        {
            if (type == typeof(Collider2D))
            {
                return typeof(BoxCollider2D);
            }
            if (type == typeof(Renderer))
            {
                return typeof(SpriteRenderer);
            }
            if (type == typeof(Graphic) || type == typeof(MaskableGraphic))
            {
                return typeof(Image);
            }
            return type;
        }

        /// <summary>A child object; under a UI object it is a UI object too.</summary>
        public static GameObject Child(GameObject parent, string name, params Type[] components)
        {
            var go = parent.transform is RectTransform ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
            go.transform.SetParent(parent.transform, false);
            foreach (var c in components)
            {
                go.AddComponent(c);
            }
            return go;
        }

        /// <summary>A component on a new child, with its own fields wired.</summary>
        public static T Add<T>(GameObject parent, string name) where T : Component
        {
            var c = Child(parent, name).AddComponent<T>();
            Wire(c, c.gameObject);
            return c;
        }
    }
}
