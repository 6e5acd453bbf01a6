// The host's scene table, lesson players and videos (stand-in for those Unity scenes): the video scene,
// the A28 nursery games and tracing pads, the A33 step video, the A44 word cards and video, the A45
// phonics lesson, and the stand-alone pads under their class names.
using System;
using System.Collections.Generic;
using System.Linq;
using RenderHeads.Media.AVProVideo;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;

public static partial class SceneTable
{
    /// <summary>
    /// Maps lesson scene names to builders. The video scenes get a ChangeScenes component, with
    /// Image and EventTrigger components on their controls. The A28 read-along codes share
    /// ReadAlong and the A44 word-card ids share TopicWord, while every other entry sets up a
    /// single controller. Each builder first fixes list lengths with Length, then adds objects
    /// through Add with a setup callback that attaches renderers, colliders and animators and hides
    /// what starts off-screen. Kids makes numbered children, Zone makes trigger zones under a
    /// tracing pad, each with a sprite loaded under the zone's own name, and Exit adds the return
    /// object that points at the game and carries "MainLobby" as its scene id. Number in this file
    /// makes a display with a single digit renderer.
    /// </summary>
    static readonly Dictionary<string, Action<SceneBuilder>> lessons = new Dictionary<string, Action<SceneBuilder>>
    {
        ["VideoScene"] = s =>
        {
            s.Length("CtrlBoard.MuteBtn", 2).Length("CtrlBoard.SE", 2);
            s.Add<VideoScene>(v =>
            {
                v.gameObject.AddComponent<ChangeScenes>();
                v.mediaPlayer.gameObject.name = "Video Player AVPro";
                var b = v.ctrlBoard;
                var c = b.ctrlBtn;
                foreach (var r in new[] { c.RewindBtn, c.TimeBackBtn, c.PlayBtn, c.PauseBtn, c.TimeForwardBtn }) r.gameObject.AddComponent<Image>();
                b.TimeSlider.gameObject.AddComponent<EventTrigger>();
                b.VolumeSlider.gameObject.AddComponent<EventTrigger>();
                SceneBuilder.Hide(c.PlayBtn, b.EndBoard);
            });
        },
        ["Scenes_A28_Video"] = s =>
        {
            s.Length("A28_VideoScene.VideoBtnGroup", 3).Length("A28_VideoScene.MaskSpr", 3).Length("A28_VideoScene.SlideObj", 3).Length("A28_VideoScene.MuteBtn", 2);
            s.Length("A28_VideoScene.VideoBtnSpr_0", 6).Length("A28_VideoScene.VideoBtnSpr_1", 6).Length("A28_VideoScene.VideoBtnSpr_2", 6);
            s.Add<A28_VideoScene>(v =>
            {
                v.gameObject.AddComponent<ChangeScenes>();
                v.Mask.AddComponent<Image>();
                v.VideoCurtain.AddComponent<Image>().color = Color.black;
                foreach (var g in v.VideoBtnGroup) { Kids(g, "clip", 3, k => k.AddComponent<Image>()); g.SetActive(false); }
            });
        },
        // The A28a read-along codes (every A28a course but 3968 and 3974).
        ["A28_3416"] = ReadAlong("3416"),
        ["A28_3671"] = ReadAlong("3671"),
        ["A28_4056"] = ReadAlong("4056"),
        ["A28_3976"] = ReadAlong("3976"),
        ["A28_4054"] = ReadAlong("4054"),
        ["A28_4057"] = ReadAlong("4057"),
        ["A28_4058"] = ReadAlong("4058"),
        ["A28_4059"] = ReadAlong("4059"),
        ["A28_4089"] = ReadAlong("4089"),
        ["A28_4090"] = ReadAlong("4090"),
        ["A28_3974"] = s =>
        {
            foreach (var f in new[] { "objSr", "objSprite", "bigSprite", "rightSprite", "aniController", "textSprite", "textOs" }) s.Length("A28_02Game." + f, 37);
            var game = s.Add<A28_02Game>(a =>
            {
                a.barXPos = new List<float> { 0f, 5f };
                a.padPanel.AddComponent<Animator>();
                SceneBuilder.Hide(a.padPanel, a.blackImg);
            });
            Exit(s, game);
        },
        ["A28_3968"] = s =>
        {
            foreach (var f in new[] { "WordCollisions", "WoraAniObj", "InitWordSr", "EndWordSr", "Word_Anim_Os", "WordDataList" }) s.Length("A28_Main3968." + f, 37);
            s.Add<A28_Main3968>(m =>
            {
                m.Word_Anim.AddComponent<SpriteRenderer>();
                m.MoveFinger.AddComponent<BoxCollider2D>();
                m.MoveFinger.AddComponent<A28_MoveFinger>().maincode = m;
                foreach (var g in m.WordCollisions) Kids(g, "point_", 3, k => k.AddComponent<BoxCollider2D>().enabled = false);
                foreach (var g in m.WoraAniObj) g.AddComponent<Animator>().runtimeAnimatorController = Assets.Load<RuntimeAnimatorController>(g.name);
                SceneBuilder.Hide(m.Word_Plate, m.BoardMask, m.CorrectObj, m.StrokeBtn, m.RepeatBtn, m.Word_Anim);
                SceneBuilder.Hide(m.WordCollisions);
                SceneBuilder.Hide(m.WoraAniObj);
            });
        },
        ["StrokeTracer"] = s =>
        {
            s.Length("StrokeTracer.PadSteps", 2).Length("StrokeTracer.littleObjSprite", 2).Length("PadStep.A28_3968_abcTriggers", 0);
            var pad = s.Add<StrokeTracer>(p =>
            {
                p.mouseObj.AddComponent<BoxCollider2D>().isTrigger = true;
                p.mouseObj.AddComponent<Rigidbody2D>().gravityScale = 0;   // the pen stays where it is put
                for (int i = 0; i < p.littleObjSprite.Count; i++) new GameObject("letter" + i).AddComponent<SpriteRenderer>().sprite = p.littleObjSprite[i];
                // Character 0: two strokes, start → middle → pause, then start → end, inside the bounds zone.
                p.PadSteps[0].A28_3968_abcTriggers = new[]
                {
                    Zone(p, "bounds", z => { z.isAll = true; z.mySprite = null; }),
                    Zone(p, "s0_start", z => z.isStart = true),
                    Zone(p, "s0_mid", z => { }),
                    Zone(p, "s0_pause", z => z.isPause = true),
                    Zone(p, "s1_start", z => { z.isStart = true; z.myOrder = 1; }),
                    Zone(p, "s1_end", z => { z.isEnd = true; z.myOrder = 1; }),
                };
                SceneBuilder.Hide(p.pad, p.correctObj, p.wrongObj, p.resetObj);
            });
            // The finished character shows its full picture while the pad shows the end zone's sprite.
            s.Add<temp3968>(t =>
            {
                t.TargetRenderer = pad.PadSteps[0].Renderer;
                t.ExpectedSprite = pad.PadSteps[0].A28_3968_abcTriggers.Last().mySprite;
            });
        },
        ["A33_VideoScene"] = s =>
        {
            s.Length("A33_VideoScene.StepBtn", 10).Length("A33_VideoScene.StepBtnSpr", 10).Length("A33_VideoScene.StepBtnSpr_Choose", 10);   // the most steps a course has
            s.Add<A33_VideoScene>(v =>
            {
                v.gameObject.AddComponent<ChangeScenes>();
                foreach (var g in v.StepBtn) g.AddComponent<Image>();
            });
        },
        ["A44_8101"] = TopicWord("8101"),
        ["A44_8102"] = TopicWord("8102"),
        ["A44_8103"] = TopicWord("8103"),
        ["A44_8104"] = TopicWord("8104"),
        ["A44_8105"] = TopicWord("8105"),
        ["Scenes_A44_Video"] = s =>
        {
            s.Length("A44_VideoScene.SlideObj", 3).Length("A44_VideoScene.MuteBtn", 2);
            s.Add<A44_VideoScene>(v =>
            {
                v.gameObject.AddComponent<ChangeScenes>();
                v.BtnGroup.AddComponent<Image>();
                Kids(v.BtnGroup, "clip", 10, k => k.AddComponent<Image>());
                v.VolumeSlider.gameObject.AddComponent<EventTrigger>();
                SceneBuilder.Hide(v.BtnGroup);
                // The test buttons (Test_Skip, Test_SuperSkip), each with its label.
                foreach (var n in new[] { "TestSkipBtn", "TestSuperSkipBtn" }) Kids(Part<Button>(v.transform, n).gameObject, "text", 1, k => k.AddComponent<TMPro.TextMeshProUGUI>());
            });
        },
        ["Scenes_A45_Control"] = s =>
        {
            s.Length("A45_natureControl.TitleSrList", 2).Length("TitleSr_Data.TitleSr", 5).Length("A45_natureControl.mainFrame", 2).Length("A45_natureControl.Exception", 2);
            s.Length("A45_natureControl.Robot", 2).Length("A45_natureControl.Robot_OS", 2).Length("A45_natureControl.ExceptionBtn", 3).Length("A45_natureControl.ChooseTip", 3);
            Assets.PrefabShapes["/jump_anim.prefab"] = g => g.AddComponent<Animator>().runtimeAnimatorController = Assets.Load<RuntimeAnimatorController>("jump_anim");
            s.Add<Audio>();
            s.Add<A45_natureControl>(c =>
            {
                // The two menus' ids (Scenes_A45); group 1, the practice menu, has the three long-vowel sets.
                c.TitleSrList[0].IdName = new[] { "8451", "8452", "8453", "8454", "8455" };
                c.TitleSrList[1].IdName = new[] { "8551", "8552", "8553", "8554" };
                c.TitleTextObj.AddComponent<SpriteRenderer>();
                foreach (var r in c.Robot) r.AddComponent<Animator>();
                SceneBuilder.Hide(c.mainFrame[1], c.ReplayBtn);
            });
        },
        ["test1"] = s => s.Add<test1>(),
    };

