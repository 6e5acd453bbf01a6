// The host's scene table (stand-in for the game's Unity scenes): each key the code loads, mapped to
// the root components that scene holds. This is the whole scene: no other layout.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class SceneTable
{
    /// <summary>The launch scene: the one holding DemoRegister.</summary>
    public const string LaunchScene = "DemoRegister";

    static readonly Dictionary<string, Action<SceneBuilder>> scenes = new Dictionary<string, Action<SceneBuilder>>
    {
        [LaunchScene] = s =>
        {
            s.Length("DemoRegister.inputs", 0).Length("DemoRegister.hints", 9).Length("DemoRegister.errors", 9).Length("DemoRegister.MessageBoxes", 2).Length("DemoRegister.typeicon", 3);
            s.Add<DemoRegister>(d =>
            {
                d.inputs = new[] { d.input_account, d.input_name, d.input_phone, d.input_password, d.input_childname, d.input_address, d.input_city1, d.input_city2, d.input_age };
                // The serial code, name, phone, SMS code, cities and age are required; the child's name and street are not.
                d.compulsory = new[] { true, true, true, true, false, false, true, true, true };
                d.My_Canvas.gameObject.AddComponent<CanvasScaler>();
                SceneBuilder.Hide(d.loading, d.ActivationPanel, d.RegisterPanel, d.MessageBox);
                SceneBuilder.Hide(d.MessageBoxes);
                SceneBuilder.Hide(d.hints);
                SceneBuilder.Hide(d.errors);
            });
        },
    };

    /// <summary>Every table of this partial class (one file per area) joined into one.</summary>
    static Dictionary<string, Action<SceneBuilder>> joined;
    static Dictionary<string, Action<SceneBuilder>> all { get { return joined ?? (joined = Join()); } }
    static Dictionary<string, Action<SceneBuilder>> Join()
    {
        var d = new Dictionary<string, Action<SceneBuilder>>();
        foreach (var f in typeof(SceneTable).GetFields(System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic))
            if (f.FieldType == typeof(Dictionary<string, Action<SceneBuilder>>) && f.Name != nameof(joined))
                foreach (var kv in (Dictionary<string, Action<SceneBuilder>>)f.GetValue(null)) d.Add(kv.Key, kv.Value);
        return d;
    }

    public static bool Has(string key) { return all.ContainsKey(key); }
    public static void Build(string key, SceneBuilder s)
    {
        all[key](s);
        s.Finish();
    }
}
