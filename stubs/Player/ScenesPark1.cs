// The host's scene table, amusement-park games part 1 (stand-in for those games' Unity scenes):
// arrow defence g239, candy tower, car assembly, cat crossing g115, colour parking, shape cookies
// g261, dinosaur g240 and fox prison g215, under their keys in BuildData_GameList. Each scene holds
// its game's root component, the objects its code reaches by child index or name, its prefabs, the
// inspector events wired as the scene wires them, and a ChangeScenes back to the park.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.StandIn;
using UnityEngine.UI;
using UnityEngine.Video;

public static partial class SceneTable
{
    static readonly Dictionary<string, Action<SceneBuilder>> park1 = new Dictionary<string, Action<SceneBuilder>>
    {
        ["g239"] = s =>
        {
            s.Length("ArrowGame.gamePgae", 2).Length("ArrowGame.g239GameLevels", 3).Length("ArrowGame.levelSprite", 3).Length("ArrowGame.gameOS", 1).Length("ArrowGame.gameBGM", 1);
            s.Add<ArrowGame>(a =>
            {
                a.arrSpeed = 2;
                a.arrowPoint.transform.position = new Vector3(0, -6, 0);
                // The fireball sits 12 above its root and falls toward it; it burns out at the root.
                a.fire = Park1.Prefab("fire", a.fire);
                var ball = Park1.Child(a.fire.transform, "fireball", typeof(CircleCollider2D));
                ball.transform.localPosition = new Vector3(0, 12, 0);
                var f = ball.AddComponent<g239_fire>();
                f.Game = a; f.father = a.fire;
                for (int l = 0; l < a.g239GameLevels.Length; l++)
                {
                    a.g239GameLevels[l].upSpeed = 3 + l;
                    a.g239GameLevels[l].timeRange = 2;
                    Park1.Drop(a.g239GameLevels[l].monsterBag);
                    a.g239GameLevels[l].monsterBag = new GameObject[10];
                    for (int i = 0; i < 10; i++)
                    {
                        var m = Park1.Prefab(i == 9 ? "item0002" : "monster" + i, typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(Animator));
                        var gm = m.AddComponent<g239_monster>();
                        gm.Game = a; gm.hp = 1; gm.isItem = i == 9; gm.myAni = m.GetComponent<Animator>();
                        a.g239GameLevels[l].monsterBag[i] = m;
                    }
                }
                a.boss.name = "Boss";
                a.bossTrigger.name = "boss";
                a.bossTrigger.transform.SetParent(a.boss.transform, false);
                a.bossTrigger.gameObject.AddComponent<CircleCollider2D>();
                a.bossTrigger.isboss = true;
                a.bossTrigger.myAni = a.bossAni;
                SceneBuilder.Hide(a.gamePgae[1], a.readyGo, a.levelShow, a.boss, a.bossHp, a.goodJob, a.playerDieShow, a.gameOver, a.damgerAni);
            });
            Park1.Exit();
        },
        ["CandyTowerGame"] = s =>
        {
            s.Length("CandyTowerGame.SE", 2).Length("CandyTowerGame.Stage", 3).Length("CandyTowerGame.IntroducePage", 2).Length("CandyTowerGame.OS_Introduce", 2)
             .Length("CandyTowerGame.OS_Color", 4).Length("CandyTowerGame.OS_Item", 2).Length("CandyTowerGame.OS_Clear", 2).Length("CandyTowerGame.NumSpr", 10)
             .Length("CandyTowerGame.CandySpr", 6).Length("CandyTowerGame.LollipopSpr", 4);
            s.Add<CandyTowerGame>(c =>
            {
                Park1.Leave(c);
                c.maxTime = 60;
                c.candyCount = 20;
                Park1.Curtain(c.Curtain);
                Park1.Holder(c.Video_Introduce_1.transform, "VideoHolder_1");
                c.Video_Introduce_1.AddComponent<Animator>();
                Park1.Holder(c.Video_Introduce_2.transform, "VideoHolder_2");
                Park1.Holder(c.Video_Clear.transform, "VideoHolder_Clear");
                c.Candy = Park1.Prefab("Candy", c.Candy, typeof(Animator));
                Park1.Child(c.Candy.transform, "candy", typeof(SpriteRenderer));
                Park1.Digits(c.ScoreUI, 5);
                Park1.Digits(c.ComboUI, 3);
                SceneBuilder.Hide(c.ComboUI);
            });
        },
        ["CarPartGame"] = s =>
        {
            s.Length("CarPartGame.gamePage", 4).Length("CarPartGame.playerHP", 5).Length("CarPartGame.HPsprite", 2).Length("CarPartGame.topicSR", 3)
             .Length("CarPartGame.textSprite", 6).Length("CarPartGame.topicSprite", 6).Length("CarPartGame.carClip", 6).Length("CarPartGame.littlePartSR", 6)
             .Length("CarPartGame.number", 7).Length("CarPartGame.cars", 2)
             .Length("CarLevelData.topicLittlePart", 6).Length("CarLevelData.littlePart", 6).Length("CarLevelData.bigPart", 6).Length("CarLevelData.leftPart", 6)
             .Length("CarLevelData.rightCar", 7).Length("CarLevelData.littlePosition", 6);
            s.Add<CarPartGame>(c =>
            {
                // Each choice card sits on a frame whose colour marks it tried.
                for (int i = 0; i < c.topicSR.Length; i++)
                {
                    var frame = Park1.Child(c.transform, "topicFrame[" + i + "]", typeof(SpriteRenderer));
                    c.topicSR[i].transform.SetParent(frame.transform, false);
                }
                // The part to drag starts at the left; its slots on the car are at the right.
                c.leftSR.transform.position = new Vector3(-5, -2, 0);
                c.leftSR.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(2, 2);
                var drag = c.leftSR.gameObject.AddComponent<braranoDrag>();
                Park1.Wire<SpriteRenderer>(drag, "MouseDown", c.leftObjClick);
                Park1.Wire<braranoDrag>(drag, "MouseUp", c.leftObjUp);
                foreach (var car in c.cars)
                    for (int i = 0; i < car.littlePosition.Length; i++) car.littlePosition[i].position = new Vector3(3 + i * 0.5f, 1, 0);
                SceneBuilder.Hide(c.gamePgae02, c.gameOver, c.gamePage[1], c.gamePage[2], c.gamePage[3]);
                foreach (var car in c.cars) SceneBuilder.Hide(car.goodJob);
            });
            Park1.Exit();
        },
        ["g115"] = s =>
        {
            s.Length("CatCrossingGame.SE", 3).Length("CatCrossingGame.Stage", 5).Length("CatCrossingGame.NumSpr", 10).Length("CatCrossingGame.LevelSpr", 10)
             .Length("CatCrossingGame.TopicSpr", 3).Length("CatCrossingGame.Stone", 21).Length("CatCrossingGame.StoneSpr", 3).Length("CatCrossingGame.StoneSpr_W", 3)
             .Length("CatCrossingGame.BearPoint", 3);
            s.Add<CatCrossingGame>(c =>
            {
                Park1.Leave(c);
                Park1.Curtain(c.Curtain);
                Park1.Digits(c.ScoreUI, 5);
                c.Wrong.AddComponent<Animator>();
                // Stones in rows of 3 and 4, each with its picture as first child and a trigger.
                for (int i = 0; i < c.Stone.Length; i++)
                {
                    c.Stone[i].transform.position = new Vector3(-6 + i * 0.6f, (i % 2) * 1.5f, 0);
                    Park1.Child(c.Stone[i].transform, "stone", typeof(SpriteRenderer));
                    c.Stone[i].AddComponent<CircleCollider2D>().isTrigger = true;
                    c.Stone[i].AddComponent<g115_Stone>().Game = c;
                }
                // The cat: "Cat" for the bear's trigger, its picture child "cat" for the stones'.
                c.Cat.AddComponent<Animator>();
                c.Cat.AddComponent<CircleCollider2D>();
                Park1.Child(c.Cat.transform, "cat", typeof(SpriteRenderer), typeof(PolygonCollider2D));
                var bearAni = c.Bear.AddComponent<Animator>();
                bearAni.Play("None");
                bearAni.exits["Disappear"] = "None";   // the bear hides, then waits in "None" for its next visit
                c.Level.exits["Act"] = "Idle";   // the level banner ends in its idle state
                var bear = Park1.Child(c.Bear.transform, "bear", typeof(PolygonCollider2D)).AddComponent<g115_Bear>();
                bear.Game = c; bear.Cat = c.Cat;
            });
        },
        ["ColorCarGame"] = s =>
        {
            s.Length("ColorCarGame.gamePages", 4).Length("ColorCarGame.game01MainSprite", 2).Length("ColorCarGame.marioSprite", 2).Length("ColorCarGame.game01BtnSprite", 2)
             .Length("ColorCarGame.playerCarPrefab", 3).Length("ColorCarGame.carSprite", 4).Length("ColorCarGame.carKeySprite", 5).Length("ColorCarGame.carKeyPosSR", 5)
             .Length("ColorCarGame.colorOS", 5).Length("ColorCarGame.goodOS", 2).Length("ColorCarGame.badOS", 2);
            s.Add<ColorCarGame>(c =>
            {
                c.game01BtnSR.sprite = c.game01BtnSprite[0];
                Park1.Drop(c.playerCar);
                c.playerCar = null;
                Park1.Drop(c.playerCarPrefab);
                // Five bays below the lane at y -2.3, along which the cars come in.
                for (int i = 0; i < c.carKeyPosSR.Length; i++) c.carKeyPosSR[i].transform.position = new Vector3(-5.5f + i * 2.5f, -4.5f, 0);
                for (int i = 0; i < c.playerCarPrefab.Length; i++)
                {
                    var car = Park1.Prefab("playerCar" + i, typeof(SpriteRenderer));
                    car.GetComponent<SpriteRenderer>().sprite = (Sprite)Assets.Placeholder(typeof(Sprite), "playerCar" + i);   // the car's picture, which its bay takes when parked
                    Park1.Child(car.transform, "key", typeof(SpriteRenderer));
                    foreach (var n in new[] { "happy", "wheelL", "wheelR" }) Park1.Child(car.transform, n).SetActive(false);
                    c.playerCarPrefab[i] = car;
                }
                SceneBuilder.Hide(c.gamePages[1], c.gamePages[2], c.gamePages[3], c.readyGoAni);
            });
            Park1.Exit();
        },
        ["g261"] = s =>
        {
            s.Length("CookieGame.Page", 4).Length("CookieGame.TypeBtn", 2).Length("CookieGame.TypeBtnSpr", 2).Length("CookieGame.TypeBtnSpr_Done", 2)
             .Length("CookieGame.OS_Page2", 4).Length("CookieGame.OS_shape", 4).Length("CookieGame.AnswerBtn", 3).Length("CookieGame.AnswerBtnSpr", 9)
             .Length("CookieGame.AnswerBtnSpr_Choose", 9).Length("CookieGame.CookiesSpe_Done", 2).Length("CookieGame.FeedbackNoClips", 2).Length("CookieGame.FeedbackClips", 2)
             .Length("CookieGame.CookieSpr", 4).Length("CookieGame.CookieSpr_Choose", 4);
            s.Add<CookieGame>(c =>
            {
                Park1.Leave(c);
                foreach (var b in c.TypeBtn) { b.AddComponent<SpriteRenderer>(); b.AddComponent<BoxCollider2D>(); }
                foreach (var b in c.AnswerBtn) b.AddComponent<SpriteRenderer>();
                c.Cookies_Done.AddComponent<SpriteRenderer>();
                // Two types of two shapes each: type t holds cookies and slots of shapes 2t and 2t+1.
                for (int t = 0; t < 2; t++)
                {
                    var cookies = Park1.Child(c.CookiesGroup.transform, "Cookies" + t);
                    var slots = Park1.Child(c.PutAreaGroup.transform, "PutAreas" + t);
                    for (int k = 0; k < 2; k++)
                    {
                        int shape = t * 2 + k;
                        var cookie = Park1.Child(cookies.transform, "Cookie" + shape, typeof(SpriteRenderer), typeof(BoxCollider2D));
                        cookie.transform.position = new Vector3(-6, 2 - k * 3, 0);
                        cookie.GetComponent<SpriteRenderer>().sprite = c.CookieSpr[shape];
                        var drag = cookie.AddComponent<CookieDragObj>();
                        Park1.Wire(drag, "MouseDown", () => { c.ClickCookie(shape); c.ClickCookieOS(shape); });
                        Park1.Wire(drag, "MouseUp", c.PutCookie);
                        var slot = Park1.Child(slots.transform, "PutArea" + shape, typeof(BoxCollider2D));
                        // In front of the dragged cookie (z -1), so the pointer finds the slot; a placed cookie rests 2 behind it.
                        slot.transform.position = new Vector3(3, 2 - k * 3, -2);
                        var put = slot.AddComponent<CookiePutObj>();
                        Park1.Wire(put, "MouseEnter", () => c.GetPutAreaIndex(shape));
                        Park1.Wire(put, "MouseExit", c.ClearPutAreaIndex);
                    }
                }
                SceneBuilder.Hide(c.Page[1], c.Page[2], c.Page[3], c.DoneImage, c.QuizGroup, c.WellDone, c.GameOver);
            });
        },
        ["g240"] = s =>
        {
            s.Length("DinosaurGame.VideoInfoSpr", 2).Length("g240_Audio.OS_DinosaurInfo", 6).Length("g240_Audio.OS_DinosaurQuiz", 18).Length("g240_Audio.OS_ChooseSuccess", 2)
             .Length("g240_Audio.OS_ChooseFail", 2).Length("g240_Audio.SE", 3).Length("g240_GameLevel.LifeTokenSpr", 4).Length("g240_GameLevel.PlayerSpr", 2)
             .Length("g240_GameLevel.BlockSpr", 7).Length("g240_GameLevel.DinosaurEggSpr", 2).Length("g240_GameLevel.specialItemSpr", 3)
             .Length("g240_IntroduceLevel.DinosaurSpr", 6).Length("g240_IntroduceLevel.InfoSpr", 6).Length("g240_IntroduceLevel.QuizSpr", 18)
             .Length("g240_IntroduceLevel.AnswerSprRen", 3).Length("g240_IntroduceLevel.AnswerSpr", 54).Length("g240_CardLevel.Card", 6);
            s.Add<DinosaurGame>(d =>
            {
                Park1.Leave(d);
                // One object holds the game, its sound, its breakout, quiz and card levels.
                s.AddTo<g240_Audio>(d.gameObject);
                var gl = s.AddTo<g240_GameLevel>(d.gameObject);
                var il = s.AddTo<g240_IntroduceLevel>(d.gameObject);
                s.AddTo<g240_CardLevel>(d.gameObject);
                Park1.Curtain(d.Curtain);
                foreach (var n in new[] { "Stage_Introduce", "Stage_Game", "Stage_Introduce_Level", "Stage_Card", "Stage_Menu" }) Park1.Child(d.StageGroup.transform, n);
                Park1.Child(Park1.Child(d.VideoGroup.transform, "Video_Introduce").transform, "video", typeof(VideoPlayer));
                gl.Player.AddComponent<SpriteRenderer>();
                gl.Player.AddComponent<CapsuleCollider2D>();
                gl.Block = Park1.Prefab("Block", gl.Block, typeof(SpriteRenderer), typeof(BoxCollider2D));
                gl.BlockSpr[6].name = "Block_Gold";   // brick code 7, the one under each egg, is the gold brick that drops item 0
                gl.Ready.exits["Act"] = "Idle";       // the ready banner ends, so each serve plays it again
                gl.DinosaurEgg = Park1.Prefab("DinosaurEgg", gl.DinosaurEgg, typeof(SpriteRenderer), typeof(Animator), typeof(CircleCollider2D));
                gl.BrokenEffect = Park1.Prefab("BrokenEffect", gl.BrokenEffect, typeof(Animator));
                gl.specialItem = Park1.Prefab("specialItem", gl.specialItem, typeof(SpriteRenderer), typeof(BoxCollider2D));
                var item = gl.specialItem.AddComponent<g240_SpecialItem>();
                item.g240_GameLevel = gl;
                item.ScoreEffect = Park1.Prefab("ScoreEffect", typeof(Animator));
                gl.Ball.AddComponent<Rigidbody2D>().gravityScale = 0;
                gl.Ball.AddComponent<CircleCollider2D>();
                gl.Ball.AddComponent<g240_Ball>().MainCode = d.gameObject;
                Park1.Child(d.transform, "Buttom", typeof(BoxCollider2D)).transform.position = new Vector3(0, -6, 0);
                il.QuizSceneBtn.AddComponent<SpriteRenderer>();
                il.QuizSceneBtn.AddComponent<BoxCollider2D>();
            });
        },
        ["g215"] = s =>
        {
            s.Length("FoxPrisonGame.FoxLiveSr", 5);
            s.Add<FoxPrisonGame>(f =>
            {
                f.ChangeS.ScenesID = Park1.Park;
                f.Fox.AddComponent<Animator>();
                f.Fox.AddComponent<BoxCollider2D>();
                f.Fox.AddComponent<FoxCollisionHandler>().maingame = f;
                f.FoxLive.AddComponent<SpriteRenderer>();
                f.CageCollider.name = "g215_02_bg_cage";
                f.Cage.gameObject.AddComponent<g215Cage>().maingame = f;
                f.Door.gameObject.AddComponent<g215Cage>().maingame = f;
                SceneBuilder.Hide(f.GamePage, f.GameStart, f.GameOver);
            });
        },
    };
}

