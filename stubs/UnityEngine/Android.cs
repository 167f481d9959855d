// Stand-in for Unity's AndroidJavaObject and AndroidJavaClass: the device. Every call is logged and
// kept in AndroidJavaObject.calls for a test to read. The UnityPlayer class's static currentActivity
// is the one activity object; other object results are null and numbers 0, unless a test set a
// result for the method in AndroidJavaObject.results.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        public struct Call_ { public string className, method; public object[] args; }

        /// <summary>Every call made on the device, in order.</summary>
        public static readonly List<Call_> calls = new List<Call_>();
        /// <summary>Results a test sets per method name.</summary>
        public static readonly Dictionary<string, object> results = new Dictionary<string, object>();
        static AndroidJavaObject activity;

        /// <summary>The app's activity, as UnityPlayer.currentActivity gives it.</summary>
        public static AndroidJavaObject CurrentActivity { get { return activity ?? (activity = new AndroidJavaObject("com.unity3d.player.UnityPlayerActivity")); } }

        public string className { get; private set; }

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
            Record("<init>", args);
        }

        void Record(string method, object[] args)
        {
            calls.Add(new Call_ { className = className, method = method, args = args ?? new object[0] });
            Debug.Log("Android " + className + "." + method + "(" + string.Join(", ", args ?? new object[0]) + ")");
        }

        T Result<T>(string method)
        {
            if (results.TryGetValue(method, out object r)) return (T)r;
            return default(T);
        }

        public void Call(string methodName, params object[] args) { Record(methodName, args); }
        public T Call<T>(string methodName, params object[] args) { Record(methodName, args); return Result<T>(methodName); }
        public T CallStatic<T>(string methodName, params object[] args) { Record(methodName, args); return Result<T>(methodName); }
        public T GetStatic<T>(string fieldName)
        {
            if (fieldName == "currentActivity" && className == "com.unity3d.player.UnityPlayer" && typeof(T) == typeof(AndroidJavaObject))
                return (T)(object)CurrentActivity;
            if (results.ContainsKey(fieldName)) return Result<T>(fieldName);
            return typeof(T) == typeof(string) ? (T)(object)(className + "." + fieldName) : default(T);
        }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
