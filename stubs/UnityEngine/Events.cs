// Stand-in for UnityEngine.Events: UnityAction delegates and UnityEvent with listeners added from
// code or, as the inspector does, persistent ones (UnityEditor.Events.UnityEventTools, used by the
// host's scene table), which an Instantiate copy keeps, pointed at the copy's objects. Not Unity's code.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    /// <summary>The inspector's listeners, each a method of an object: they run before those added from code.</summary>
    public abstract class UnityEventBase
    {
        internal List<Delegate> persistent = new List<Delegate>();
        /// <summary>A new event for an Instantiate copy: the persistent listeners only, on the copies of their objects.</summary>
        internal UnityEventBase Copy(Dictionary<Object, Object> map)
        {
            var e = (UnityEventBase)Activator.CreateInstance(GetType());
            e.persistent = persistent.Select(d => d.Target is Object o && map.TryGetValue(o, out var n) ? Delegate.CreateDelegate(d.GetType(), n, d.Method) : d).ToList();
            return e;
        }
        protected void InvokePersistent(object arg)
        {
            foreach (var d in persistent.ToArray()) d.DynamicInvoke(d.Method.GetParameters().Length == 0 ? null : new[] { arg });
        }
    }

    /// <summary>Listeners run in the order added; a listener added or removed during Invoke takes effect next time.</summary>
    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void Invoke() { InvokePersistent(null); foreach (var l in listeners.ToArray()) l(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void Invoke(T0 arg0) { InvokePersistent(arg0); foreach (var l in listeners.ToArray()) l(arg0); }
    }
}

namespace UnityEditor.Events
{
    using UnityEngine.Events;

    /// <summary>The inspector's wiring of an event to a method of a scene or prefab object (no argument).</summary>
    public static class UnityEventTools
    {
        public static void AddVoidPersistentListener(UnityEventBase unityEvent, UnityAction call) { unityEvent.persistent.Add(call); }
    }
}