/// <summary>Building blocks of the part-1 park scenes.</summary>
static class Park1
{
    /// <summary>The amusement park, where every game's exit leads.</summary>
    public const string Park = "Scenes_A13";

    /// <summary>A prefab asset (outside the scene until instantiated) holding the given components.</summary>
    public static GameObject Prefab(string name, params Type[] types)
    {
        var g = (GameObject)Assets.Placeholder(typeof(GameObject), name);
        foreach (var t in types) g.AddComponent(t);
        return g;
    }

    /// <summary>A prefab in place of the blank scene object the host put in an inspector field, which goes.</summary>
    public static GameObject Prefab(string name, GameObject placeholder, params Type[] types)
    {
        Drop(placeholder);
        return Prefab(name, types);
    }
    public static void Drop(params GameObject[] placeholders)
    {
        foreach (var g in placeholders) if (g != null) UnityEngine.Object.DestroyImmediate(g);
    }

    public static GameObject Child(Transform parent, string name, params Type[] types)
    {
        var g = new GameObject(name, types);
        g.transform.SetParent(parent, false);
        return g;
    }

    /// <summary>The black curtain: opaque at start, its click-blocking collider on its first child.</summary>
    public static void Curtain(Image curtain)
    {
        curtain.color = Color.black;
        Child(curtain.transform, "CurtainCollider", typeof(BoxCollider2D));
    }

