// The host's scene table, KP quiz part (stand-in for the quiz's Unity scene, which no code loads):
// the start menu, character select, game play, lucky spin, score and ranking pages, the exit and
// error windows. Buttons are colliders at the world positions below (`mouse down x y`).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.StandIn;
using TMPro;

public static partial class SceneTable
{
    /// <summary>
    /// Builds the "KP" quiz scene, a field of scene builders keyed by scene name. The builder first
    /// fixes array lengths with Length, then adds objects in order: main data with four characters'
    /// timing, card and score settings, the camera, the start menu, the top bar, the exit window
    /// and mask, character select, the monsters, game play, the score window, the lucky spin and
    /// the ranking page. Button makes a named part at a world position with a 2 by 1 BoxCollider2D,
    /// and Number makes a digit display with ten digit sprites and the given number of renderers.
    /// Page makes an object at a given depth and hides it unless told to show it, so the error,
    /// exit, mask and score windows start hidden. The rank page's setup callback links the pages,
    /// buttons, sounds and the menu's shared unit controller, then hides help, select, game, spin
    /// and ranking, so the start menu, the top bar and the monsters are what show at start.
    /// </summary>
    static readonly Dictionary<string, Action<SceneBuilder>> kp = new Dictionary<string, Action<SceneBuilder>>
    {
        ["KP"] = s =>
        {
            s.Length("KP_MainData.RankDatas", 0).Length("KP_Rank.rankData", 0).Length("QuestsList.QList", 0)
             .Length("charactor.ac_attack", 3).Length("charactor.ac_win", 2).Length("KP_SelectCharacterControl.showScaleCharactor", 4);

            var mainData = s.Add<KP_MainData>(m =>
            {
                // Per character: seconds per question, starting cards (answer, remove, time), score factor.
                int[] time = { 15, 20, 12, 15 };
                int[][] cards = { new[] { 1, 1, 1 }, new[] { 0, 1, 2 }, new[] { 2, 1, 0 }, new[] { 1, 2, 1 } };
                float[] fix = { 1f, 0.8f, 1.5f, 1.2f };
                for (int i = 0; i < m.CharactorList.charactor.Count; i++)
                {
                    var c = m.CharactorList.charactor[i];
                    c.Base.name = "Player" + i;
                    c.Base.AddComponent<Animator>();
                    c.Base.AddComponent<KP_Player>();
                    c.Time = time[i]; c.skillCard = cards[i]; c.scoreFix = fix[i];
                }
            });
            mainData.gameObject.AddComponent<DataUpdateDownload>().ErrorWindow = Page("ErrorWindow", -6);
            // The camera renders every layer but 7, where the game puts what it hides (the explanation, ExWindow).
            var cam = new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
            cam.transform.position = new Vector3(0, 0, -10);
            cam.cullingMask = ~(1 << 7);

            // Start menu: start, ranking, help; the exit button sits on the top bar.
            var menu = s.Add<KP_StartMenuAni>(null, "MainMenu");
            menu.ac = menu.gameObject.AddComponent<AudioSource>();
            menu.gameObject.AddComponent<PageControl>();
            var help = Button<KP_CardHelp>(menu, "HelpButton", 7, -4);
            help.HelpWindow = Child(menu, "HelpWindow");
            help.HelpVoice = Assets.Load<AudioClip>("HelpVoice");
            var helpCancel = Button<KP_HelpCancel>(help.HelpWindow.transform, "HelpCancel", 6, 3);
            helpCancel.Main = help;
            var startSelect = Button<KP_StartSelect>(menu, "StartButton", -3, -3);
            var menuRank = Button<KP_GotoRank>(menu, "RankButton", 3, -3);

            var exitBar = Page("TopBar", 0, true);
            var openExit = Button<KP_OpenExitWindow>(exitBar.transform, "ExitButton", 9, 5);
            var exitWindow = Page("ExitWindow", -5);
            var mask = Page("MainMask", -4);
            var exit = Button<KP_Exit>(exitWindow.transform, "ExitYes", -2, -1, -5);
            var exitCancel = Button<KP_ExitCancel>(exitWindow.transform, "ExitNo", 2, -1, -5);

            // Character select.
            var select = s.Add<KP_SelectCharacterControl>(null, "SelectPage");
            select.gameObject.AddComponent<AudioSource>();
            select.gameObject.AddComponent<PageControl>().pageVoice = Assets.Load<AudioClip>("selectVoice");
            var pick = new KP_SelectCharactor[4];
            for (int i = 0; i < 4; i++) { pick[i] = Button<KP_SelectCharactor>(select, "Character" + i, -6 + 4 * i, 0); pick[i].Index = i; }
            var startGame = Button<KP_StartGameButton>(select, "StartGame", 0, -4);

            // The monsters stand outside the game page, so they are awake before it first opens.
            s.Add<KP_Monster>(mc =>
            {
                // Monsters: HP, kill score, first and last turn of each 50 (turn = topic % 50 + 1), weight.
                int[][] table = { new[] { 3, 1000, 1, 20, 3 }, new[] { 4, 2000, 10, 35, 3 }, new[] { 5, 3000, 25, 50, 2 }, new[] { 6, 5000, 35, 50, 1 } };
                for (int i = 0; i < 4; i++)
                {
                    var m = mc.monsterList.monsters[i];
                    m.MonsterBase.name = "Monster" + i;
                    m.MonsterBase.AddComponent<Animator>();
                    m.HP = table[i][0]; m.score = table[i][1]; m.startSpawnTurn = table[i][2]; m.endSpawnTurn = table[i][3]; m.weight = table[i][4];
                }
                mc.Boss.MonsterBase.name = "Boss";
                mc.Boss.MonsterBase.AddComponent<Animator>();
                mc.Boss.HP = 10; mc.Boss.score = 20000;
                mc.nowMonster = null;
            }, "Monsters");

            // Game play: question card, three answer cards, skip, skills, the explanation and its end button.
            var game = s.Add<KP_GamePlayController>(g =>
            {
                float[] x = { 0, -5, 0, 5 };
                for (int i = 0; i < 4; i++)
                {
                    g.questPlay[i].position = new Vector3(x[i], i == 0 ? 2.5f : -2f, 0);
                    g.questReady[i].position = new Vector3(x[i], i == 0 ? 12f : -12f, 0);
                }
                g.PlayerController.gameObject.AddComponent<Animator>();
                g.skillCardEffect.gameObject.AddComponent<EffectController>();
                var end = Button<KP_AnswerEndButton>(g.Explain.transform, "AnswerEnd", 0, -4.5f);
                end.controller = g;
            }, "GamePlay");
            game.gameObject.AddComponent<AudioSource>();
            game.d_topic = Number(game, "d_topic", 3); game.d_score = Number(game, "d_score"); game.d_sec = Number(game, "d_sec", 2);
            game.d_c_p = Number(game, "d_c_p", 2); game.d_c_c = Number(game, "d_c_c", 2); game.d_c_t = Number(game, "d_c_t", 2);
            game.QAwindows = new KP_Windowmove[4];
            game.AnswerWindow = new GameObject[3];
            game.QAwindows[0] = Part<KP_Windowmove>(game.transform, "Question");
            game.QuestionText = Part<TextMeshPro>(game.QAwindows[0].transform, "QuestionText");
            var labels = new TextMeshPro[3];
            for (int i = 0; i < 3; i++)
            {
                var b = Button<KP_AnswerButton>(game, "Answer" + (i + 1), 0, -12);
                b.Index = i; b.controller = game;
                b.a_o = Child(b, "a_o"); b.a_x = Child(b, "a_x");
                b.sr = b.gameObject.AddComponent<SpriteRenderer>();
                b.image_normal = Assets.Load<Sprite>("image_normal"); b.image_light = Assets.Load<Sprite>("image_light");
                labels[i] = Part<TextMeshPro>(b.transform, "AnswerLabel" + (i + 1));
                game.QAwindows[i + 1] = b.gameObject.AddComponent<KP_Windowmove>();
                game.AnswerWindow[i] = b.gameObject;
                game.ansBtn.Add(b);
            }
            game.AnswerLabel1 = labels[0]; game.AnswerLabel2 = labels[1]; game.AnswerLabel3 = labels[2];
            var type = new GameObject("sp_type", typeof(SpriteRenderer)).AddComponent<KP_QuestType>();
            type.types = new Sprite[4];
            for (int i = 0; i < 4; i++) type.types[i] = Assets.Load<Sprite>("types[" + i + "]");
            game.sp_type = type;
            var skip = Button<KP_Skip>(game, "skipWindow", 8, -4.5f);
            skip.controller = game;
            game.skipWindow = skip.gameObject;
            for (int i = 0; i < 3; i++)
            {
                var u = Button<KP_UseSkill>(game, "Skill" + i, -8, 4 - 1.5f * i);
                u.skillID = i; u.controller = game;
            }
            Button<KP_CheatButton>(game, "Cheat", 8, 4).controller = game;
            Button<KP_SuperCheat>(game, "SuperCheat", 8, 2.5f).controller = game;

            // Score window: again and ranking.
            var score = Page("ShowScoreDisplay", -3);
            game.ShowScoreDisplay = score;
            game.s_quest = Number(score.transform, "s_quest", 3);
            game.s_score = Number(score.transform, "s_score");
            var again = Button<KP_AgainButton>(score.transform, "Again", -3, -3, -3);
            var scoreRank = Button<KP_GotoRank>(score.transform, "ScoreRank", 3, -3, -3);

            // Lucky spin: eight slots, card ID 3 counts as card 0.
            var spin = s.Add<KP_LuckySpinController>(null, "LuckySpin");
            spin.gameObject.AddComponent<AudioSource>();
            spin.rollCardID = new[] { 0, 1, 2, 3, 0, 1, 2, 3 };
            spin.skillCard = new ImageNumber[3];
            for (int i = 0; i < 3; i++) spin.skillCard[i] = Number(spin, "skillCard" + i, 2);
            Button<KP_StartRollButton>(spin, "StartRoll", 0, -3).controller = spin;
            Button<KP_LS_END>(spin, "SpinEnd", 6, -4).controller = spin;

            // Ranking page: a prefab row, the drag area and the (empty) top button.
            // The wiring the scene holds, set once every field is filled (this is the last root added).
            var rank = s.Add<KP_Rank>(r =>
            {
                // SpawnRankList makes the rows: the scene leaves the list's slots empty.
                foreach (var placeholder in r.list) Park1.Drop(placeholder.gameObject);
                r.list = new KP_RankList[r.list.Length];
                var unit = menu.unitController;
                spin.unitController = r.unitController = again.unitController = unit;
                help.MainPageVoicePlayer = menu.GetComponent<AudioSource>();
                startSelect.SelectPage = select.gameObject; startSelect.helpPage = menu.gameObject; startSelect.mainData = mainData;
                menuRank.thisPage = menu.gameObject; menuRank.RankPage = r.gameObject;
                scoreRank.thisPage = score; scoreRank.RankPage = r.gameObject;
                openExit.ExitWindow = openExit.exitWindow = exitCancel.ExitWindow = exit.ExitWindow = exitWindow;
                openExit.MainMask = exitCancel.MainMask = exit.MainMask = mask;
                exit.mainMenu = menu.gameObject;
                exit.otherPage = new[] { select.gameObject, game.gameObject, score, r.gameObject, spin.gameObject };
                foreach (var p in pick) { p.MainController = select; p.mainData = mainData; p.SE = Assets.Load<GameObject>("SE"); }
                startSelect.buttonClickSE = startGame.buttonClickSE = Assets.Load<GameObject>("buttonClickSE");
                startGame.SelectPage = select.gameObject; startGame.GamePlay = game.gameObject;
                again.MainMenu = menu.gameObject; again.SelectPage = select.gameObject; again.ShowWindow = score;
                again.GamePlay = game.gameObject; again.mainData = mainData;
                SceneBuilder.Hide(help.HelpWindow, select, game, spin, spin.ShowGetCard, r, r.listPrefab);
            }, "RankPage");
            rank.TopPoint = new GameObject("TopPoint").transform;             // outside the list it scrolls
            var row = (KP_RankList)Assets.Placeholder(typeof(KP_RankList), "listPrefab");
            row.rank = Number(row, "rank", 3);
            row.name = Part<TextMeshPro>(row.transform, "name");
            row.questCount = Number(row, "questCount", 3);
            row.score = Part<TextMeshPro>(row.transform, "score");
            row.chara = Part<ChangeImageWithIndex>(row.transform, "chara");
            row.chara.TargetRenderer = row.chara.gameObject.AddComponent<SpriteRenderer>();
            row.chara.images = new Sprite[4];
            for (int i = 0; i < 4; i++) row.chara.images[i] = Assets.Load<Sprite>("chara[" + i + "]");
            row.highLight = Child(row, "highLight");
            rank.listPrefab = row;
            var roll = Button<KP_TouchRollTheList>(rank, "RollArea", 0, 0);
            roll.GetComponent<BoxCollider2D>().size = new Vector2(12, 8);
            roll.MainRankData = rank;
            Button<KP_TopListButton>(rank, "TopList", 8, 4).list = rank;

        },
    };

