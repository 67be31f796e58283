// Stands in for Unity's Android bridge (AndroidJavaObject, AndroidJavaClass, AndroidJavaProxy).
// There is no Java VM here: a Java class name reaches the C# stand-in marked [JavaClass(name)]
// (stubs/NativeSdk), and methods and fields are found by name with reflection.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>Host side: registers a C# class as the stand-in for a Java class name.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class JavaClassAttribute : Attribute
    {
        public readonly string name;

        public JavaClassAttribute(string name)
        {
            this.name = name;
        }
    }

    public class AndroidJavaObject : IDisposable
    {
        const BindingFlags Statics = BindingFlags.Public | BindingFlags.Static;
        const BindingFlags Members = BindingFlags.Public | BindingFlags.Instance;
        static Dictionary<string, Type> registry;

        protected Type type;
        internal object target;

        internal AndroidJavaObject(object target)
        {
            this.target = target;
            type = target.GetType();
        }

        protected AndroidJavaObject()
        {
        }

        protected static Type FindClass(string className)
        {
            if (registry == null)
            {
                registry = new Dictionary<string, Type>();
                foreach (var t in typeof(JavaClassAttribute).Assembly.GetTypes())
                {
                    var a = t.GetCustomAttribute<JavaClassAttribute>();
                    if (a != null)
                    {
                        registry[a.name] = t;
                    }
                }
            }
            if (!registry.TryGetValue(className, out var found))
            {
                // Unity reports a missing Java class as an AndroidJavaException, but this stub
                // throws a plain Exception that carries the Java error name in its message.
                throw new Exception("java.lang.ClassNotFoundException: " + className);
            }
            return found;
        }

        public void Call(string methodName, params object[] args)
        {
            Invoke(target, Members, methodName, args);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            return Wrap<T>(Invoke(target, Members, methodName, args));
        }

        public T CallStatic<T>(string methodName, params object[] args)
        {
            return Wrap<T>(Invoke(null, Statics, methodName, args));
        }

        public T GetStatic<T>(string fieldName)
        {
            var f = type.GetField(fieldName, Statics);
            // Unity reads a Java static field, but this stub falls back to a public static C#
            // property of that name when no field is found.
            var p = f == null ? type.GetProperty(fieldName, Statics) : null;
            if (f == null && p == null)
            {
                throw new Exception("java.lang.NoSuchFieldError: " + type.Name + "." + fieldName);
            }
            return Wrap<T>(f != null ? f.GetValue(null) : p.GetValue(null));
        }

        public void Dispose()
        {
            // Nothing to release: no JNI references here.
        }

        object Invoke(object self, BindingFlags flags, string methodName, object[] args)
        {
            args ??= new object[] { null }; // Call(name, null): one null argument
            // Unity picks a method by the JNI signature it builds from the argument types. This
            // stub takes the first method GetMethods returns that has the same name and count and
            // whose parameters accept the arguments. A wrapped AndroidJavaObject is first
            // unwrapped to its target.
            foreach (var m in type.GetMethods(flags))
            {
                var ps = m.GetParameters();
                if (m.Name != methodName || ps.Length != args.Length)
                {
                    continue;
                }
                var actual = new object[args.Length];
                bool fits = true;
                for (int i = 0; i < ps.Length && fits; i++)
                {
                    var a = args[i];
                    if (a is AndroidJavaObject j && !ps[i].ParameterType.IsInstanceOfType(a))
                    {
                        a = j.target;
                    }
                    fits = a == null ? !ps[i].ParameterType.IsValueType : ps[i].ParameterType.IsInstanceOfType(a);
                    actual[i] = a;
                }
                if (fits)
                {
                    return m.Invoke(self, actual);
                }
            }
            throw new Exception("java.lang.NoSuchMethodError: " + type.Name + "." + methodName + " with " + args.Length + " argument(s)");
        }

        static T Wrap<T>(object result)
        {
            if (result == null)
            {
                return default;
            }
            if (typeof(T) == typeof(AndroidJavaObject) && !(result is AndroidJavaObject))
            {
                return (T)(object)new AndroidJavaObject(result);
            }
            return (T)result;
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
        {
            type = FindClass(className);
        }
    }

    /// <summary>A C# object the native side calls back by method name, as if it implemented a Java interface.</summary>
    public class AndroidJavaProxy
    {
        internal readonly string interfaceName;

        public AndroidJavaProxy(string javaInterface)
        {
            interfaceName = javaInterface;
        }

        public virtual AndroidJavaObject Invoke(string methodName, object[] args)
        {
            args ??= new object[0];
            foreach (var m in GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance))
            {
                if (m.Name == methodName && m.GetParameters().Length == args.Length)
                {
                    var result = m.Invoke(this, args);
                    return result == null ? null : result as AndroidJavaObject ?? new AndroidJavaObject(result);
                }
            }
            throw new Exception("No method " + methodName + " on proxy of " + interfaceName);
        }
    }
}
