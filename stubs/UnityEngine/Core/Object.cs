// Stand-in for UnityEngine.Object: identity, name, "destroyed equals null", Instantiate, Destroy and the Find helpers.
using System;
using System.Linq;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public class Object
    {
        static int nextId;
        [NonSerialized] internal int instanceId = ++nextId;
        [NonSerialized] internal bool destroyed;
        [NonSerialized] internal bool dying; // in OnDisable/OnDestroy of a destroy: no longer found
        [NonSerialized] string objName = "";

        public virtual string name
        {
            get => objName;
            set => objName = value;
        }

        public override int GetHashCode() => instanceId;

        public override bool Equals(object other)
        {
            if (other is Object o)
            {
                return this == o;
            }
            return other == null && destroyed;
        }

        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static bool operator ==(Object x, Object y)
        {
            if (x is null)
            {
                return y is null || y.destroyed;
            }
            if (y is null)
            {
                return x.destroyed;
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) => !(x == y);

        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;

        // Instantiate: see Cloner.cs for the copy rules.
        public static Object Instantiate(Object original) => Cloner.Instantiate(original, null, true, false, default, default);
        public static Object Instantiate(Object original, Transform parent) => Cloner.Instantiate(original, parent, false, false, default, default);
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) =>
            Cloner.Instantiate(original, parent, instantiateInWorldSpace, false, default, default);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) =>
            Cloner.Instantiate(original, null, true, true, position, rotation);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) =>
            Cloner.Instantiate(original, parent, true, true, position, rotation);
        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object =>
            (T)Instantiate((Object)original, parent, worldPositionStays);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T)Instantiate((Object)original, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object =>
            (T)Instantiate((Object)original, position, rotation, parent);

        public static void Destroy(Object obj) => Destroy(obj, 0f);

        public static void Destroy(Object obj, float t)
        {
            if (obj)
            {
                EngineHost.ScheduleDestroy(obj, t);
            }
        }

        /// <summary>
        /// Assets are destroyed too. Unity refuses to destroy an asset unless allowDestroyingAssets
        /// is passed.
        /// </summary>
        public static void DestroyImmediate(Object obj) => EngineHost.Kill(obj);

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go)
            {
                // The root is marked even when a child is given. Unity warns and leaves a non-root
                // object unmarked.
                go.transform.root.gameObject.dontDestroy = true;
            }
        }

        // Components (or GameObjects, ScriptableObjects) of live scene objects, in creation order; not assets.
        public static T FindObjectOfType<T>(bool includeInactive = false) where T : Object =>
            EngineHost.FindAll(typeof(T), includeInactive).FirstOrDefault() as T;

        public static T[] FindObjectsOfType<T>(bool includeInactive = false) where T : Object =>
            EngineHost.FindAll(typeof(T), includeInactive).Cast<T>().ToArray();
    }
}
