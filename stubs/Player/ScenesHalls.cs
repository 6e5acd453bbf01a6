// Scene table, halls and lesson menus (stand-in for the Unity scenes Scenes_A09…A13, A18…A21,
// A28…A33, A43…A52 and the brarano text page): the root components each holds, with what the
// inspector would set (button wiring, ChangeScenes/ScenesID, unit dataCodes, slot objects).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class SceneTable
{
    static readonly Dictionary<string, Action<SceneBuilder>> halls = new Dictionary<string, Action<SceneBuilder>>
    {
        ["Scenes_A09"] = s => Hall<A09_Elementary>(s, 6, 6),
        ["Scenes_A10"] = s => Hall<A10_NurserySchool>(s, 6, 6),
        ["Scenes_A11"] = s => Hall<A11_English>(s, 10, 10),
        ["A11LobbyCode"] = s =>
        {
            s.Add<braranoAssetLoad>();
            s.Add<ChangeScenes>(c => c.ScenesID = "MainLobby", "ExitBtn");
            s.Length("A11LobbyCode.A_11LittlePicObjs", 2);
            s.Add<A11LobbyCode>();
        },
        ["Scenes_A12"] = s =>
        {
            s.Add<ChangeScenes>(c => c.ScenesID = "MainLobby", "ExitBtn");
            s.Add<A12_LobbyCode>();
        },
        ["Scenes_A13"] = s =>
        {
            s.Add<Audio>();
            s.Add<ChangeScenes>(null, "ChangeS");
            s.Add<A13_AmusementPark>(a =>
            {
                Comp<SpriteRenderer>(a.GamePic);
                for (int i = 0; i < a.GamePic.Length; i++) a.GamePic[i].transform.SetParent(a.GameFrame[i].transform, false);   // each picture in its frame
            });
        },
        ["Scenes_A18"] = s => SubjectHall<A18_MatheMatics>(s, "Scenes_A18"),
        ["Scenes_A19"] = s => SubjectHall<A19_LifeStudies>(s, "Scenes_A19"),
        ["Scenes_A20"] = s => SubjectHall<A20_SocialStudies>(s, "Scenes_A20"),
        ["Scenes_A21"] = s =>
        {
            s.Length("A21_NaturalScienence.GradeTextSpr", 12).Length("A21_NaturalScienence.TypeBtnSpr", 3).Length("A21_NaturalScienence.TypeBtnSpr_Lock", 3).Length("A21_NaturalScienence.HomeworkBtnSpr", 2);
            s.Add<A21_NaturalScienence>(a =>
            {
                for (int i = 0; i < 3; i++) Comp<Image>(Child(a.TypeBtnGroup, "TypeBtn" + i));
                for (int i = 0; i < 12; i++) Child(a.GradeBtnGroup, "GradeBtn" + i);
                LessonSlots(a, a.ClassBtn, a.HomeworkBtn, a.GradeText, "Scenes_A21");
                Child(a.gameObject, "ExitBtn").AddComponent<ChangeScenes>().ScenesID = "Scenes_A09";
            });
        },
        ["Scenes_A28"] = s => UnitList(s, "A28", "語文碰碰車", new[] { "A28a", "A28b", "A28c", "A28d" }, (p, a, x) => { var l = p.gameObject.AddComponent<A28_Lobby>(); l.changeScenes = x; l.braranoAssetLoad = a; l.allStartSr = new List<SpriteRenderer>(); }),
        ["Scenes_A29"] = s => UnitList(s, "A29", "123火車", new[] { "A29a" }, (p, a, x) => { var l = p.gameObject.AddComponent<A29_lobby>(); l.braranoAssetLoad = a; l.allStartSr = new List<SpriteRenderer>(); }),
        ["Scenes_A30"] = s => UnitList(s, "A30", "生活翹翹板", new[] { "A30a" }, (p, a, x) => TitlePage<A30_LifeSeesaw>(p)),
        ["Scenes_A31"] = s => UnitList(s, "A31", "自然喵喵屋", new[] { "A31a" }, (p, a, x) => TitlePage<A31_NatureMiawMiawHouse>(p)),
        ["Scenes_A32"] = s => UnitList(s, "A32", "健康小世界", new[] { "A32a" }, (p, a, x) => TitlePage<A32_HealthyLittleWorld>(p)),
        ["Scenes_A33"] = s =>
        {
            s.Length("A33_ArtCoffeeCup.ModBtn", 3).Length("A33_ArtCoffeeCup.ModBtnSpr", 3).Length("A33_ArtCoffeeCup.ModBtnSpr_Lock", 3).Length("A33_ArtCoffeeCup.HomeworkBtnSpr", 2);
            s.Add<ChangeScenes>(c => c.ScenesID = "Scenes_A10", "ExitBtn");
            s.Add<A33_ArtCoffeeCup>(a =>
            {
                Comp<Image>(a.ModBtn);
                foreach (var b in a.ClassBtn)
                {
                    Comp<Image>(b); Comp<Button>(b);
                    var v = b.AddComponent<PlayVideo>(); v.sameImageID = true; v.exitScenesID = "Scenes_A33";
                    b.AddComponent<ChangeScenes>().ScenesID = "A33_VideoScene";   // the step-video scene (issue 5's table)
                }
                for (int i = 0; i < 4; i++) { Comp<Image>(a.HomeworkBtn[i]); a.HomeworkBtn[i].transform.SetParent(Child(a.gameObject, "HomeworkSlot" + i).transform, false); }
            });
        },
        ["Scenes_A43"] = s => EnglishMenu<A43_LetterStudy>(s),
        ["Scenes_A44"] = s => EnglishMenu<A44_WordLearning>(s),
        ["Scenes_A45"] = s =>
        {
            s.Length("A45_natureMenu.MenuIdList", 2).Length("A45_natureMenu.MenuChooseBtn", 2).Length("A45_natureMenu.MenuIdSr", 2).Length("A45_natureMenu.SelectMenuOs", 2).Length("A45_natureMenu.MenuName", 0).Length("A45_natureMenu.HomeWorkBtnSr", 2);
            s.Add<Audio>();
            s.Add<ChangeScenes>(null, "ChangeS");
            s.Add<A45_natureMenu>(a =>
            {
                a.MenuName = new[] { "自然發音", "發音練習" };
                a.MenuIdList[0].IdName = new[] { "8451", "8452", "8453", "8454", "8455" };
                a.MenuIdList[1].IdName = new[] { "8551", "8552", "8553", "8554" };
                foreach (var b in a.MenuChooseBtn) Child(b, "Chosen");
                a.CourseNum = Numbers(a.gameObject);
                MenuSlots(a.MenuPic, a.HomeWorkBtn, a.MenuId);
            });
        },
        ["Scenes_A46"] = s => SharedEnglishMenu(s, "A46"),
        ["Scenes_A47"] = s => SharedEnglishMenu(s, "A47"),
        ["Scenes_A48"] = s => SharedEnglishMenu(s, "A48"),
        ["Scenes_A49"] = s => SharedEnglishMenu(s, "A49"),
        ["Scenes_A50"] = s => SharedEnglishMenu(s, "A50"),
        ["Scenes_A51"] = s => SharedEnglishMenu(s, "A51"),
        ["Scenes_A52"] = s => SharedEnglishMenu(s, "A52"),
        ["braranoTextPage"] = s =>
        {
            s.Add<Audio>();
            s.Length("braranoTextPage.classSprite", 12).Length("braranoTextPage.bookSR", 3).Length("braranoTextPage.bookSprite", 3).Length("braranoTextPage.unbookSprite", 3);
            var t = s.Add<braranoTextPage>(p =>
            {
                p.MainDataCode = "p2"; p.fatherChineseName = "小學館"; p.classChineseName = "數學館";
                for (int i = 0; i < 4; i++)
                {
                    var slot = Child(p.gameObject, i.ToString());   // slots are named 0..3: homeworkSave and the video read the index from the name
                    var v = slot.AddComponent<PlayVideo>(); v.exitScenesID = "braranoTextPage";
                    p.homeworkSr[i].transform.SetParent(slot.transform, false);
                    p.TextsNo[i].transform.SetParent(slot.transform, false);
                    p.TextsShow[i].transform.SetParent(slot.transform, false);
                }
            }, "code");
            s.Add<ChangeScenes>(c => c.ScenesID = "Scenes_A09", "ExitBtn");
            s.Add<braranoBlackImgae>(b => { b.codeObj = t.gameObject; b.gameVideoPlayer = null; b.gameObject.AddComponent<ChangeScenes>(); });
        },
    };

    // ---- builders shared by several scenes ----

    static GameObject Child(GameObject parent, string name)
    {
        var g = new GameObject(name);
        g.transform.SetParent(parent.transform, false);
        return g;
    }
    /// <summary>
    /// Reuses a component already on g and adds one only when none is there, so calling it twice on
    /// one object adds nothing.
    /// </summary>
    static T Comp<T>(GameObject g) where T : Component { return g.GetComponent<T>() ?? g.AddComponent<T>(); }
    static void Comp<T>(IEnumerable<GameObject> gs) where T : Component { foreach (var g in gs) Comp<T>(g); }

    /// <summary>Two page counters (this page, all pages), each an ImageNumber with two digits.</summary>
    static ImageNumber[] Numbers(GameObject parent)
    {
        return new[] { "CourseNum[0]", "CourseNum[1]" }.Select(n => Digits(Child(parent, n))).ToArray();
    }
    /// <summary>The ten digit sprites, number0 to number9.</summary>
    static Sprite[] DigitSprites() { return Enumerable.Range(0, 10).Select(i => UnityEngine.StandIn.Assets.Load<Sprite>("number" + i)).ToArray(); }
    /// <summary>An ImageNumber on g with the ten digit sprites and two digit renderers.</summary>
    static ImageNumber Digits(GameObject g)
    {
        var d = g.AddComponent<ImageNumber>();
        d.numbers = DigitSprites();
        d.display = new[] { Child(g, "digit0").AddComponent<SpriteRenderer>(), Child(g, "digit1").AddComponent<SpriteRenderer>() };
        return d;
    }

    /// <summary>A09/A10/A11: the looping list of n buttons (ClassBtn_i, wired to GoScene(i)); the first `open` are open.</summary>
    static void Hall<T>(SceneBuilder s, int n, int open) where T : MonoBehaviour
    {
        string t = typeof(T).Name;
        foreach (var f in new[] { "ClassBtnSpr", "ClassBtnSpr_Lock", "classBtnActive", "ItemList" }) s.Length(t + "." + f, n);
        s.Length(t + ".HeadSpr", 6);
        s.Add<T>(h =>
        {
            // dynamic binds these fields at run time, so the three hall types can share this code;
            // a type that lacks one of them fails with a RuntimeBinderException when the lambda
            // runs.
            dynamic d = h;
            ((List<GameObject>)d.ClassBtn).Clear();   // the list is filled from the content's children at Start
            var content = (RectTransform)d.contentPanelTransform;
            var items = (RectTransform[])d.ItemList;
            var active = (bool[])d.classBtnActive;
            for (int i = 0; i < n; i++)
            {
                var b = Child(content.gameObject, "ClassBtn_" + i);
                b.AddComponent<Image>();
                // This copies the index for each button. The click then calls GoScene on the hall
                // by reflection, looking the method up by name at each click.
                int k = i;
                b.AddComponent<Button>().onClick.AddListener(() => h.GetType().GetMethod("GoScene").Invoke(h, new object[] { k }));
                ((RectTransform)b.transform).sizeDelta = new Vector2(300, 300);
                items[i] = (RectTransform)b.transform;
                // Hall(s, 6, 6) and Hall(s, 10, 10) leave every button open; an open count below n
                // would lock the rest.
                active[i] = i < open;
            }
            ((RectTransform)d.viewPortTransform).sizeDelta = new Vector2(1000, 1000);
            ((RectTransform)d.sampleListItem).sizeDelta = new Vector2(300, 300);
            ((VerticalLayoutGroup)d.VLG).spacing = 37;
            h.gameObject.AddComponent<ChangeScenes>().ScenesID = "MainLobby";
        });
    }

    /// <summary>Lesson slots of a subject hall: Button, PlayVideo (back to this hall) and its homework button (ClickHomeworkBtn(i)) inside it.</summary>
    static void LessonSlots(MonoBehaviour h, GameObject[] classBtn, GameObject[] homeworkBtn, GameObject gradeText, string hall)
    {
        foreach (var b in classBtn) { b.AddComponent<Button>(); b.AddComponent<PlayVideo>().exitScenesID = hall; }
        Comp<Image>(homeworkBtn);
        for (int i = 0; i < homeworkBtn.Length; i++)
        {
            int k = i;
            // Each homework button becomes a child of the class button with the same index, so
            // classBtn needs at least as many entries as homeworkBtn, or the loop throws an
            // IndexOutOfRangeException.
            homeworkBtn[i].transform.SetParent(classBtn[i].transform, false);
            homeworkBtn[i].AddComponent<Button>().onClick.AddListener(() => ((dynamic)h).ClickHomeworkBtn(k));
        }
        gradeText.AddComponent<Image>();
    }

    /// <summary>A18/A19/A20: grade and publisher pickers, four lesson slots; leaving goes back to the elementary hall.</summary>
    static void SubjectHall<T>(SceneBuilder s, string hall) where T : MonoBehaviour
    {
        string t = typeof(T).Name;
        s.Length(t + ".GradeBtn", 12).Length(t + ".GradeTextSpr", 12).Length(t + ".TypeBtn", 3).Length(t + ".TypeBtnSpr", 3).Length(t + ".TypeBtnSpr_Lock", 3).Length(t + ".HomeworkBtnSpr", 2);
        s.Add<T>(h =>
        {
            dynamic d = h;
            Comp<Image>((GameObject[])d.TypeBtn);
            LessonSlots(h, (GameObject[])d.ClassBtn, (GameObject[])d.HomeworkBtn, (GameObject)d.GradeText, hall);
            h.gameObject.AddComponent<ChangeScenes>().ScenesID = "Scenes_A09";
        });
    }

    /// <summary>
    /// A28–A32: the unit list (braranoPage2 with braranoStartLoad and braranoAudioControl on one code
    /// object), the curtain braranoBlackImgae, a page counter, and the scene's own title component.
    /// Thumbnails carry PlayVideo (back to this scene) and, for the A28 videos, the ChangeScenes to the
    /// A28 video scene; each has its homework icon as child 0.
    /// </summary>
    static void UnitList(SceneBuilder s, string code, string hallName, string[] dataCodes, Action<braranoPage2, braranoAssetLoad, ChangeScenes> title)
    {
        var names = new Dictionary<string, string> { ["A28a"] = "注音符號", ["A28b"] = "故事", ["A28c"] = "認知", ["A28d"] = "生活" };
        s.Add<Audio>();
        var assets = s.Add<braranoAssetLoad>();
        var exit = s.Add<ChangeScenes>(c => c.ScenesID = "Scenes_A10", "ExitBtn");
        s.Length("braranoPage2.units", dataCodes.Length).Length("braranoPage2.showSr", 4).Length("braranoPage2.ButMask", 4);
        var page = s.Add<braranoPage2>(p =>
        {
            p.chineseName = code == "A28" ? "幼兒園" : hallName;
            for (int i = 0; i < dataCodes.Length; i++)
            {
                p.units[i].dataCode = dataCodes[i];
                // Codes missing from the table, such as A29a, fall back to the hall name.
                p.units[i].unitChineseName = names.TryGetValue(dataCodes[i], out var n) ? n : hallName;
                p.units[i].littlePicCount = 4;
            }
            foreach (var sr in p.showSr)
            {
                sr.gameObject.AddComponent<BoxCollider2D>();
                Child(sr.gameObject, "homework").AddComponent<SpriteRenderer>();
                var v = sr.gameObject.AddComponent<PlayVideo>(); v.sameImageID = true; v.exitScenesID = "Scenes_" + code;
                sr.gameObject.AddComponent<ChangeScenes>().ScenesID = "Scenes_A28_Video";   // A28b/c/d videos (issue 5)
            }
            var load = p.gameObject.AddComponent<braranoStartLoad>();
            load.AudioScript = p.AudioScript; load.sceneCode = code;
            load.startLoadSr = new List<SpriteRenderer>(); load.startLoadAni = new List<RuntimeAnimatorController>();
            // This loads one clip more than there are units, numbered from 1: A28's four codes
            // load A28OS01 to A28OS05, and A29's one code loads A29OS01 and A29OS02.
            load.OsList = Enumerable.Range(1, dataCodes.Length + 1).Select(i => UnityEngine.StandIn.Assets.Load<AudioClip>(code + "OS0" + i)).ToList();
            var audio = p.gameObject.AddComponent<braranoAudioControl>();
            audio.mainAudioPlayer = Child(p.gameObject, "mainAudioPlayer").AddComponent<AudioSource>();
            audio.BGMplayer = Child(p.gameObject, "BGMplayer").AddComponent<AudioSource>();
            title(p, assets, exit);
        }, "code");
        s.Add<braranoNuberStart>(n => Digits(n.gameObject), "PageNumber");
        s.Add<braranoBlackImgae>(b => { b.codeObj = page.gameObject; b.gameVideoPlayer = null; b.gameObject.AddComponent<ChangeScenes>(); });
    }

    /// <summary>A30–A32 title pages look their six title objects up by name.</summary>
    static void TitlePage<T>(braranoPage2 p) where T : MonoBehaviour
    {
        foreach (var n in new[] { "Logo", "BG", "Title_Ch", "Title_En", "Title_Info", "Close" }) Child(p.gameObject, n).AddComponent<SpriteRenderer>();
        p.gameObject.AddComponent<T>();
    }

    /// <summary>Menu thumbnails, homework icons and the menu title are SpriteRenderers.</summary>
    static void MenuSlots(GameObject[] pics, GameObject[] homework, GameObject menuId)
    {
        Comp<SpriteRenderer>(pics); Comp<SpriteRenderer>(homework); Comp<SpriteRenderer>(menuId);
    }

    /// <summary>A43/A44: two course groups, chooser tabs, paging, homework; Exit_Menu goes to the English hall.</summary>
    static void EnglishMenu<T>(SceneBuilder s) where T : MonoBehaviour
    {
        string t = typeof(T).Name;
        s.Length(t + ".MenuIdSr", 2).Length(t + ".ChooseBtn", 2).Length(t + ".SelectMenuOs", 2).Length(t + ".HomeWorkBtnSr", 2).Length(t + ".MenuName", 0);
        s.Add<Audio>();
        s.Add<ChangeScenes>(null, "ChangeS");
        s.Add<T>(h =>
        {
            dynamic d = h;
            // Only A43_LetterStudy gets the first pair of names; any other type, here
            // A44_WordLearning, gets the second.
            d.MenuName = t == "A43_LetterStudy" ? new[] { "字母", "字母拼讀" } : new[] { "主題單字", "單字影片" };
            d.CourseNum = Numbers(h.gameObject);
            MenuSlots((GameObject[])d.MenuPic, (GameObject[])d.HomeWorkBtn, (GameObject)d.MenuId);
        });
    }

    /// <summary>A46–A52: English_Menu on the group named by MenuID.</summary>
    static void SharedEnglishMenu(SceneBuilder s, string id)
    {
        s.Length("English_Menu.HomeWorkBtnSr", 2);
        s.Add<Audio>();
        s.Add<ChangeScenes>(null, "ChangeS");
        s.Add<English_Menu>(m =>
        {
            m.MenuID = id; m.MenuName = "英語" + id;
            m.CourseNum = Numbers(m.gameObject);
            Comp<SpriteRenderer>(m.MenuPic); Comp<SpriteRenderer>(m.HomeWorkBtn);
        });
    }
}
