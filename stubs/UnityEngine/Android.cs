// Stand-in for Unity's Android Java bridge (UnityEngine.AndroidJavaClass, AndroidJavaObject): no
// Java runs here; each call made through it is written to the log.
using System;
using System.Linq;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    public class AndroidJavaObject : IDisposable
    {
        readonly string _name;

        public AndroidJavaObject(string className, params object[] args)
        {
            _name = className;
            if (!(this is AndroidJavaClass)) Log("new " + className, args);
        }

        void Log(string call, object[] args)
        {
            Debug.Log("[Java] " + call + "(" + string.Join(", ", args.Select(a => a is AndroidJavaRunnable ? "runnable" : a)) + ")");
            foreach (var runnable in args.OfType<AndroidJavaRunnable>()) runnable();
        }

        T Result<T>(string name)
        {
            return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaClass(name) : default(T);
        }

        public void Call(string method, params object[] args) { Log(_name + "." + method, args); }
        public T GetStatic<T>(string field) { return Result<T>(_name + "." + field); }
        public T CallStatic<T>(string method, params object[] args)
        {
            Log(_name + "." + method, args);
            return Result<T>(_name + "." + method + "()");
        }

        public void Dispose() { }
        public override string ToString() { return _name; }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
