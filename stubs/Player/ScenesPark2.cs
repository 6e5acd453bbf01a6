// Scene table entries (stand-in for the Unity scenes) of the amusement-park games, part 2: each game's
// key in the game list, mapped to its controller and the child objects the controller reads.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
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

    /// <summary>n distinct components T (a game type would otherwise be shared), each made ready by make.</summary>
    static T[] Many<T>(Component owner, string name, int n, Action<T> make) where T : Component
    {
        var a = new T[n];
        for (int i = 0; i < n; i++)
        {
            var g = new GameObject(name + "[" + i + "]");
            g.transform.SetParent(owner.transform, false);
            make(a[i] = g.AddComponent<T>());
        }
        return a;
    }
    static Sprite[] Sprites(string name, int n) { var a = new Sprite[n]; for (int i = 0; i < n; i++) a[i] = (Sprite)UnityEngine.StandIn.Assets.Placeholder(typeof(Sprite), name + "[" + i + "]"); return a; }
    static T Child<T>(Component owner, string name) where T : Component
    {
        var g = new GameObject(name);
        g.transform.SetParent(owner.transform, false);
        return g.AddComponent<T>();
    }

    /// <summary>A digit display of its own (ImageNumber would otherwise be shared between fields).</summary>
    static ImageNumber Number(Component owner, string name)
    {
        return Many<ImageNumber>(owner, name, 1, n => { n.numbers = Sprites("num", 10); n.display = new[] { Child<SpriteRenderer>(n, "d0"), Child<SpriteRenderer>(n, "d1"), Child<SpriteRenderer>(n, "d2"), Child<SpriteRenderer>(n, "d3") }; })[0];
    }
    /// <summary>An EventTrigger entry as the inspector holds it: the pointer event on g calls the method.</summary>
    static void OnPointer(GameObject g, EventTriggerType id, UnityEngine.Events.UnityAction call)
    {
        var e = new EventTrigger.Entry { eventID = id };
        // Unity provides UnityEventTools only in the editor's UnityEditor assembly, not in a built
        // player. There it adds a persistent listener, the kind the inspector saves with a scene.
        UnityEditor.Events.UnityEventTools.AddVoidPersistentListener(e.callback, call);
        (g.GetComponent<EventTrigger>() ?? g.AddComponent<EventTrigger>()).triggers.Add(e);
    }
    /// <summary>A g099 piece's pointer handlers: PointerDown drags it, PointerUp drops it.</summary>
    static void DragDrop(GameObject g)
    {
        var d = g.GetComponent<g099_Drag>();
        OnPointer(g, EventTriggerType.PointerDown, d.Drag);
        OnPointer(g, EventTriggerType.PointerUp, d.Drop);
    }
    static void With(GameObject[] objs, params Type[] comps) { foreach (var g in objs) foreach (var t in comps) g.AddComponent(t); }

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
                Kids(f.DragObjGroup, "DragObj", 9, typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(FruitPuzzle_DragObj));
                Kids(f.PutAreaGroup, "PutArea", 9, typeof(BoxCollider2D), typeof(FruitPuzzle_PutArea));
                // The loose pieces lie right, the board left; its areas are in front of a dragged piece (z -1), so the pointer finds them.
                f.DragObjGroup.transform.localPosition = new Vector3(4.5f, 0, 0);
                f.PutAreaGroup.transform.localPosition = new Vector3(-4.5f, 0, -2);
                for (int i = 0; i < 9; i++)
                {
                    int k = i;
                    var drag = f.DragObjGroup.transform.GetChild(i).GetComponent<FruitPuzzle_DragObj>();
                    Park1.Wire(drag, "MouseDown", () => f.ClickDragObj(k));
                    Park1.Wire(drag, "MouseUp", f.PutDragObj);
                    var put = f.PutAreaGroup.transform.GetChild(i);
                    put.localPosition = new Vector3(-2.7f + 2.7f * (i % 3), 2.7f - 2.7f * (i / 3), 0);
                    Park1.Wire(put.GetComponent<FruitPuzzle_PutArea>(), "MouseEnter", () => f.GetPutAreaIndex(k));
                    Park1.Wire(put.GetComponent<FruitPuzzle_PutArea>(), "MouseExit", f.ClearPutAreaIndex);
                }
                Park1.Holder(f.Video_Clear.transform, "VideoHolder_Clear");
                Kids(f.PutAreaAniGroup, "PutAreaAni", 9, typeof(Animator));
                Kids(f.PutAreaEffectGroup, "PutAreaEffect", 9, typeof(Animator));
                Kids(f.TimeUI, "Time", 3, typeof(SpriteRenderer));
                Kids(f.ScoreUI, "Score", 5, typeof(SpriteRenderer));
                // Unity's Animator has no exits member. In Unity, the state a clip moves to when
                // it ends is set by transitions in the Animator Controller asset, not from code.
                f.Ready.exits["Act"] = "Idle";   // the ready banner ends, so each round plays it again
            });
        },
        ["g167"] = s =>
        {
            s.Length("G167_MainGame.playerHPImages", 10).Length("G167_MainGame.enemyHPImages", 10).Length("ChangeImageWithIndex.images", 3);
            s.Add<G167_MainGame>(m =>
            {
                Action<G167_Element> element = e => { e.icon = Child<SpriteRenderer>(e, "icon"); e.images = Sprites("icon", 10); e.effect = new GameObject("effect"); e.effect.transform.SetParent(e.transform, false); };
                Action<G167_AnimationObject> actor = a => a.animator = Child<Animator>(a, "animator");
                SceneBuilder.Hide(m.questElements[0], m.player);
                m.questElements = Many(m, "questElements", 5, element);
                m.answerElements = Many(m, "answerElements", 9, element);
                m.enemys = Many(m, "enemys", 3, actor);
                m.player = Many(m, "Player", 1, actor)[0];
                m.enemy = m.enemys[0];
                SceneBuilder.Hide(m.gameOver, m.winWindow, m.loseWindow, m.winAni, m.ani_ready, m.ani_level, m.ani_countdown);
                ToPark(new GameObject("Leave").transform);
            });
        },
        ["g160"] = s => s.Add<G160_G2Player>(p => p.gameObject.AddComponent<Rigidbody2D>().gravityScale = 0),   // seen from above
        ["MatchGameController"] = s =>
        {
            s.Length("MatchGameController.Stage", 5).Length("MatchGameController.DragObjSpr", 10).Length("MatchGameController.PutAreaSpr", 10)
             .Length("MatchGameController.PutArea", 40).Length("MatchGameController.SE", 3);
            s.Add<MatchGameController>(m =>
            {
                ToPark(m);
                Kids(m.Curtain.gameObject, "CurtainCollider", 1, typeof(BoxCollider2D));
                Kids(m.VideoGroup, "Video", 2);
                foreach (Transform v in m.VideoGroup.transform) Kids(v.gameObject, "VideoPlayer", 1, typeof(UnityEngine.Video.VideoPlayer));
                With(m.DragObj, typeof(SpriteRenderer), typeof(BoxCollider2D));
                for (int i = 0; i < m.DragObj.Length; i++) m.DragObj[i].transform.position = new Vector3(-3 + 2 * i, -4.5f, 0);   // below the rolling rows
                With(m.PutArea, typeof(SpriteRenderer), typeof(BoxCollider2D));
                SceneBuilder.Hide(m.TimeUI);
                m.TimeUI = Number(m, "TimeUI"); m.ScoreUI = Number(m, "ScoreUI"); m.LevelUI = Number(m, "LevelUI");
            });
        },
        ["OrganMatchGame"] = s =>
        {
            s.Length("OrganMatchGame.GamePage", 5).Length("OrganMatchGame.PageMovie", 3).Length("OrganMatchGame.VoiceBtnSr", 2);
            foreach (var (part, n) in new[] { ("Face", 5), ("Body", 3), ("Viscera", 5) })
                foreach (var f in new[] { "ObjSr", "Quiz", "Collider", "Answer", "_TopicOS", "_AnswerOS" }) s.Length("OrganMatchGame." + part + f, n);
            s.Add<OrganMatchGame>(m =>
            {
                m.ChangeS.ScenesID = "Scenes_A13";
                foreach (var (quiz, cols, answers, btn, hint, part, page) in new[] { (m.FaceQuiz, m.FaceCollider, m.FaceAnswer, m.FaceVocBtn, m.FaceHint, "face", 1), (m.BodyQuiz, m.BodyCollider, m.BodyAnswer, m.BodyVocBtn, m.BodyHint, "body", 2), (m.VisceraQuiz, m.VisceraCollider, m.VisceraAnswer, m.VisceraVocBtn, m.VisceraHint, "viscera", 3) })
                {
                    // The game page that shows them holds the pieces, slots, answers, hint and voice button.
                    foreach (var o in quiz.Concat(cols).Concat(answers).Append(btn).Append(hint)) o.transform.SetParent(m.GamePage[page].transform, false);
                    // Each organ piece is named by its number ("01".."05"), which the slot's collider reads; it lies
                    // in a row below the slots, and a touch on it picks it up.
                    for (int i = 0; i < quiz.Length; i++)
                    {
                        int k = i;
                        quiz[i].name = "0" + (i + 1) + part;
                        quiz[i].transform.localPosition = new Vector3(-6 + 3 * i, -4, 0);
                        OnPointer(quiz[i], EventTriggerType.PointerDown, () => m.OrganTouchDown(k));
                    }
                    With(quiz, typeof(SpriteRenderer), typeof(BoxCollider2D));
                    foreach (var c in cols) { c.AddComponent<BoxCollider2D>(); c.AddComponent<OrganMatchGameCollide>().maingame = m; }
                    SceneBuilder.Hide(cols);
                    btn.AddComponent<SpriteRenderer>(); btn.AddComponent<BoxCollider2D>();
                    hint.AddComponent<SpriteRenderer>();
                }
                m.GameOver.transform.SetParent(m.GamePage[4].transform, false);   // shown on the end page
                SceneBuilder.Hide(m.GameOver, m.WinEffect, m.FaceHint);
                SceneBuilder.Hide(m.FaceAnswer); SceneBuilder.Hide(m.BodyAnswer); SceneBuilder.Hide(m.VisceraAnswer);
                for (int i = 1; i < 5; i++) m.GamePage[i].SetActive(false);
            });
        },
        ["g181"] = s =>
        {
            s.Length("PenaltyShootout.Stage", 2).Length("PenaltyShootout.Score", 2).Length("PenaltyShootout.ScoreSpr", 10).Length("PenaltyShootout.LifeBallSpr", 2)
             .Length("PenaltyShootout.OS_GoodJob", 3).Length("PenaltyShootout.SE", 2);
            s.Add<PenaltyShootout>(m =>
            {
                ToPark(m);
                Kids(m.Stage[0], "Part", 2);
                Kids(m.LifeBar, "LifeBall", 10, typeof(Image));
                var bar = new GameObject("LifeBarUI"); bar.transform.SetParent(m.transform, false); m.LifeBar.transform.SetParent(bar.transform, false);
                With(m.Score, typeof(Image));
                With(m.Net, typeof(SpriteRenderer), typeof(BoxCollider2D));
                // The sensor checks these names.
                m.Net[0].name = "net01";
                m.GoalKeeper.name = "goalkeeper";
                With(new[] { m.GoalKeeper, m.Player }, typeof(Animator), typeof(SpriteRenderer), typeof(BoxCollider2D));
                With(new[] { m.FootBall, m.FootBall_Effect, m.CelebrateEffect, m.GoodJob }, typeof(Animator));
                m.FootBall_Ball.AddComponent<SpriteRenderer>();
                m.FootBall.AddComponent<CircleCollider2D>().isTrigger = true;
                m.FootBall.AddComponent<g181_Sensor>().Game = m;
                m.Stage[1].SetActive(false); m.Stage[0].transform.GetChild(1).gameObject.SetActive(false);
                m.GoodJob.GetComponent<Animator>().exits["Act"] = "Idle";   // the banner's clip ends in its idle state
                SceneBuilder.Hide(m.GoodJob, m.GameOver, m.LifeBar.transform.parent.gameObject);
            });
        },
        ["PicnicCheeseGame"] = s =>
        {
            s.Length("PicnicCheeseGame.Stage", 3).Length("PicnicCheeseGame.Frame", 2).Length("PicnicCheeseGame.AnswerObjSpr", 2).Length("PicnicCheeseGame.Video_Clear", 2)
             .Length("PicnicCheeseGame.StageSpr", 3).Length("PicnicCheeseGame.SE", 3).Length("ImageNumber.display", 5);   // the score reaches 5 digits
            s.Add<PicnicCheeseGame>(m =>
            {
                ToPark(m);
                // The game finds its curtain by name.
                var curtain = new GameObject("Curtain").AddComponent<Image>();
                Kids(curtain.gameObject, "CurtainCollider", 1, typeof(BoxCollider2D));
                m.Cheese.AddComponent<SpriteRenderer>();
                m.AnswerObj.AddComponent<SpriteRenderer>();
                SceneBuilder.Hide(m.Cheese, m.AnswerObj);
            });
        },
        ["SockFindingGame"] = s =>
        {
            s.Length("SockFindingGame.Stage", 3).Length("SockFindingGame.NumSpr", 10).Length("SockFindingGame.IntroducePage", 3).Length("SockFindingGame.OS_Introduce", 3)
             .Length("SockFindingGame.Socks_Topic", 3).Length("SockFindingGame.Socks_Answer", 6).Length("SockFindingGame.SocksSpr", 6).Length("SockFindingGame.SE", 3);
            s.Add<SockFindingGame>(m =>
            {
                ToPark(m);
                Kids(m.Curtain.gameObject, "CurtainCollider", 1, typeof(BoxCollider2D));
                Kids(m.LevelUI, "Level", 1, typeof(SpriteRenderer));
                Kids(m.ScoreUI, "Score", 5, typeof(SpriteRenderer));
                With(m.Socks_Topic, typeof(SpriteRenderer));
                With(m.Socks_Answer, typeof(SpriteRenderer), typeof(BoxCollider2D));
                // Each answer sock sits in a holder of its own, whose Animator shines it.
                foreach (var a in m.Socks_Answer)
                {
                    var holder = new GameObject(a.name + "Holder");
                    holder.transform.SetParent(m.transform, false);
                    holder.AddComponent<Animator>();
                    a.transform.SetParent(holder.transform, false);
                }
                // The box turns over, then rests on the side it turned to.
                m.Box.exits["BtoG"] = "Idle_G"; m.Box.exits["GtoB"] = "Idle_B";
                Park1.Holder(m.Video_Introduce.transform, "VideoHolder_Introduce");
                Park1.Holder(m.Video_Clear.transform, "VideoHolder_Clear");
                m.Stage[1].SetActive(false); m.Stage[2].SetActive(false);
            });
        },
        ["SumBulletGame"] = s =>
        {
            s.Length("SumBulletGame.page", 2).Length("SumBulletGame.numberSprite", 10).Length("SumBulletGame.batteryAni", 7);
            s.Add<SumBulletGame>(m =>
            {
                SceneBuilder.Hide(m.bulletDatasTop[0]);
                Func<string, int, bool, bool, List<SumBulletData>> pads = (name, n, top, under) => new List<SumBulletData>(Many<SumBulletData>(m, name, n, d =>
                {
                    d.GameController = m; d.mytransform = d.transform; d.isTop = top; d.isUnder = under;
                    d.myNumber = new[] { Child<SpriteRenderer>(d, "X"), Child<SpriteRenderer>(d, "Y") };
                    d.myBox = d.gameObject.AddComponent<BoxCollider2D>();
                    d.defaultAni = Child<Transform>(d, "defaultAni").gameObject; d.correctAni = Child<Transform>(d, "correctAni").gameObject; d.wrongAni = Child<Transform>(d, "wrongAni").gameObject;
                    d.leftPos = Child<Transform>(d, "leftPos").gameObject; d.rightPos = Child<Transform>(d, "rightPos").gameObject;
                }));
                m.bulletDatasTop = pads("padTop", 3, true, false);
                m.bulletDatasUnder = pads("padUnder", 3, false, true);
                m.floor = pads("floor", 1, false, false);
                m.endFloor.name = "endFloor";
                m.player.AddComponent<BoxCollider2D>();
                var rig = m.player.AddComponent<Rigidbody2D>();
                // The ground the player stands on (top at y -2.44, under the start at -1.94) and falls back to.
                var ground = Child<BoxCollider2D>(m, "defloor");
                ground.transform.position = new Vector3(0, -2.94f, 0);
                ground.size = new Vector2(20, 1);
                var feet = Child<SumBulletFeet>(m.player.transform, "feet");
                feet.GameController = m; feet.player = m.player; feet.playerRig = rig; feet.XSpeed = 2; feet.YSpeed = 5;
                feet.myBox = feet.gameObject.AddComponent<BoxCollider2D>();
                feet.myAnimator = feet.gameObject.AddComponent<Animator>();
                feet.deBtn = Sprites("deBtn", 3); feet.downBtn = Sprites("downBtn", 3);
                feet.deLeft = Child<Transform>(m, "deLeft"); feet.deLeft.position = new Vector3(-8, 0, 0);
                feet.deRight = Child<Transform>(m, "deRight"); feet.deRight.position = new Vector3(8, 0, 0);
                new GameObject("moveButton").AddComponent<SpriteRenderer>();
                m.page[1].SetActive(false);
                SceneBuilder.Hide(m.goodJob, m.gameOver);
                SceneBuilder.Hide(m.batteryAni);
                ToPark(new GameObject("Leave").transform);
            });
        },
        ["g099"] = s =>
        {
            s.Length("ThreePigsGame.scores", 6).Length("ThreePigsGame.numbers", 10).Length("ThreePigsGame.bgs", 3).Length("ThreePigsGame.objectGroups", 3)
             .Length("ThreePigsGame.UIStages", 3).Length("ThreePigsGame.stages", 3).Length("ThreePigsGame.stageClips", 3)
             .Length("ThreePigsGame.stage1Prefabs", 3).Length("ThreePigsGame.stage2Prefabs", 4).Length("ThreePigsGame.stage3Prefabs", 5);
            GameObject page02 = null;
            s.Add<ThreePigsGame>(m =>
            {
                page02 = (GameObject)typeof(ThreePigsGame).GetField("page02", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(m);
                m.ChangeS.ScenesID = "Scenes_A13";
                // The house pieces are prefabs, kept out of the scene; the piece number ends the name.
                var prefabs = new GameObject("Prefabs");
                foreach (var stage in new[] { "stage1Prefabs", "stage2Prefabs", "stage3Prefabs" })
                {
                    var a = (GameObject[])typeof(ThreePigsGame).GetField(stage, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(m);
                    for (int i = 0; i < a.Length; i++) { a[i].name = "piece" + i; a[i].transform.SetParent(prefabs.transform, false); }
                    With(a, typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(AudioSource), typeof(g099_Drag));
                    foreach (var piece in a) { piece.GetComponent<Rigidbody2D>().gravityScale = 0; DragDrop(piece); }   // pieces stay where they are put; only the bomb falls
                }
                prefabs.SetActive(false);
                var bomb = new GameObject("Bomb");
                bomb.transform.SetParent(m.transform, false);
                bomb.transform.localPosition = new Vector3(5, 3, 0);
                foreach (var t in new[] { typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(AudioSource), typeof(Animator), typeof(g099_Drag) }) bomb.AddComponent(t);
                bomb.GetComponent<Rigidbody2D>().isKinematic = true;
                DragDrop(bomb);
            });
            s.Add<g099_PigController>(p =>
            {
                Kids(p.gameObject, "Pig", 3, typeof(Animator));
                var wolf = (GameObject)typeof(g099_PigController).GetField("wolf", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(p);
                // The pigs and the wolf play on page 2; the pigs are the controller's first three children.
                p.transform.SetParent(page02.transform, false);
                wolf.transform.SetParent(page02.transform, false);
                foreach (var t in new[] { typeof(Animator), typeof(BoxCollider2D), typeof(AudioSource) }) wolf.AddComponent(t);
                s.AddTo<g099_WolfController>(wolf);   // its cries (wolfClips) filled
                wolf.GetComponent<BoxCollider2D>().isTrigger = true;   // a bomb falls into it (OnTriggerStay2D)
                wolf.transform.localPosition = new Vector3(8, -1, 0);
                wolf.GetComponent<Animator>().Play("02_wolf_walk");
            });
        },
        ["ToyDeliveryGame"] = s =>
        {
            s.Length("ToyDeliveryGame.GamePage", 2).Length("ToyDeliveryGame.BoxObj", 12).Length("ToyDeliveryGame.Box", 12).Length("ToyDeliveryGame.ToyObjs", 48)
             .Length("ToyDeliveryGame.OS_Yes", 12).Length("ToyDeliveryGame.WrongVoiceClips", 3);
            s.Add<ToyDeliveryGame>(m =>
            {
                m.ChangeS.ScenesID = "Scenes_A13";
                Kids(m.Page01, "Page01Btn", 3, typeof(BoxCollider2D));
                With(m.FrameToy, typeof(SpriteRenderer));
                With(m.BoxObj, typeof(Animator), typeof(BoxCollider2D), typeof(SpriteRenderer));
                m.MoveToy.AddComponent<SpriteRenderer>(); m.MoveToy.AddComponent<BoxCollider2D>();
                m.Firework.AddComponent<Animator>();
                m.Trashcan.gameObject.AddComponent<BoxCollider2D>();
                m.Trashcan.gameObject.AddComponent<ToyDeliveryTrashcan>().maingame = m;
                SceneBuilder.Hide(m.MoveToy, m.GoodJobBanner, m.GameOver, m.GamePage[1]);
            });
        },
    };
}
