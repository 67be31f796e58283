// Stand-in for UnityEngine.SceneManagement (scenes are builders registered with EngineHost) and UnityEngine.Resources
// (answers from EngineHost.RegisterResource).
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        /// <summary>
        /// The scene carries only a name, and before the host loads a scene the active scene's name
        /// is null; Unity's Scene also has buildIndex, path, isLoaded and more.
        /// </summary>
        public string name { get; }

        internal Scene(string name)
        {
            this.name = name;
        }
    }

    public static class SceneManager
    {
        static Scene active = new Scene(null);

        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => active;

        // Outside a frame the scene loads at once; from game code, at the end of the current frame.
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => EngineHost.RequestScene(sceneName, mode);

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) =>
            EngineHost.RequestSceneAsync(sceneName, mode);

        internal static void SetActive(Scene s, LoadSceneMode mode, Action build)
        {
            active = s;
            build();
            sceneLoaded?.Invoke(s, mode);
        }

        internal static void Reset() => active = new Scene(null);
    }
}

namespace UnityEngine
{
    public static class Resources
    {
        internal static string Norm(string path) => (path ?? "").Replace('\\', '/').Trim().Trim('/');

        public static Object Load(string path) => Load(path, typeof(Object));

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

        public static Object Load(string path, Type type)
        {
            Object[] all = Find(path, type, true);
            return all.Length > 0 ? all[0] : null;
        }

        public static Object[] LoadAll(string path) => Find(path, typeof(Object), false);

        public static T[] LoadAll<T>(string path) where T : Object => Array.ConvertAll(Find(path, typeof(T), false), o => (T)o);

        // What was registered at that path (or, for LoadAll, under that folder), in registration order.
        static Object[] Find(string path, Type type, bool exact)
        {
            string p = Norm(path);
            var list = new List<Object>();
            foreach (var (key, asset) in EngineHost.resources)
            {
                if (key == p || (!exact && (p == "" || key.StartsWith(p + "/"))))
                {
                    Object o = type.IsInstanceOfType(asset) ? asset
                        : asset is GameObject go && typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : null;
                    if (o) list.Add(o);
                }
            }
            return list.ToArray();
        }
    }
}
