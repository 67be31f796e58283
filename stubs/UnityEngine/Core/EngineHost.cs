// Host side of the engine stand-in: Unity's player loop and scene loading, driven by the start program.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        /// <summary>
        /// Every Frame advances the clocks by this fixed step, whatever real time has passed; Unity
        /// measures the time each frame actually took.
        /// </summary>
        public static float frameStep = 1f / 60f;
        // (scaledDelta, unscaledDelta) once a frame, after Update and the coroutines.
        public static event Action<float, float> Ticking;

        internal static int prefabDepth, deferDepth;
        static bool inFrame;
        static string sceneRequest;
        static LoadSceneMode sceneRequestMode;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Component> behaviours = new List<Component>();
        static readonly List<ScriptableObject> scriptables = new List<ScriptableObject>();
        static readonly List<Object> pending = new List<Object>();
        static readonly List<(Object obj, double at)> destroys = new List<(Object, double)>();
        static readonly List<AsyncOperation> ops = new List<AsyncOperation>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly List<(string path, Object asset)> resources = new List<(string, Object)>();

        // ---------------------------------------------------------------- host API

        // One frame: FixedUpdate steps (and WaitForFixedUpdate), Update, coroutines, Ticking, LateUpdate,
        // WaitForEndOfFrame, pending destroys, then scene loads.
        public static void Frame()
        {
            inFrame = true;
            try
            {
                Time.frameCount++;
                Time.unscaledDelta = frameStep;
                Time.delta = frameStep * Time.timeScale;
                Time.unscaledNow += frameStep;
                Time.now += Time.delta;
                Input.BeginFrame();
                RunStarts();
                // No limit applies to how many fixed steps one frame can run: a large frameStep or
                // timeScale runs them all, while Unity caps the catch-up with
                // Time.maximumDeltaTime.
                while (Time.fixedDeltaTime > 0f && Time.fixedNow + Time.fixedDeltaTime <= Time.now + 1e-6)
                {
                    Time.fixedNow += Time.fixedDeltaTime;
                    Time.inFixed = true;
                    try
                    {
                        Each("FixedUpdate");
                        Coroutine.Run(Coroutine.Phase.Fixed);
                    }
                    finally
                    {
                        Time.inFixed = false;
                    }
                }
                RunStarts();
                Each("Update");
                Coroutine.Run(Coroutine.Phase.Update);
                Ticking?.Invoke(Time.delta, Time.unscaledDelta);
                Each("LateUpdate");
                Coroutine.Run(Coroutine.Phase.EndOfFrame);
                // Destroys that are due run only after the WaitForEndOfFrame coroutines have
                // resumed; Unity destroys objects before rendering, so they are already gone when
                // those coroutines resume.
                RunDestroys();
                ops.RemoveAll(op => op.Step());
                if (sceneRequest != null)
                {
                    string s = sceneRequest;
                    sceneRequest = null;
                    LoadSceneNow(s, sceneRequestMode);
                }
                objects.RemoveAll(g => g.destroyed);
                behaviours.RemoveAll(c => c.destroyed);
                scriptables.RemoveAll(s => s.destroyed);
                Coroutine.all.RemoveAll(c => c.finished);
            }
            finally
            {
                inFrame = false;
            }
        }

        public static void RegisterScene(string name, Action build)
        {
            scenes[name] = build;
        }

        public static void RegisterResource(string path, Object asset) => resources.Add((Resources.Norm(path), asset));

        // Builds an asset hierarchy: its objects get no messages, are not found, survive scene loads.
        public static GameObject Prefab(string name, Action<GameObject> build)
        {
            prefabDepth++;
            try
            {
                GameObject root = Batched(() => new GameObject(name), null);
                Batch(() => build?.Invoke(root));
                return root;
            }
            finally
            {
                prefabDepth--;
            }
        }

        // Runs code with Awake/OnEnable held back until it returns (as for a scene builder).
        public static void Batch(Action build) => Batched<object>(null, build);

        internal static T Batched<T>(Func<T> f, Action a)
        {
            deferDepth++;
            try
            {
                if (f != null) return f();
                a();
                return default;
            }
            finally
            {
                if (--deferDepth == 0) Flush();
            }
        }

        // Tests: destroys every object, clears scenes, resources, time, input; PlayerPrefs re-read from the file.
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (go.tr.parentTr == null) Kill(go);
            }
            foreach (IList l in new IList[] { objects, behaviours, scriptables, pending, destroys, ops, resources, Coroutine.all })
            {
                l.Clear();
            }
            scenes.Clear();
            sceneRequest = null;
            deferDepth = prefabDepth = 0;
            frameStep = 1f / 60f;
            Screen.width = 1080;
            Screen.height = 1920;
            Time.Reset();
            Input.Reset();
            Application.Reset();
            // Reset always seeds Random with 0, so test runs repeat; Unity gives Random a
            // different seed at each start.
            Random.InitState(0);
            SceneManager.Reset();
            PlayerPrefs.Reload();
        }

        // ---------------------------------------------------------------- messages

        static readonly Dictionary<(Type, string), MethodInfo[]> methodCache = new Dictionary<(Type, string), MethodInfo[]>();
        static readonly Dictionary<(Type, string), MethodInfo> msgCache = new Dictionary<(Type, string), MethodInfo>();

        // Methods of that name with at most one parameter, on the type and its base types, most derived first.
        static MethodInfo[] Methods(Type type, string name)
        {
            if (!methodCache.TryGetValue((type, name), out MethodInfo[] found))
            {
                var list = new List<MethodInfo>();
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1) list.Add(m);
                    }
                }
                methodCache[(type, name)] = found = list.ToArray();
            }
            return found;
        }

        // The message method (no parameter) of that name.
        static MethodInfo Msg(Object o, string name)
        {
            if (!msgCache.TryGetValue((o.GetType(), name), out MethodInfo m))
            {
                msgCache[(o.GetType(), name)] = m = Array.Find(Methods(o.GetType(), name), x => x.GetParameters().Length == 0);
            }
            return m;
        }

        internal static void Report(Exception e)
        {
            Debug.LogException(e);
        }

        static object Call(object target, MethodInfo m, object[] args = null)
        {
            try
            {
                return m?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e)
            {
                Report(e);
                return null;
            }
        }

        // SendMessage's lookup: a method of that name taking the value, or taking nothing.
        internal static bool CallByName(Object target, string name, object value)
        {
            MethodInfo m = Pick(target, name, value);
            Call(target, m, m == null || m.GetParameters().Length == 0 ? null : new[] { value });
            return m != null;
        }

        static MethodInfo Pick(Object target, string name, object value)
        {
            MethodInfo zero = null, one = null;
            foreach (MethodInfo m in Methods(target.GetType(), name))
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 0) zero ??= m;
                else if (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value)) one ??= m;
            }
            return value != null ? one ?? zero : zero ?? one;
        }

        // ---------------------------------------------------------------- objects and their life cycle

        internal static void Register(GameObject go)
        {
            if (!go.isAsset) objects.Add(go);
        }

        internal static IEnumerable<GameObject> LiveObjects()
        {
            foreach (GameObject go in objects.ToArray())
            {
                if (!go.destroyed && !go.dying) yield return go;
            }
        }

        // FindObjectsOfType: components (or GameObjects, or ScriptableObjects) of live objects, in creation order.
        internal static IEnumerable<Object> FindAll(Type type, bool includeInactive)
        {
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                foreach (ScriptableObject so in scriptables.ToArray())
                {
                    if (!so.destroyed && !so.dying && type.IsInstanceOfType(so)) yield return so;
                }
                yield break;
            }
            foreach (GameObject go in LiveObjects())
            {
                if (!includeInactive && !go.activeInHierarchy)
                {
                    continue;
                }
                if (type == typeof(GameObject))
                {
                    yield return go;
                }
                foreach (Component c in go.components.ToArray())
                {
                    if (!c.destroyed && !c.dying && type.IsInstanceOfType(c)) yield return c;
                }
            }
        }

        internal static void Attach(GameObject go, Component c)
        {
            c.go = go;
            go.components.Add(c);
            if (go.isAsset)
            {
                return;
            }
            behaviours.Add(c);
            if (deferDepth > 0)
            {
                c.pending = true;
                pending.Add(c);
            }
            else
            {
                Wake(c);
            }
        }

        internal static void AddScriptable(ScriptableObject so)
        {
            scriptables.Add(so);
            if (deferDepth > 0) pending.Add(so); else WakeScriptable(so);
        }

        static void WakeScriptable(ScriptableObject so)
        {
            if (!so.awoken && !so.destroyed)
            {
                so.awoken = true;
                Call(so, Msg(so, "Awake"));
            }
            if (!so.onEnabled && !so.destroyed)
            {
                so.onEnabled = true;
                Call(so, Msg(so, "OnEnable"));
            }
        }

        // What a builder made gets Awake/OnEnable now, in creation order.
        static void Flush()
        {
            while (pending.Count > 0)
            {
                Object[] list = pending.ToArray();
                pending.Clear();
                foreach (Object o in list)
                {
                    if (o is Component c) c.pending = false;
                }
                foreach (Object o in list)
                {
                    if (o is Component c) Wake(c); else WakeScriptable((ScriptableObject)o);
                }
            }
        }

        // Awake (once) and OnEnable when the component's object is active and the component enabled.
        internal static void Wake(Component c)
        {
            if (c.pending || c.destroyed || c.go.isAsset || !c.go.activeInHierarchy)
            {
                return;
            }
            if (!c.awoken)
            {
                c.awoken = true;
                Call(c, Msg(c, "Awake"));
                if (c.destroyed || !c.go.activeInHierarchy) return;
            }
            if (c is Behaviour b && b.enabledFlag && !c.onEnabled)
            {
                c.onEnabled = true;
                Call(c, Msg(c, "OnEnable"));
            }
        }

        internal static void Sleep(Component c)
        {
            if (c.onEnabled)
            {
                c.onEnabled = false;
                Call(c, Msg(c, "OnDisable"));
            }
        }

        // The object's active-in-hierarchy state changed: tell its components and its active children.
        internal static void Propagate(GameObject go, bool active)
        {
            foreach (Component c in go.components.ToArray())
            {
                if (active)
                {
                    Wake(c);
                    continue;
                }
                Sleep(c);
                if (c is MonoBehaviour mb) Coroutine.Stop(mb, _ => true);
            }
            foreach (Transform child in go.tr.children.ToArray())
            {
                if (child.go.activeFlag && !child.go.destroyed) Propagate(child.go, active);
            }
        }

        static void RunStarts()
        {
            foreach (Component c in behaviours.ToArray())
            {
                if (!c.started && !c.pending && c.awoken && !c.destroyed && c is Behaviour b && b.isActiveAndEnabled)
                {
                    c.started = true;
                    if (Call(c, Msg(c, "Start")) is IEnumerator e && c is MonoBehaviour mb && mb) mb.StartCoroutine(e);
                }
            }
        }

        static void Each(string message)
        {
            foreach (Component c in behaviours.ToArray())
            {
                if (c.started && !c.destroyed && c is Behaviour b && b.isActiveAndEnabled) Call(c, Msg(c, message));
            }
        }

        // ---------------------------------------------------------------- destroy, scenes

        internal static void ScheduleDestroy(Object obj, float t) => destroys.Add((obj, t > 0f ? Time.now + t : double.MinValue));

        static void RunDestroys()
        {
            for (int guard = 0; guard < 100; guard++)
            {
                var due = destroys.FindAll(d => d.at <= Time.now + 1e-6);
                if (due.Count == 0) return;
                destroys.RemoveAll(d => d.at <= Time.now + 1e-6);
                due.ForEach(d => Kill(d.obj));
            }
        }

        // Destroys now: OnDisable, then OnDestroy (for what was awake), then the object compares equal to null.
        internal static void Kill(Object o)
        {
            if (o is null || o.destroyed || o.dying || o is Transform)
            {
                if (o is Transform) Debug.LogError("Destroying the transform component is not allowed.");
                return;
            }
            o.dying = true;
            switch (o)
            {
                case GameObject go:
                    var all = new List<GameObject>();
                    Gather(go, all);
                    all.ForEach(g => g.dying = true);
                    all.ForEach(g => g.components.ToArray().ForEach(Sleep));
                    foreach (GameObject g in all)
                    {
                        foreach (Component c in g.components.ToArray())
                        {
                            if (c.awoken && !c.destroyed) Call(c, Msg(c, "OnDestroy"));
                        }
                    }
                    all.ForEach(g => g.components.ForEach(c => c.destroyed = true));
                    all.ForEach(g => g.destroyed = true);
                    go.tr.Attach(null);
                    break;
                case Component c:
                    Sleep(c);
                    if (c.awoken) Call(c, Msg(c, "OnDestroy"));
                    c.destroyed = true;
                    c.go.components.Remove(c);
                    break;
                case ScriptableObject so:
                    if (so.onEnabled) Call(so, Msg(so, "OnDisable"));
                    if (so.awoken) Call(so, Msg(so, "OnDestroy"));
                    so.destroyed = true;
                    break;
                default:
                    o.destroyed = true;
                    break;
            }
            Coroutine.all.ForEach(co => co.finished |= co.owner.destroyed);
        }

        static void ForEach<T>(this T[] items, Action<T> action) => Array.ForEach(items, action);

        static void Gather(GameObject go, List<GameObject> all)
        {
            all.Add(go);
            go.tr.children.ForEach(t => Gather(t.go, all));
        }

        internal static void RequestScene(string name, LoadSceneMode mode)
        {
            if (!inFrame)
            {
                // Outside a Frame, the scene loads at once within this call; Unity's
                // SceneManager.LoadScene never completes inside the call and finishes in the next
                // frame.
                LoadSceneNow(name, mode);
                return;
            }
            sceneRequest = name;
            sceneRequestMode = mode;
        }

        // Progress 0.5 and 0.9 at the end of the next two frames; the load at the end of the third.
        internal static AsyncOperation RequestSceneAsync(string name, LoadSceneMode mode)
        {
            if (!scenes.ContainsKey(name))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded: it was not registered.");
                return null;
            }
            var op = new AsyncOperation { finish = () => LoadSceneNow(name, mode) };
            ops.Add(op);
            return op;
        }

        // Destroys what is not DontDestroyOnLoad (Single mode), runs the builder, then Awake/OnEnable, sceneLoaded.
        static void LoadSceneNow(string name, LoadSceneMode mode)
        {
            if (!scenes.TryGetValue(name, out Action build))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded: it was not registered.");
                return;
            }
            if (mode == LoadSceneMode.Single)
            {
                foreach (GameObject go in objects.ToArray())
                {
                    if (!go.destroyed && go.tr.parentTr == null && !go.dontDestroy) Kill(go);
                }
                destroys.RemoveAll(d => d.obj.destroyed);
            }
            SceneManager.SetActive(new Scene(name), mode, () => Batch(build));
        }
    }
}
