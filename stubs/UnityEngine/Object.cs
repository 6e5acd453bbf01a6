// Stand-in for UnityEngine's object model (Object, GameObject, Component, Behaviour, MonoBehaviour,
// ScriptableObject): only the members the game's scripts call, behaving as Unity does where their
// results depend on it. Not Unity's code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        private string _name;
        private static int nextId = 1;
        private readonly int id = nextId++;

        public virtual string name { get { return _name; } set { _name = value; } }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = ReferenceEquals(a, null) || a.destroyed, bn = ReferenceEquals(b, null) || b.destroyed;
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return o != null; }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && this == null; }
        public override int GetHashCode() { return id; }

        public static T Instantiate<T>(T original) where T : Object { return (T)Runtime.Clone(original, null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Runtime.Clone(original, parent); }
        /// <summary>
        /// worldPositionStays is ignored: the copy is always parented with its local values kept,
        /// where Unity with true keeps the original's world position.
        /// </summary>
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object { return (T)Runtime.Clone(original, parent); }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            // Awake and OnEnable of the copy already ran inside Clone (outside a scene build),
            // before the position and rotation are set here; in Unity they see the given values.
            var copy = (T)Runtime.Clone(original, null);
            var t = Runtime.TransformOf(copy);
            if (t != null) { t.position = position; t.rotation = rotation; }
            return copy;
        }
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            var copy = (T)Runtime.Clone(original, parent);
            var t = Runtime.TransformOf(copy);
            if (t != null) { t.position = position; t.rotation = rotation; }
            return copy;
        }
        public static Object Instantiate(Object original) { return Runtime.Clone(original, null); }

        public static void Destroy(Object obj) { Runtime.Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t) { Runtime.Destroy(obj, t); }
        public static void DestroyImmediate(Object obj) { Runtime.DestroyNow(obj); }
        public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            // Only components are searched, so FindObjectsOfType<GameObject> is always empty here,
            // unlike Unity, which returns the active GameObjects.
            return Runtime.AllObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().Where(c => c != null).ToArray();
        }
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// The instance is made with new and gets no Awake or OnEnable call, unlike Unity, which
        /// sends both on creation.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject, new() { return new T(); }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfFlag = true;
        internal bool dontDestroy;
        internal bool isPrefab;
        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            // Every object gets a RectTransform; in Unity an object made this way has a plain
            // Transform.
            var t = new RectTransform();
            t.Attach(this);
            Runtime.Register(this);
        }
        public GameObject(string name, params Type[] types) : this(name)
        {
            foreach (var ty in types) AddComponent(ty);
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeSelfFlag; } }
        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || transform.root.gameObject.isPrefab) return false;
                var p = transform.parent;
                return activeSelfFlag && (p == null || p.gameObject.activeInHierarchy);
            }
        }
        /// <summary>
        /// Always the active scene, unlike Unity, where an object kept across loads belongs to its
        /// own scene.
        /// </summary>
        public Scene scene { get { return SceneManagement.SceneManager.GetActiveScene(); } }

        public void SetActive(bool value)
        {
            if (activeSelfFlag == value || destroyed) return;
            bool before = activeInHierarchy;
            activeSelfFlag = value;
            Runtime.Emit((value ? "show " : "hide ") + Runtime.PathOf(this), true);
            if (before != activeInHierarchy) Runtime.ActiveChanged(this, activeInHierarchy);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            var c = (Component)Activator.CreateInstance(type, true);
            c.Attach(this);
            Runtime.ComponentAdded(c);
            return c;
        }

        public T GetComponent<T>() { return components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault(); }
        public Component GetComponent(Type type) { return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c)); }
        public Component GetComponent(string type) { return components.FirstOrDefault(c => !c.destroyed && c.GetType().Name == type); }
        public T[] GetComponents<T>() { return components.Where(c => !c.destroyed).OfType<T>().ToArray(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return GetComponentsInChildren<T>(includeInactive).FirstOrDefault(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return Runtime.Descendants(this, includeInactive).SelectMany(g => g.components.Where(c => !c.destroyed).OfType<T>()).ToArray();
        }
        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        public static GameObject Find(string name)
        {
            foreach (var g in Runtime.AllObjects())
                if (g.activeInHierarchy && (g.name == name || Runtime.PathOf(g) == name || Runtime.PathOf(g).EndsWith("/" + name))) return g;
            return null;
        }
    }

    public class Component : Object
    {
        private GameObject owner;
        internal void Attach(GameObject g) { owner = g; g.components.Add(this); }
        public GameObject gameObject { get { return owner; } }
        public Transform transform { get { return owner == null ? null : owner.transform; } }
        public override string name { get { return owner == null ? base.name : owner.name; } set { if (owner != null) owner.name = value; else base.name = value; } }
        public string tag { get { return owner.tag; } set { owner.tag = value; } }
        public T GetComponent<T>() { return owner.GetComponent<T>(); }
        public Component GetComponent(Type type) { return owner.GetComponent(type); }
        public Component GetComponent(string type) { return owner.GetComponent(type); }
        public T[] GetComponents<T>() { return owner.GetComponents<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive = false) { return owner.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return owner.GetComponentsInChildren<T>(includeInactive); }
        public T GetComponentInParent<T>() { return owner.GetComponentInParent<T>(); }
        internal Component CloneRaw() { return (Component)MemberwiseClone(); }
        internal void ResetOwner() { owner = null; }
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;
        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                Runtime.EnabledChanged(this);
            }
        }
        public bool isActiveAndEnabled { get { return _enabled && gameObject.activeInHierarchy; } }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine) { return Runtime.StartCoroutine(this, routine); }
        public Coroutine StartCoroutine(string methodName)
        {
            // Only a parameterless method is found; a missing one leaves m null and throws a
            // NullReferenceException, where Unity logs that the coroutine couldn't be started.
            var m = Runtime.FindMethod(GetType(), methodName, 0);
            return StartCoroutine((IEnumerator)m.Invoke(this, null));
        }
        public void StopCoroutine(Coroutine routine) { Runtime.StopCoroutine(this, routine); }
        public void StopCoroutine(IEnumerator routine) { Runtime.StopCoroutine(this, routine); }
        public void StopCoroutine(string methodName) { Runtime.StopCoroutine(this, methodName); }
        public void StopAllCoroutines() { Runtime.StopAllCoroutines(this); }
        public void Invoke(string methodName, float time) { Runtime.Invoke(this, methodName, time, -1f); }
        public void CancelInvoke() { Runtime.CancelInvoke(this, null); }
        public void CancelInvoke(string methodName) { Runtime.CancelInvoke(this, methodName); }
    }
}