    /// <summary>Gives g n children named prefix+i, each set up by make.</summary>
    static void Kids(GameObject g, string prefix, int n, Action<GameObject> make)
    {
        for (int i = 0; i < n; i++)
        {
            var k = new GameObject(prefix + i);
            k.transform.SetParent(g.transform, false);
            make(k);
        }
    }

    /// <summary>One trigger zone of a tracing pad, drawing its own sprite when filled.</summary>
    static A28_3968_abcTrigger Zone(StrokeTracer pad, string name, Action<A28_3968_abcTrigger> set)
    {
        var g = new GameObject(name);
        g.transform.SetParent(pad.pad.transform, false);
        g.AddComponent<BoxCollider2D>().isTrigger = true;
        var z = g.AddComponent<A28_3968_abcTrigger>();
        z.Pad = pad;
        z.mySprite = Assets.Load<Sprite>(name);
        set(z);
        return z;
    }

    /// <summary>An A28a read-along page: nine glyphs in three columns ("3393"), two lines, two pages.</summary>
    static Action<SceneBuilder> ReadAlong(string code)
    {
        return s =>
        {
            s.Length("A28_01Game.A28Game01Datas", 1).Length("A28Game01Data.smallSprite", 9).Length("A28Game01Data.bigSprite", 232).Length("A28Game01Data.bigClip", 9);
            s.Length("A28Game01Data.allClip", 3).Length("A28Game01Data.aniSprite", 2).Length("A28Game01Data.titleSprite", 2);
            var game = s.Add<A28_01Game>(a =>
            {
                var d = a.A28Game01Datas[0];
                d.dataCode = code; d.titleNuber = 1; d.typesettingCode = "3393"; d.pageStartSide = new List<int> { 6 };
                a.Xspace = 1; a.Yspace = 1; a.space = 0.5f; a.titlePos = new Vector2(6, 3); a.startPos = new Vector2(3, 3);
                a.littleObj.AddComponent<SpriteRenderer>();
                a.littleObj.AddComponent<BoxCollider2D>();
                Kids(a.littleObj, "glyph", 1, k => k.AddComponent<SpriteRenderer>());
                a.littleObj.transform.position = new Vector3(-50, 0, 0);
                a.nowAnimator.gameObject.AddComponent<SpriteRenderer>();
                a.showPageNumber = new List<ImageNumber> { Number("page"), Number("pages") };
                // The page buttons are named after their step.
                new GameObject("1"); new GameObject("-1"); new GameObject("playAllBtn");
            });
            Exit(s, game);
            s.Add<A28_test>();   // the homework probe (key F)
        };
    }

