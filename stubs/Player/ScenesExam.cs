// Scene table entry for the practice exam (stand-in for the Unity scene Scenes_A22): the exam system and
// the pooled objects its inspector and child lists hold, each its own object.
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public static partial class SceneTable
{
    static readonly Dictionary<string, Action<SceneBuilder>> exam = new Dictionary<string, Action<SceneBuilder>>
    {
        ["Scenes_A22"] = s =>
        {
            foreach (var f in new[] { "questTexts", "fractions", "selects", "selectPresets", "resultList", "directionsFractions", "selectItems", "useQuest" })
                s.Length("A22_ExamMainSystem." + f, 0);
            s.Length("A22_ExamMainSystem.fonts", 14).Length("A22_ExamMainSystem.sp_sub", 5).Length("A22_ExamMainSystem.sp_type", 3)
             .Length("A22_ExamMainSystem.sp_grade", 12).Length("A22_ExamMainSystem.deviations", 6).Length("A22_ExamMainSystem.buttonpoint", 10)
             .Length("A22_ExamMainSystem.questButtonSR", 10).Length("A22_ExamMainSystem.frame1Point", 2).Length("A22_ExamMainSystem.frame2Point", 4)
             .Length("A22_ExamMainSystem.answerPosition", 4).Length("A22_ExamMainSystem.selectWindow", 3).Length("A22_ExamMainSystem.directionsTexts", 20)
             .Length("A22_Show.voiceClips", 5).Length("ImageNumber.display", 3);
            s.Add<A22_ExamMainSystem>(a =>
            {
                // Question and choice glyphs, fractions and the lesson entries are the children the exam reads at start.
                a.textMain.SetParent(a.page_exam.transform, false);
                a.fractionMain.SetParent(a.page_exam.transform, false);
                a.selectMain.SetParent(a.page_select.transform, false);
                for (int i = 0; i < 40; i++) Part<TextMeshPro>(a.textMain, "questText" + i);
                for (int i = 0; i < 4; i++) Fraction(a.fractionMain, "fraction" + i);
                for (int i = 0; i < 20; i++)
                {
                    var e = Part<A22_Select>(a.selectMain, "select" + i);
                    e.index = i; e.main = a;
                    e.box = Part<SpriteRenderer>(e.transform, "box"); e.gray = Part<Transform>(e.transform, "gray").gameObject;
                    e.boxCollider = e.gameObject.AddComponent<BoxCollider2D>(); e.title = Part<TextMeshPro>(e.transform, "title");
                    e.selectIcon = Part<Transform>(e.transform, "selectIcon").gameObject;
                    e.selectIcon.SetActive(false);
                }
                a.selectPresets = new A22_SelectPreset[5];
                for (int i = 0; i < 5; i++)
                {
                    var p = a.selectPresets[i] = Part<A22_SelectPreset>(a.page_select.transform, "preset" + i);
                    p.index = i; p.mainSystem = a; p.check = Part<Transform>(p.transform, "check").gameObject;
                    p.gameObject.AddComponent<BoxCollider2D>();
                }
                a.resultList = new A22_ResultList[6];
                for (int i = 0; i < 6; i++)
                {
                    var r = a.resultList[i] = Part<A22_ResultList>(a.page_result.transform, "resultRow" + i);
                    r.txt_name = Part<TextMeshPro>(r.transform, "txt_name"); r.txt_date = Part<TextMeshPro>(r.transform, "txt_date"); r.txt_score = Part<TextMeshPro>(r.transform, "txt_score");
                }
                a.directionsFractions = new List<A22_Fraction> { Fraction(a.directionsWindow.transform, "directionsFraction0"), Fraction(a.directionsWindow.transform, "directionsFraction1") };
                // The score on the result page is its own number display, not the question counter.
                var n = a.showHandler.showScore = Part<ImageNumber>(a.showHandler.transform, "showScore");
                n.display = new[] { Part<SpriteRenderer>(n.transform, "display0"), Part<SpriteRenderer>(n.transform, "display1"), Part<SpriteRenderer>(n.transform, "display2") };
                n.numbers = DigitSprites();
                a.showHandler.transform.SetParent(a.page_show.transform, false);
                // The pieces of the test page and of the range page sit on their pages.
                Under(a.page_exam, a.type1, a.type2, a.testcountnumber, a.pictureN, a.pictureL, a.basePosition, a.frame_1, a.frame_2, a.selectArrow, a.txt_examtitle,
                    a.btn_ans, a.btn_dir, a.icon_O, a.icon_X, a.icon_ans, a.directionsWindow, a.directionsPoint, a.txt_number, a.sr_subIng, a.sr_gradeIng);
                Under(a.page_exam, a.answerPosition); Under(a.page_exam, a.deviations); Under(a.page_exam, a.frame1Point); Under(a.page_exam, a.frame2Point);
                Under(a.page_exam, a.buttonpoint); Under(a.page_exam, a.questButtonSR);
                Under(a.page_select, a.sr_sub, a.sr_type, a.sr_grade, a.gradetype1, a.gradetype2); Under(a.page_select, a.selectWindow);
                a.startos.clip = UnityEngine.StandIn.Assets.Load<AudioClip>("startos");
                foreach (var t in a.directionsTexts) t.transform.SetParent(a.directionsWindow.transform, false);
                SceneBuilder.Hide(a.page_exam, a.page_result, a.page_show, a.pictureL, a.directionsWindow, a.frame_1, a.frame_2, a.icon_O, a.icon_X, a.icon_ans, a.btn_dir);
                SceneBuilder.Hide(a.selectWindow);
            });
        },
    };


    static void Under(GameObject page, params UnityEngine.Object[] parts)
    {
        // Each part must be a GameObject or a Component; anything else fails the cast with an
        // InvalidCastException.
        foreach (var o in parts) (o is GameObject g ? g.transform : ((Component)o).transform).SetParent(page.transform, false);
    }

    static A22_Fraction Fraction(Transform parent, string name)
    {
        // Builds one fraction under parent, with its base point, three text fields and the line,
        // each as its own child object named after its field.
        var f = Part<A22_Fraction>(parent, name);
        f.basePoint = Part<Transform>(f.transform, "basePoint");
        f.txt_f = Part<TextMeshPro>(f.transform, "txt_f"); f.txt_c = Part<TextMeshPro>(f.transform, "txt_c"); f.txt_m = Part<TextMeshPro>(f.transform, "txt_m");
        f.line = Part<Transform>(f.transform, "line").gameObject;
        return f;
    }
}
