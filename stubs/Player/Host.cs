// The host program (stand-in for the Unity player): builds the objects a scene holds from the scene
// table, fills their inspector fields with blank placeholders named after the field, runs the frame
// loop and takes typed commands. Tests drive scenes through the same class.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using Object = UnityEngine.Object;
using Pointer = UnityEngine.StandIn.Pointer;

public class Host
{
    public bool Quit { get { return Runtime.QuitRequested; } }

    /// <summary>Clears the engine and opens a scene, then runs its first frame (Start).</summary>
    public void Start(string sceneKey)
    {
        Runtime.Reset();
        Runtime.HasScene = SceneTable.Has;
        Runtime.BuildScene = k => SceneTable.Build(k, new SceneBuilder());
        Runtime.LoadScene(sceneKey);
        Runtime.Step();
    }

    /// <summary>
    /// One typed command: wait &lt;seconds&gt; | call &lt;object&gt; &lt;Component&gt;.&lt;Method&gt; [args] |
    /// type &lt;object&gt; &lt;text&gt; | press &lt;object&gt; | mouse down|move|up &lt;x&gt; &lt;y&gt; (world units) |
    /// key &lt;KeyCode&gt; | show | quit. Returns what the command itself answers; changes print as they happen.
    /// </summary>
    public List<string> Execute(string line)
    {
        var outp = new List<string>();
        var parts = line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
        if (parts.Length == 0) return outp;
        try
        {
            switch (parts[0])
            {
                case "wait": Runtime.Run(float.Parse(parts[1], CultureInfo.InvariantCulture)); break;
                case "call": Call(parts[1], parts[2]); break;
                case "type": Type(parts[1], parts.Length > 2 ? parts[2] : ""); break;
                case "press": Press(parts[1]); break;
                case "mouse": Mouse(parts[1], parts.Length > 2 ? parts[2] : "0 0"); break;
                case "key": Input.Key((KeyCode)Enum.Parse(typeof(KeyCode), parts[1])); Runtime.Step(); break;
                case "show": outp.AddRange(Show()); break;
                case "quit": Runtime.QuitRequested = true; break;
                case "touch": Touch(parts[1], parts.Length > 2 ? parts[2] : ""); break;
                default: outp.Add("? commands: wait, call, type, press, mouse, key, show, quit"); break;
            }
        }
        catch (Exception e) when (!(e is TargetInvocationException)) { outp.Add("? " + e.Message); }
        return outp;
    }

    public static GameObject FindObject(string name)
    {
        var all = Runtime.AllObjects().ToList();
        return all.FirstOrDefault(g => g.activeInHierarchy && Matches(g, name)) ?? all.FirstOrDefault(g => Matches(g, name));
    }
    static bool Matches(GameObject g, string name)
    {
        var path = Runtime.PathOf(g);
        return g.name == name || path == name || path.EndsWith("/" + name);
    }

