// Scene table entries (stand-in for the Unity scenes) of the amusement-park games, part 2: each game's
// key in the game list, mapped to its controller and the child objects the controller reads.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static partial class SceneTable
{
    /// <summary>n children named name[i] under parent, each holding the components given.</summary>
    static void Kids(GameObject parent, string name, int n, params Type[] comps)
    {
        for (int i = 0; i < n; i++)
        {
            var g = new GameObject(name + "[" + i + "]");
            g.transform.SetParent(parent.transform, false);
            foreach (var t in comps) g.AddComponent(t);
        }
    }
    /// <summary>The park's leave target: a ChangeScenes on the controller's object, as the inspector sets it.</summary>
    static void ToPark(Component c) { c.gameObject.AddComponent<ChangeScenes>().ScenesID = "Scenes_A13"; }

    static readonly Dictionary<string, Action<SceneBuilder>> park2 = new Dictionary<string, Action<SceneBuilder>>
    {
        ["FruitPuzzle"] = s =>
        {
            s.Length("FruitPuzzle.FruitCardSpr", 3).Length("FruitPuzzle.DragObjSpr", 27).Length("FruitPuzzle.TopicImageSpr", 3)
             .Length("FruitPuzzle.TopicTextSpr", 3).Length("FruitPuzzle.OS_Fruit", 3).Length("FruitPuzzle.Stage", 3).Length("FruitPuzzle.NumSpr", 10);
            s.Add<FruitPuzzle>(f =>
            {
                ToPark(f);
                Kids(f.Curtain.gameObject, "CurtainCollider", 1, typeof(BoxCollider2D));
                Kids(f.DragObjGroup, "DragObj", 9, typeof(SpriteRenderer), typeof(BoxCollider2D));
                Kids(f.PutAreaGroup, "PutArea", 9);
                Kids(f.PutAreaAniGroup, "PutAreaAni", 9, typeof(Animator));
                Kids(f.PutAreaEffectGroup, "PutAreaEffect", 9, typeof(Animator));
                Kids(f.TimeUI, "Time", 3, typeof(SpriteRenderer));
                Kids(f.ScoreUI, "Score", 5, typeof(SpriteRenderer));
            });
        },
    };
}
