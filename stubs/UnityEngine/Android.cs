// Stand-in for UnityEngine's Android bridge (AndroidJavaClass, AndroidJavaObject): there is no Android
// device here, so each call is only printed and answers a blank object. Not Unity's code.
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        protected readonly string className;
        public AndroidJavaObject(string className) { this.className = className; }
        public T Call<T>(string method, params object[] args) { Runtime.Emit("android " + className + "." + method); return Blank<T>(); }
        public void Call(string method, params object[] args) { Runtime.Emit("android " + className + "." + method); }
        public T GetStatic<T>(string field) { return Blank<T>(); }
        public T CallStatic<T>(string method, params object[] args) { Runtime.Emit("android " + className + "." + method); return Blank<T>(); }
        static T Blank<T>() { return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(typeof(T).Name) : default(T); }
    }
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}