    /// <summary>What an inspector-wired button, event, animation event or handler would call.</summary>
    public void Call(string objectName, string rest)
    {
        var sp = rest.Split(new[] { ' ' }, 2);
        var cm = sp[0].Split('.');
        var g = FindObject(objectName) ?? throw new ArgumentException("no object " + objectName);
        var comp = g.GetComponents<MonoBehaviour>().FirstOrDefault(c => c.GetType().Name == cm[0]) ?? throw new ArgumentException("no " + cm[0] + " on " + objectName);
        var args = sp.Length > 1 ? sp[1].Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries) : new string[0];
        var m = comp.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            .FirstOrDefault(x => x.Name == cm[1] && x.GetParameters().Length == args.Length) ?? throw new ArgumentException("no " + rest);
        var ps = m.GetParameters();
        var values = new object[ps.Length];
        for (int i = 0; i < ps.Length; i++) values[i] = Arg(ps[i].ParameterType, args[i]);
        Runtime.Invoke(comp, m, values);
    }

    static object Arg(System.Type t, string s)
    {
        if (t == typeof(string)) return s;
        if (t == typeof(int)) return int.Parse(s);
        if (t == typeof(float)) return float.Parse(s, CultureInfo.InvariantCulture);
        if (t == typeof(bool)) return bool.Parse(s);
        if (t == typeof(GameObject)) return FindObject(s);
        if (typeof(Component).IsAssignableFrom(t)) { var g = FindObject(s); return g == null ? null : g.GetComponent(t); }
        if (typeof(Object).IsAssignableFrom(t)) return Assets.Placeholder(t, s);
        return Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
    }

    /// <summary>Types into an input field, as the player's keyboard would.</summary>
    public void Type(string objectName, string text)
    {
        var g = FindObject(objectName) ?? throw new ArgumentException("no object " + objectName);
        var field = g.GetComponents<Component>().FirstOrDefault(c => c.GetType().Name.EndsWith("InputField")) ?? throw new ArgumentException("no input field on " + objectName);
        field.GetType().GetProperty("text").SetValue(field, text);
    }

    /// <summary>A UI button (or other pointer handler) on the object pressed as the pointer would: down, up,
    /// click; a hidden, disabled or non-interactable button does nothing.</summary>
    public void Press(string objectName)
    {
        Pointer.Tap(FindObject(objectName) ?? throw new ArgumentException("no object " + objectName));
        Runtime.Step();
    }

    GameObject pressed;
    /// <summary>The pointer at world (x, y): sets Input and sends OnMouseDown/Up/Drag and the EventSystem's
    /// PointerDown/Up/Click/Drag to the collider under it (enter and exit go out each frame).</summary>
    public void Mouse(string action, string xy)
    {
        var v = xy.Split(' ');
        var world = new Vector3(float.Parse(v[0], CultureInfo.InvariantCulture), float.Parse(v[1], CultureInfo.InvariantCulture), 0);
        var screen = Camera.main.WorldToScreenPoint(world);
        var hit = Pointer.Under(screen);
        if (action == "down")
        {
            Input.Press(screen);
            pressed = hit;
            if (pressed != null) { Runtime.Send(pressed, "OnMouseDown"); Pointer.Send(pressed, EventTriggerType.PointerDown, screen); }
        }
        else if (action == "up")
        {
            Input.Release(screen);
            if (pressed != null)
            {
                Runtime.Send(pressed, "OnMouseUp");
                Pointer.Send(pressed, EventTriggerType.PointerUp, screen);
                if (hit == pressed) { Runtime.Send(pressed, "OnMouseUpAsButton"); Pointer.Send(pressed, EventTriggerType.PointerClick, screen); }
            }
            pressed = null;
        }
        else
        {
            Input.Move(screen);
            if (pressed != null) { Runtime.Send(pressed, "OnMouseDrag"); Pointer.Send(pressed, EventTriggerType.Drag, screen); }
        }
        Runtime.Step();
    }

    /// <summary>The active objects, with the text each shows.</summary>
    public static List<string> Show()
    {
        var outp = new List<string>();
        foreach (var g in Runtime.AllObjects().Where(o => o.activeInHierarchy))
        {
            var line = Runtime.PathOf(g);
            foreach (var c in g.GetComponents<Component>())
            {
                var p = c.GetType().GetProperty("text");
                if (p != null && p.PropertyType == typeof(string)) line += " \"" + p.GetValue(c) + "\"";
            }
            outp.Add(line);
        }
        return outp;
    }

    /// <summary>
    /// touch &lt;objectA&gt; &lt;objectB&gt; enter|stay|exit: the two objects' colliders meet, stay or part, as
    /// the physics engine would report it: OnTrigger…2D (the other's Collider2D) and OnCollision…2D
    /// (a Collision2D whose collider is the other's) go to both.
    /// </summary>
    public void Touch(string a, string rest)
    {
        var sp = rest.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
        if (sp.Length < 2 || (sp[1] != "enter" && sp[1] != "stay" && sp[1] != "exit")) throw new ArgumentException("touch <objectA> <objectB> enter|stay|exit");
        var ga = FindObject(a) ?? throw new ArgumentException("no object " + a);
        var gb = FindObject(sp[0]) ?? throw new ArgumentException("no object " + sp[0]);
        var ca = ga.GetComponent<Collider2D>() ?? throw new ArgumentException("no collider on " + a);
        var cb = gb.GetComponent<Collider2D>() ?? throw new ArgumentException("no collider on " + sp[0]);
        var phase = char.ToUpper(sp[1][0]) + sp[1].Substring(1);
        Runtime.Send(ga, "OnTrigger" + phase + "2D", cb);
        Runtime.Send(gb, "OnTrigger" + phase + "2D", ca);
        Runtime.Send(ga, "OnCollision" + phase + "2D", new Collision2D { collider = cb, otherCollider = ca });
        Runtime.Send(gb, "OnCollision" + phase + "2D", new Collision2D { collider = ca, otherCollider = cb });
        Runtime.Step();
    }
}

/// <summary>Builds one scene: its root components, their inspector fields filled with placeholders.</summary>
public class SceneBuilder
{
    public const int DefaultLength = 4;
    readonly List<Action> fills = new List<Action>();
    readonly Dictionary<System.Type, Component> roots = new Dictionary<System.Type, Component>();
    readonly Dictionary<string, int> lengths = new Dictionary<string, int>();

