// Stand-in for Unity's serializer copy behind Object.Instantiate.
// Serialized fields are copied, references into the copied hierarchy are re-pointed to the copies, references outside
// it kept, [Serializable] plain objects, lists and arrays deep-copied.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        static readonly Assembly stubs = typeof(Object).Assembly;
        const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        // Unity's rule: public or [SerializeField], not [NonSerialized]/readonly/delegate. The stand-ins' own
        // classes (lenient) also keep their private fields, as the engine keeps its native state.
        internal static bool Serialized(FieldInfo f, bool lenient)
        {
            if (f.IsStatic || f.IsNotSerialized || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType))
            {
                return false;
            }
            return f.IsPublic || f.IsDefined(typeof(SerializeField), false) || (lenient && f.DeclaringType.Assembly == stubs);
        }

        internal static bool SerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 && SerializableType(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return SerializableType(t.GetGenericArguments()[0]);
            }
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface || t.IsPointer || (t.Namespace ?? "").StartsWith("System"))
            {
                return false;
            }
            return t.Assembly == stubs || (t.Attributes & TypeAttributes.Serializable) != 0;
        }

        static object New(Type t) =>
            t.IsValueType || t.GetConstructor(Declared, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true)
                : RuntimeHelpers.GetUninitializedObject(t);

        internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            for (Type t = src.GetType(); t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
            {
                bool lenient = t.Assembly == stubs;
                foreach (FieldInfo f in t.GetFields(Declared))
                {
                    if (Serialized(f, lenient) && TryClone(f.GetValue(src), f.FieldType, map, depth, out object v))
                    {
                        f.SetValue(dst, v);
                    }
                }
            }
        }

        // False: leave the copy's own value (what Unity does for what it can't serialize).
        static bool TryClone(object v, Type declared, Dictionary<Object, Object> map, int depth, out object result)
        {
            result = v;
            // Unity's serializer gives a null field of a plain [Serializable] class a new
            // instance. Here a null is copied only into a UnityEngine.Object field, and any other
            // null field keeps the copy's own value.
            if (v == null)
            {
                return typeof(Object).IsAssignableFrom(declared);
            }
            if (v is Object o)
            {
                result = map != null && map.TryGetValue(o, out Object copy) ? copy : o;
                return true;
            }
            Type t = v.GetType();
            if (!SerializableType(t))
            {
                return false;
            }
            if (t.IsValueType || v is string)
            {
                return true;
            }
            if (depth > 10)
            {
                return false;
            }
            if (v is Array a)
            {
                Type et = t.GetElementType();
                Array na = Array.CreateInstance(et, a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    if (TryClone(a.GetValue(i), et, map, depth + 1, out object e)) na.SetValue(e, i);
                }
                result = na;
                return true;
            }
            if (v is IList list)
            {
                Type et = t.GetGenericArguments()[0];
                var nl = (IList)Activator.CreateInstance(t);
                foreach (object item in list)
                {
                    nl.Add(TryClone(item, et, map, depth + 1, out object e) ? e : et.IsValueType ? Activator.CreateInstance(et) : null);
                }
                result = nl;
                return true;
            }
            // Unity copies a plain object as its field's declared type unless the field has
            // [SerializeReference]. This stub creates the object's runtime type, so a subclass
            // survives the copy.
            result = New(t);
            CopyFields(v, result, map, depth + 1);
            return true;
        }

        internal static Object Instantiate(Object original, Transform parent, bool worldStays, bool setPose, Vector3 pos, Quaternion rot)
        {
            if (!original)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            return EngineHost.Batched(() => Copy(original, parent, worldStays, setPose, pos, rot), null);
        }

        static Object Copy(Object original, Transform parent, bool worldStays, bool setPose, Vector3 pos, Quaternion rot)
        {
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                var asset = (Object)New(original.GetType());
                CopyFields(original, asset, null, 0);
                asset.name = original.name + "(Clone)";
                if (asset is ScriptableObject so) EngineHost.AddScriptable(so);
                return asset;
            }
            var map = new Dictionary<Object, Object>();
            var pairs = new List<(Component, Component)>();
            GameObject root = CloneTree(srcGo, null, map, pairs);
            root.name = srcGo.name + "(Clone)";
            foreach (var (s, d) in pairs)
            {
                CopyFields(s, d, map, 0);
                if (s is Behaviour sb) ((Behaviour)d).enabledFlag = sb.enabledFlag;
            }
            Transform rt = root.transform;
            if (setPose)
            {
                rt.SetParent(parent, false);
                rt.position = pos;
                rt.rotation = rot;
            }
            else if (parent == null || worldStays)
            {
                rt.position = srcGo.transform.position;
                rt.rotation = srcGo.transform.rotation;
                rt.SetParent(parent, true);
            }
            else
            {
                rt.SetParent(parent, false);
            }
            return map[original];
        }

        static GameObject CloneTree(GameObject src, GameObject parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var go = new GameObject(src.name, src.transform is RectTransform)
            {
                activeFlag = src.activeFlag, tag = src.tag, layer = src.layer,
            };
            map[src] = go;
            map[src.transform] = go.transform;
            go.transform.CopyFrom(src.transform);
            if (parent != null)
            {
                go.transform.Attach(parent.transform);
            }
            foreach (Component c in src.components.ToArray())
            {
                if (c is Transform || c.destroyed)
                {
                    continue;
                }
                var n = (Component)New(c.GetType());
                EngineHost.Attach(go, n);
                map[c] = n;
                pairs.Add((c, n));
            }
            foreach (Transform child in src.transform.children.ToArray())
            {
                CloneTree(child.gameObject, go, map, pairs);
            }
            return go;
        }
    }
}
