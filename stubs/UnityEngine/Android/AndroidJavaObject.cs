// Stand-in for UnityEngine.AndroidJavaClass/AndroidJavaObject: the phone's Java side. A call goes to the Phone stand-in, which answers the way the native side does.
using System;

namespace UnityEngine
{
    public class AndroidJavaObject : IDisposable
    {
        protected readonly string className;

        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        public void Call(string methodName, params object[] args) => Phone.Call(methodName, args);

        public T Call<T>(string methodName, params object[] args)
        {
            object r = Phone.Call(methodName, args);
            return r is T t ? t : default(T);
        }

        /// <summary>
        /// Unity reads the Java static field, but this stub gives a new object named after the
        /// field, or default for any other type.
        /// </summary>
        public T GetStatic<T>(string fieldName)
        {
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject(fieldName);
            return default(T);
        }

        public void CallStatic(string methodName, params object[] args) => Phone.Call(methodName, args);
        public T CallStatic<T>(string methodName, params object[] args) => Call<T>(methodName, args);

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