    /// <summary>A root object holding T; setup runs after its fields are filled, before Awake.</summary>
    public T Add<T>(Action<T> setup = null, string name = null) where T : Component
    {
        var c = new GameObject(name ?? typeof(T).Name).AddComponent<T>();
        roots[typeof(T)] = c;
        fills.Add(() => { Fill(c, c.gameObject, 0); setup?.Invoke(c); });
        return c;
    }
    /// <summary>Adds T to an object of the scene, its inspector fields filled as the host fills them.</summary>
    public T AddTo<T>(GameObject g) where T : Component
    {
        var c = g.AddComponent<T>();
        Fill(c, g, 0);
        return c;
    }
    /// <summary>Sets the length of an inspector array or list (Type.field) before filling.</summary>
    public SceneBuilder Length(string typeDotField, int n) { lengths[typeDotField] = n; return this; }
    public static void Hide(params Object[] objs)
    {
        foreach (var o in objs) (o is GameObject g ? g : ((Component)o).gameObject).SetActive(false);
    }
    internal void Finish() { foreach (var f in fills) f(); }

    static bool Serialized(FieldInfo f)
    {
        if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsNotSerialized) return false;
        return f.IsPublic || f.GetCustomAttribute<SerializeField>() != null;
    }
    static bool IsGame(System.Type t) { return t.Assembly.GetName().Name == "Assembly-CSharp"; }

    void Fill(object owner, GameObject parent, int depth)
    {
        for (var ty = owner.GetType(); ty != null && ty != typeof(MonoBehaviour) && ty != typeof(object); ty = ty.BaseType)
            foreach (var f in ty.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
            {
                if (!Serialized(f)) continue;
                var v = f.GetValue(owner);
                var ft = f.FieldType;
                int n = lengths.TryGetValue(owner.GetType().Name + "." + f.Name, out var len) ? len : DefaultLength;
                if (typeof(Object).IsAssignableFrom(ft))
                {
                    if ((Object)v == null) f.SetValue(owner, Make(ft, f.Name, parent, depth));
                }
                else if (ft.IsArray)
                {
                    var et = ft.GetElementType();
                    var a = (Array)v;
                    // An array declared with a length keeps it (and its set elements); its empty slots are filled.
                    if (a == null || a.Length == 0 || lengths.ContainsKey(owner.GetType().Name + "." + f.Name)) a = Array.CreateInstance(et, n);
                    for (int i = 0; i < a.Length; i++) if (a.GetValue(i) == null) a.SetValue(Element(et, f.Name + "[" + i + "]", parent, depth), i);
                    f.SetValue(owner, a);
                }
                else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
                {
                    var et = ft.GetGenericArguments()[0];
                    var l = (IList)v ?? (IList)Activator.CreateInstance(ft);
                    if (l.Count == 0 && (typeof(Object).IsAssignableFrom(et) || IsGame(et)))
                        for (int i = 0; i < n; i++) l.Add(Element(et, f.Name + "[" + i + "]", parent, depth));
                    f.SetValue(owner, l);
                }
                else if (v == null && ft.Namespace == "UnityEngine.Events" && !ft.IsAbstract)
                    f.SetValue(owner, Activator.CreateInstance(ft));
                else if (ft.IsClass && ft != typeof(string) && IsGame(ft) && ft.IsSerializable && depth < 3)
                {
                    if (v == null) { v = Activator.CreateInstance(ft, true); f.SetValue(owner, v); }
                    Fill(v, parent, depth + 1);
                }
            }
    }

    object Element(System.Type et, string name, GameObject parent, int depth)
    {
        if (typeof(Object).IsAssignableFrom(et)) return Make(et, name, parent, depth);
        if (et.IsClass && et != typeof(string) && IsGame(et) && et.IsSerializable && depth < 3)
        {
            var v = Activator.CreateInstance(et, true);
            Fill(v, parent, depth + 1);
            return v;
        }
        return et.IsValueType ? Activator.CreateInstance(et) : null;
    }

    Object Make(System.Type t, string name, GameObject parent, int depth)
    {
        if (t.IsAbstract) return null;
        if (t == typeof(GameObject)) { var g = new GameObject(name); g.transform.SetParent(parent.transform, false); return g; }
        if (typeof(Component).IsAssignableFrom(t))
        {
            // A field of a root's type points at that root; any other component is an object of the field's own.
            if (roots.TryGetValue(t, out var s)) return s;
            var g = new GameObject(name);
            g.transform.SetParent(parent.transform, false);
            if (typeof(Transform).IsAssignableFrom(t)) return g.transform;
            var c = g.AddComponent(t);
            if (IsGame(t) && depth < 3) Fill(c, g, depth + 1);
            return c;
        }
        return Assets.Placeholder(t, name);
    }
}
