// Stand-in for UnityEngine.Component, Behaviour, MonoBehaviour and ScriptableObject (messages, coroutines).
using System;
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        [NonSerialized] internal GameObject go;
        [NonSerialized] internal bool awoken, onEnabled, started, pending;

        public GameObject gameObject => go;
        public Transform transform => go?.tr;

        public override string name
        {
            get => go != null ? go.name : base.name;
            set
            {
                if (go != null) go.name = value; else base.name = value;
            }
        }

        public string tag
        {
            get => go.tag;
            set => go.tag = value;
        }

        public bool CompareTag(string tag) => go.CompareTag(tag);
        public T GetComponent<T>() => go.GetComponent<T>();
        public Component GetComponent(Type type) => go.GetComponent(type);
        public Component GetComponent(string type) => go.GetComponent(type);
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public Component[] GetComponents(Type type) => go.GetComponents(type);
        public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
        public void SendMessage(string methodName) => go.SendMessage(methodName);
        public void SendMessage(string methodName, object value) => go.SendMessage(methodName, value);
        public void SendMessage(string methodName, SendMessageOptions options) => go.SendMessage(methodName, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options) => go.SendMessage(methodName, value, options);
    }

    public class Behaviour : Component
    {
        [NonSerialized] internal bool enabledFlag = true;

        // OnEnable/OnDisable on a change while the object is active.
        public bool enabled
        {
            get => enabledFlag;
            set
            {
                if (enabledFlag == value)
                {
                    return;
                }
                enabledFlag = value;
                if (go != null && !go.isAsset && !destroyed)
                {
                    if (value) EngineHost.Wake(this); else EngineHost.Sleep(this);
                }
            }
        }

        public bool isActiveAndEnabled => enabledFlag && go != null && !go.isAsset && go.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        // Runs the routine up to its first yield at once; the player loop resumes it.
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (go == null || go.isAsset || !go.activeInHierarchy)
            {
                // An object that is missing, an asset or inactive gives a warning here and a null
                // result; Unity logs this case as an error.
                Debug.LogWarning("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            return Coroutine.Start(this, routine);
        }

        public void StopAllCoroutines() => Coroutine.Stop(this, _ => true);

        public static void print(object message) => Debug.Log(message);
    }

    public class ScriptableObject : Object
    {
        [NonSerialized] internal bool awoken, onEnabled;

        public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));

        // Awake and OnEnable at once (held back inside a scene builder or EngineHost.Batch).
        public static ScriptableObject CreateInstance(Type type)
        {
            var so = (ScriptableObject)Activator.CreateInstance(type, true);
            EngineHost.AddScriptable(so);
            return so;
        }
    }
}