    /// <summary>A video parked off screen by moving its parent, so it gets a parent of its own.</summary>
    public static void Holder(Transform video, string name)
    {
        var h = Child(video.parent, name);
        video.SetParent(h.transform, false);
    }

    /// <summary>A row of digit pictures, one child each.</summary>
    public static void Digits(GameObject group, int n)
    {
        for (int i = 0; i < n; i++) Child(group.transform, "digit" + i, typeof(SpriteRenderer));
    }

    /// <summary>An inspector-wired event of a component (a persistent listener in the scene).</summary>
    public static void Wire(Component c, string field, UnityAction call) { Event<UnityEvent>(c, field).AddListener(call); }
    public static void Wire<T>(Component c, string field, UnityAction<T> call) { Event<UnityEvent<T>>(c, field).AddListener(call); }
    static E Event<E>(Component c, string field) where E : new()
    {
        var f = c.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
        if (f.GetValue(c) == null) f.SetValue(c, new E());
        return (E)f.GetValue(c);
    }

    /// <summary>The game leaves through a ChangeScenes on its own object.</summary>
    public static void Leave(Component game)
    {
        game.gameObject.AddComponent<ChangeScenes>().ScenesID = Park;
    }

    /// <summary>The exit button: an object whose ChangeScenes the button's click calls.</summary>
    public static void Exit()
    {
        new GameObject("btn_exit").AddComponent<ChangeScenes>().ScenesID = Park;
    }
}
