// Stand-in for UnityEngine.GameObject: components, active state, tag/layer, Find and SendMessage.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal Transform tr;
        [NonSerialized] internal bool activeFlag = true, isAsset, dontDestroy;
        string tagName = "Untagged";

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, false) { }

        public GameObject(string name, params Type[] components) : this(name, Array.IndexOf(components, typeof(RectTransform)) >= 0)
        {
            foreach (Type t in components)
            {
                if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
            }
        }

        internal GameObject(string name, bool rect)
        {
            this.name = name;
            isAsset = EngineHost.prefabDepth > 0;
            tr = rect ? new RectTransform() : new Transform();
            tr.go = this;
            components.Add(tr);
            EngineHost.Register(this);
        }

        public Transform transform => tr;
        public GameObject gameObject => this;
        /// <summary>
        /// Any int is kept as the layer here; Unity only accepts layers 0 to 31 and logs an error
        /// for other values.
        /// </summary>
        public int layer { get; set; }
        public bool activeSelf => activeFlag;

        public string tag
        {
            get => tagName;
            // Any string is accepted as a tag here, and null becomes "Untagged"; Unity throws for
            // a tag that is not defined in the project's tag list.
            set => tagName = value ?? "Untagged";
        }

        /// <summary>
        /// This is a plain string compare, so an undefined tag just gives false; Unity logs an
        /// error when asked about a tag that is not defined.
        /// </summary>
        public bool CompareTag(string tag) => tagName == tag;

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = tr; t != null; t = t.parentTr)
                {
                    if (!t.go.activeFlag) return false;
                }
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (activeFlag == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            activeFlag = value;
            if (was != activeInHierarchy && !isAsset && !destroyed)
            {
                EngineHost.Propagate(this, !was);
            }
        }

        // ---- components

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (typeof(Transform).IsAssignableFrom(type))
            {
                if (type == typeof(RectTransform) && !(tr is RectTransform)) tr.ReplaceWith(new RectTransform());
                return tr;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            EngineHost.Attach(this, c);
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

        public Component GetComponent(Type type) => components.Find(c => type.IsInstanceOfType(c));

        public Component GetComponent(string type) => components.Find(c => c.GetType().Name == type || c.GetType().FullName == type);

        public T[] GetComponents<T>() => Collect<T>(false, false, true);

        public Component[] GetComponents(Type type) => components.FindAll(c => type.IsInstanceOfType(c)).ToArray();

        public T GetComponentInChildren<T>(bool includeInactive = false) => First(Collect<T>(true, false, includeInactive));

        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Collect<T>(true, false, includeInactive);

        public T GetComponentInParent<T>() => First(Collect<T>(false, true, false));

        static T First<T>(T[] all) => all.Length > 0 ? all[0] : default;

        // This object, then depth-first its children (or its parents); inactive objects only when asked.
        T[] Collect<T>(bool children, bool parents, bool includeInactive)
        {
            var list = new List<T>();
            var todo = new List<GameObject> { this };
            for (int i = 0; i < todo.Count; i++)
            {
                GameObject go = todo[i];
                if (includeInactive || go.activeInHierarchy)
                {
                    foreach (Component c in go.components)
                    {
                        if (c is T t && !c.destroyed) list.Add(t);
                    }
                }
                if (parents && go.tr.parentTr != null)
                {
                    todo.Add(go.tr.parentTr.go);
                }
                if (children)
                {
                    todo.InsertRange(i + 1, go.tr.children.ConvertAll(t => t.go));
                }
            }
            return list.ToArray();
        }

        // ---- messages

        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);

        // Calls the method of that name (any visibility, base types too) on every component of an active object.
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!activeInHierarchy || isAsset)
            {
                return;
            }
            bool found = false;
            foreach (Component c in components.ToArray())
            {
                if (!c.destroyed) found |= EngineHost.CallByName(c, methodName, value);
            }
            if (!found && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        // ---- finding (active scene objects only)

        public static GameObject Find(string name)
        {
            string path = name.TrimStart('/');
            int slash = path.IndexOf('/');
            foreach (GameObject go in EngineHost.LiveObjects())
            {
                if (!go.activeInHierarchy || (name.StartsWith("/") && go.tr.parentTr != null))
                {
                    continue;
                }
                if (slash < 0 && go.name == path)
                {
                    return go;
                }
                if (slash > 0 && go.name == path.Substring(0, slash))
                {
                    Transform t = go.tr.Find(path.Substring(slash + 1));
                    if (t != null && t.go.activeInHierarchy) return t.go;
                }
            }
            return null;
        }

        public static GameObject FindWithTag(string tag)
        {
            foreach (GameObject go in EngineHost.LiveObjects())
            {
                if (go.tagName == tag && go.activeInHierarchy) return go;
            }
            return null;
        }

        // A plain object with a renderer (nothing renders here).
        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var go = new GameObject(type.ToString());
            // Only a renderer is added, and only if such a type exists; a Unity primitive also
            // gets a MeshFilter with its mesh and a matching collider.
            Type renderer = Type.GetType("UnityEngine.MeshRenderer") ?? Type.GetType("UnityEngine.Renderer");
            if (renderer != null && !renderer.IsAbstract) go.AddComponent(renderer);
            return go;
        }
    }
}