    /// <summary>An A28 game's exit, as the unit list has it: back to the unit list, or in homework mode to the lobby.</summary>
    static void Exit(SceneBuilder s, MonoBehaviour game)
    {
        s.Add<braranoBlackImgae>(b => { b.codeObj = game.gameObject; b.gameVideoPlayer = null; b.gameObject.AddComponent<ChangeScenes>().ScenesID = "MainLobby"; });
    }

    static ImageNumber Number(string name)
    {
        var n = new GameObject(name).AddComponent<ImageNumber>();
        n.display = new[] { new GameObject(name + "_digit").AddComponent<SpriteRenderer>() };
        n.display[0].transform.SetParent(n.transform, false);
        return n;
    }

    /// <summary>An A44a word-card scene: six cards on two pages, a quiz of six pictures.</summary>
    static Action<SceneBuilder> TopicWord(string id)
    {
        return s =>
        {
            foreach (var f in new[] { "BoardAnsSr", "AnsObjOS", "AutoObjAniSr", "AnsObj", "AnswerDataSr", "QuizList" }) s.Length("A44_TopicWord." + f, 6);
            s.Length("A44_TopicWord.AnsBtnSr", 7).Length("A44_TopicWord.WinnerOS", 5).Length("A44_TopicWord.GoodJobSr", 5).Length("A44_TopicWord.m_Mode", 2);
            s.Length("A44_TopicWord.ShineAnim", 2).Length("A44_TopicWord.CorrectSr", 2).Length("A44_TopicWord.SE_Correct", 2).Length("A44_TopicWord.StartQuizOS", 2);
            s.Length("A44_TopicWord.TopicNumSr", 3).Length("A44_TopicWord.SE_FrameWord", 2).Length("A44_TopicWord.PlayBtnSr", 2).Length("A44_TopicWord.QuizBtnSr", 2);
            s.Add<Audio>();
            s.Add<A44_TopicWord>(w =>
            {
                w.SceneId = id;
                for (int i = 0; i < w.QuizList.Count; i++) w.QuizList[i].Question = "Q" + i;
                foreach (var g in w.AnsObj) Kids(g, "part", 2, k => { });
                foreach (var g in w.AnsButton) g.AddComponent<SpriteRenderer>();
                foreach (var g in w.AnswerObj) Kids(g, "part", 3, k => k.AddComponent<SpriteRenderer>());
                foreach (var g in new[] { w.ReplayBtn, w.QuizReplayBtn, w.AutoObjAni }) Kids(g, "part", 1, k => k.AddComponent<SpriteRenderer>());
                Kids(w.GoodJob, "part", 2, k => k.AddComponent<SpriteRenderer>());
                foreach (var g in new[] { w.PlayBtn, w.QuizBtn, w.BoardAns, w.QuizObj }) g.AddComponent<SpriteRenderer>();
                foreach (var g in new[] { w.QuizAnim, w.GoodJob, w.Congratulations })
                    g.AddComponent<Animator>().runtimeAnimatorController = Assets.Load<RuntimeAnimatorController>(g.name);
                foreach (var g in w.AnsObj) g.transform.GetChild(1).gameObject.SetActive(false);
                foreach (var g in w.AnswerObj) g.transform.GetChild(2).gameObject.SetActive(false);
                SceneBuilder.Hide(w.StartLogo, w.AutoObjAni, w.AutoBtnAni, w.m_Mode[1]);
                SceneBuilder.Hide(w.ShineAnim);
                foreach (var n in new[] { "PreviousBtn", "NextBtn" }) Kids(new GameObject(n), "pressed", 1, k => k.SetActive(false));
            });
        };
    }
}
