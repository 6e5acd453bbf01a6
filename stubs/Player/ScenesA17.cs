// The host's scene table, Chinese-character classroom (stand-in for the Unity scenes Scenes_A17 and
// A17_Demo): the controller, its lesson bars, character boxes, search boxes and the example-row cells.
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class SceneTable
{
    const int A17Boxes = 8, A17SearchBoxes = 6;

    static readonly Dictionary<string, Action<SceneBuilder>> a17 = new Dictionary<string, Action<SceneBuilder>>
    {
        ["Scenes_A17"] = s =>
        {
            s.Length("A17_Mandarin.boxlist", 0).Length("A17_Mandarin.ex_char", 0).Length("A17_Mandarin.nowpageitem", 0).Length("A17_Mandarin.osPlayList", 0)
             .Length("A17_Mandarin.gradeImages", 12).Length("A17_Mandarin.timg_grade_list", 12).Length("A17_Mandarin.typeImages", 6)
             .Length("A17_Mandarin.typeDisplay", 3).Length("A17_Mandarin.timg_type_list", 3).Length("A17_Mandarin.timg_class_list", 20)
             .Length("A17_Mandarin.ex_icon", 3).Length("A17_Mandarin.ex_osbtn", 3).Length("A17_Mandarin.typeIconImage", 3)
             .Length("A17_Mandarin.searchCharBox", 0).Length("A17_Mandarin.classBars", 0);
            var bars = new A17Item_ClassBar[4];
            var search = new A17Item_CharBox[A17SearchBoxes];
            A17_Mandarin m = null;
            m = s.Add<A17_Mandarin>(c =>
            {
                c.classBars = bars;
                c.searchCharBox = search;
                c.csexit.ScenesID = "MainLobby";
                // Set in the inspector: input stays blocked until FadeDelay ends the opening fade.
                c.noUse = true;
                // The lesson window holds the character list, which holds the search and the one-character window.
                foreach (var o in new[] { c.characterWindow, c.searchWindow, c.noItemWindow, c.searchText.gameObject })
                    o.transform.SetParent(c.charactersWindow.transform, false);
                c.itemsbase.SetParent(c.charactersWindow.transform, false);
                foreach (var o in new Component[] { c.characterAnimation, c.charParent, c.pic_pn, c.pic_rad, c.txt_no })
                    o.transform.SetParent(c.characterWindow.transform, false);
                foreach (var o in c.ex_icon) o.transform.SetParent(c.characterWindow.transform, false);
                foreach (var o in c.ex_osbtn) o.transform.SetParent(c.characterWindow.transform, false);
                foreach (var o in new[] { c.lpage_title.gameObject, c.lpage_type.gameObject, c.lpage_grade.gameObject })
                    o.transform.SetParent(c.listpage.transform, false);
                foreach (var o in new[] { c.smallBlock, c.bigBlock, c.searchBoxBasePoint.gameObject })
                    o.transform.SetParent(c.searchWindow.transform, false);
                SceneBuilder.Hide(c.loading, c.listpage, c.charactersWindow, c.characterWindow, c.searchWindow, c.noItemWindow, c.prePageButton, c.smallBlock, c.bigBlock);
            });
            for (int i = 0; i < bars.Length; i++) bars[i] = s.Add<A17Item_ClassBar>(null, "classBars[" + i + "]");
            for (int i = 0; i < A17Boxes; i++)
            {
                // Each pass copies the loop index, because a for loop's variable is shared by
                // every lambda made in it; without k every box would get index 8.
                int k = i;
                s.Add<A17Item_CharBox>(b => { b.index = k; b.transform.SetParent(m.itemsbase, false); }, "box[" + i + "]");
            }
            for (int i = 0; i < search.Length; i++)
            {
                int k = i;
                // The array given to c.searchCharBox above is this same object, so filling it here
                // still reaches the controller.
                search[i] = s.Add<A17Item_CharBox>(b => { b.index = k; b.transform.SetParent(m.searchWindow.transform, false); }, "searchCharBox[" + i + "]");
            }
            // One cell per character of an example row: ex_icon rows of lineMax cells.
            for (int i = 0; i < 3 * 8; i++)
                s.Add<A17Item_Character>(c => c.transform.SetParent(m.charParent, false), "cell[" + i / 8 + "," + i % 8 + "]");
        },
        ["A17_Demo"] = s =>
        {
            s.Length("A17_Demo.classBars", 0).Length("A17_Demo.gradeImages", 12).Length("A17_Demo.typeImages", 6).Length("A17_Demo.typeDisplay", 3);
            var bars = new A17Item_ClassBar[4];
            s.Add<A17_Demo>(d => d.classBars = bars);
            // The demo's bars belong to no classroom controller.
            for (int i = 0; i < bars.Length; i++)
                bars[i] = s.Add<A17Item_ClassBar>(b => { if (b.mainsystem != null) UnityEngine.Object.DestroyImmediate(b.mainsystem.gameObject); b.mainsystem = null; }, "classBars[" + i + "]");
        },
    };
}