    static GameObject Page(string name, float z, bool shown = false)
    {
        var g = new GameObject(name);
        g.transform.position = new Vector3(0, 0, z);
        if (!shown) SceneBuilder.Hide(g);
        return g;
    }
    static GameObject Child(Component parent, string name) { return Part<Transform>(parent.transform, name).gameObject; }
    /// <summary>A collider button at world (x, y, z), with its handler script.</summary>
    static T Button<T>(Component parent, string name, float x, float y, float z = 0) where T : Component { return Button<T>(parent.transform, name, x, y, z); }
    static T Button<T>(Transform parent, string name, float x, float y, float z = 0) where T : Component
    {
        var b = Part<T>(parent, name);
        b.transform.position = new Vector3(x, y, z);
        b.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(2, 1);
        return b;
    }
    /// <summary>A digit display of its own (each ImageNumber field is a separate object in the scene).</summary>
    static ImageNumber Number(Component parent, string name, int digits = 8) { return Number(parent.transform, name, digits); }
    static ImageNumber Number(Transform parent, string name, int digits = 8)
    {
        var n = Part<ImageNumber>(parent, name);
        for (int i = 0; i < 10; i++) n.numbers[i] = Assets.Load<Sprite>("numbers[" + i + "]");
        n.display = new SpriteRenderer[digits];
        for (int i = 0; i < digits; i++) n.display[i] = Part<SpriteRenderer>(n.transform, "display[" + i + "]");
        return n;
    }
}
