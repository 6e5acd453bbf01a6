// Jobs 53-63: amusement-park games, part 2, each opened by its key in the game list.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class Park2Tests
{
    static T F<T>(object o, string field) { return (T)o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(o); }
    static bool LeftToPark() { return Game.Lines.Any(l => l == "scene Scenes_A13" || l.Contains("no scene 'Scenes_A13'")); }
    static bool Logged(string game) { return SaveGameHas("遊樂園/" + game); }
    static bool SaveGameHas(string record) { return BayatGames.SaveGameFree.SaveGame.Load("UsageHistory", new UpdateUsageHistory.UsageHistory()).records.Any(r => r.EndsWith(record)); }

    [Fact]
    public void Job53_FruitPuzzle_RightPieceScoresByTimeLeft_WrongReturns_ThreeRoundsClear_AgainAndLeave()
    {
        using var g = new Game();
        g.Open("FruitPuzzle");
        var f = g.Get<FruitPuzzle>();
        Assert.True(Logged("水果拼拼樂"));
        g.Do("call FruitPuzzle FruitPuzzle.GamePrepared");
        g.Wait(2);
        var drag = F<System.Collections.Generic.List<GameObject>>(f, "DragObj");
        var before = drag[1].transform.position;
        g.Do("call FruitPuzzle FruitPuzzle.ClickDragObj 1");
        g.Do("call FruitPuzzle FruitPuzzle.GetPutAreaIndex 2");
        g.Do("call FruitPuzzle FruitPuzzle.PutDragObj");
        Assert.Equal(before, drag[1].transform.position);
        Assert.Equal(0, F<int>(f, "score"));
        int left = (int)F<float>(f, "time");
        g.Do("call FruitPuzzle FruitPuzzle.ClickDragObj 0");
        g.Do("call FruitPuzzle FruitPuzzle.GetPutAreaIndex 0");
        g.Do("call FruitPuzzle FruitPuzzle.PutDragObj");
        Assert.Equal(50 * left, F<int>(f, "score"));
        Assert.False(drag[0].GetComponent<BoxCollider2D>().enabled);
        for (int round = 0; round < 3; round++)
        {
            for (int i = round == 0 ? 1 : 0; i < 9; i++)
            {
                g.Do("call FruitPuzzle FruitPuzzle.ClickDragObj " + i);
                g.Do("call FruitPuzzle FruitPuzzle.GetPutAreaIndex " + i);
                g.Do("call FruitPuzzle FruitPuzzle.PutDragObj");
            }
            g.Wait(12);
        }
        Assert.True(f.Stage[2].activeSelf);
        g.Do("call FruitPuzzle FruitPuzzle.PlayAgain");
        g.Wait(2);
        Assert.Equal(0, F<int>(f, "score"));
        Assert.Equal(0, F<int>(f, "levelIndex"));
        Assert.True(f.Stage[0].activeSelf);
        g.Do("call FruitPuzzle FruitPuzzle.LeaveGame");
        g.Wait(2);
        Assert.True(LeftToPark());
    }

    static int G167Right(G167_MainGame m, bool right)
    {
        int want = m.nowQuest[F<int>(m, "nowCount")];
        for (int i = 0; i < 9; i++) if ((m.elementID[i] == want) == right) return i;
        return -1;
    }

    [Fact]
    public void Job54_G167_RightTapsScoreAndHitTheEnemy_WrongTapHurtsThePlayer_ThreeStagesWin_ReplayAndLeave()
    {
        using var g = new Game();
        g.Open("g167");
        var m = g.Get<G167_MainGame>();
        Assert.True(Logged("魔法奇兵"));
        g.Do("call G167_MainGame G167_MainGame.GameStart");
        Assert.True(g.Until(() => F<bool>(m, "canActive"), 20));
        g.Do("call G167_MainGame G167_MainGame.ButtonAnswer " + G167Right(m, false));
        g.Wait(3);
        Assert.Equal(6, F<int>(m, "playerHP"));
        Assert.True(g.Until(() => F<bool>(m, "canActive"), 20));
        g.Do("call G167_MainGame G167_MainGame.ButtonAnswer " + G167Right(m, true));
        Assert.Equal(50, F<int>(m, "score"));
        g.Do("call G167_MainGame G167_MainGame.ButtonAnswer " + G167Right(m, true));
        g.Wait(6);
        Assert.Equal(6, F<int>(m, "enemyHP"));
        Assert.Equal(250, F<int>(m, "score"));
        while (!m.gameOver.activeSelf)
        {
            Assert.True(g.Until(() => F<bool>(m, "canActive") || m.gameOver.activeSelf, 60));
            if (!m.gameOver.activeSelf) g.Do("call G167_MainGame G167_MainGame.ButtonAnswer " + G167Right(m, true));
        }
        Assert.Equal(2, F<int>(m, "level"));
        Assert.False(m.loseWindow.activeSelf);
        Assert.Equal(250 + 250 + 1050 + 2 * 350 + 2150 + 2 * 400 + 3200, F<int>(m, "score"));
        g.Do("call G167_MainGame G167_MainGame.Replay");
        Assert.Equal(0, F<int>(m, "score"));
        Assert.Equal(0, F<int>(m, "level"));
        Assert.True(m.window1.activeSelf);
        g.Do("call Leave ChangeScenes.GoScene");
        g.Wait(1);
        Assert.True(LeftToPark());
    }

    [Fact]
    public void Job55_G160Walker_EachMoveValueMovesItsWay_MinusOneStops()
    {
        using var g = new Game();
        g.Open("g160");
        var p = g.Get<G160_G2Player>();
        foreach (var (move, dir) in new[] { (0, Vector3.up), (1, Vector3.down), (2, Vector3.left), (3, Vector3.right) })
        {
            p.move = move;
            var at = p.transform.position;
            g.Wait(1);
            Assert.True(Vector3.Dot(p.transform.position - at, dir) > 0.05f, "move " + move);
            Assert.True(p.walkSE.enabled);
            Assert.True(p.animator.GetBool("move"));
            Assert.Equal(move == 2 ? -1 : move == 3 ? 1 : p.transform.localScale.x, p.transform.localScale.x);
        }
        p.move = -1;
        g.Wait(0.1f);
        var stop = p.transform.position;
        g.Wait(1);
        Assert.Equal(stop, p.transform.position);
        Assert.False(p.walkSE.enabled);
        Assert.False(p.animator.GetBool("move"));
    }

    static void MatchPut(Game g, MatchGameController m, bool right)
    {
        var idx = F<System.Collections.Generic.List<int>>(m, "dragObjSprIndex");
        for (int i = 0; i < m.DragObj.Length; i++)
            for (int row = 0; row < 4; row++)
            {
                int slot = right ? idx[i] : (idx[i] + 1) % 10;
                if (!m.PutArea[row * 10 + slot].GetComponent<BoxCollider2D>().enabled) continue;
                g.Do("call MatchGameController MatchGameController.ClickDragObj " + i);
                g.Do("call MatchGameController MatchGameController.GetPutAreaIndex " + row + " " + slot);
                g.Do("call MatchGameController MatchGameController.PutDragObj");
                return;
            }
        Assert.Fail("no free slot");
    }

    static MatchGameController MatchStart(Game g)
    {
        g.Open("MatchGameController");
        g.Do("call MatchGameController MatchGameController.GamePrepared");
        g.Wait(2);
        return g.Get<MatchGameController>();
    }

    [Fact]
    public void Job56_Match_SamePictureScores_OtherIsRefused_FiveLevelsWin_AgainAndLeave()
    {
        using var g = new Game();
        var m = MatchStart(g);
        Assert.True(Logged("對號入座"));
        MatchPut(g, m, false);
        Assert.Equal(0, m.ScoreUI.value);
        Assert.Contains("sound SE[1]: SE_Wrong", Game.Lines);
        MatchPut(g, m, true);
        Assert.Equal(100, m.ScoreUI.value);
        for (int n = 1; n < 40; n++)
        {
            MatchPut(g, m, true);
            if (n == 5) { Assert.Equal(2, m.LevelUI.value); g.Wait(1.5f); }
            else if (n < 39 && F<int>(m, "putCount") == 0) g.Wait(1.5f);
        }
        Assert.Equal(4000, m.ScoreUI.value);
        Assert.True(m.Stage[2].activeSelf);
        g.Wait(6);
        Assert.True(m.Stage[4].activeSelf);
        g.Do("call MatchGameController MatchGameController.PlayAgain");
        g.Wait(1);
        Assert.Equal(0, m.ScoreUI.value);
        Assert.Equal(1, m.LevelUI.value);
        Assert.True(m.Stage[0].activeSelf);
        g.Do("call MatchGameController MatchGameController.LeaveGame");
        g.Wait(2);
        Assert.True(LeftToPark());
    }

    [Fact]
    public void Job56_Match_TimeRunsOutMidDrag_LosesAndReplayGivesThePieceBack()
    {
        using var g = new Game();
        var m = MatchStart(g);
        var at = m.DragObj[0].transform.position;
        g.Do("call MatchGameController MatchGameController.ClickDragObj 0");
        g.Wait(61);
        Assert.True(m.Stage[3].activeSelf);
        g.Do("call MatchGameController MatchGameController.PlayAgain");
        g.Wait(1);
        g.Do("call MatchGameController MatchGameController.GamePrepared");
        g.Wait(2);
        Assert.Equal(at, m.DragObj[0].transform.position);
        Assert.True(m.DragObj[0].GetComponent<BoxCollider2D>().enabled);
        Assert.False(F<bool>(m, "isClick"));
    }

    static void OrganPlay(Game g, OrganMatchGame m, bool right)
    {
        int page = F<int>(m, "PageIndex"), n = page == 2 ? 3 : 5;
        string part = new[] { "", "face", "body", "viscera" }[page], cols = new[] { "", "FaceCollider", "BodyCollider", "VisceraCollider" }[page];
        int t = F<System.Collections.Generic.List<int>>(m, "TopicData")[F<int>(m, "GameIndex")], organ = right ? t : (t + 1) % n;
        g.Do("mouse down 0 0");
        g.Do("call OrganMatchGame OrganMatchGame.OrganTouchDown " + organ);
        g.Do("touch " + cols + "[" + t + "] 0" + (organ + 1) + part + "(Clone) stay");
        g.Do("mouse up 0 0");
    }

    [Fact]
    public void Job57_Organ_RightPartFillsTheSlot_WrongReturns_ThreePagesEnd_AgainAndExit()
    {
        using var g = new Game();
        g.Open("OrganMatchGame");
        var m = g.Get<OrganMatchGame>();
        Assert.True(Logged("小木偶"));
        g.Wait(6);
        g.Do("call OrganMatchGame OrganMatchGame.ChangeGamePage");
        g.Wait(7);
        OrganPlay(g, m, false);
        Assert.Equal(0, F<int>(m, "GameIndex"));
        Assert.DoesNotContain(m.FaceAnswer, a => a.activeSelf);
        Assert.Contains("sound SE_Player: SE_Error", Game.Lines);
        for (int k = 0; k < 13; k++)
        {
            OrganPlay(g, m, true);
            if (k == 0) Assert.Single(m.FaceAnswer, a => a.activeSelf);
            g.Until(() => k == 12 || F<object>(m, "Stage").ToString().EndsWith("ANSWER") && F<int>(m, "Game_Touch") == 0, 10);
        }
        Assert.All(m.VisceraAnswer, a => Assert.True(a.activeSelf));
        g.Wait(6);
        Assert.True(m.GameOver.activeSelf);
        g.Do("call OrganMatchGame OrganMatchGame.AgainGame");
        Assert.True(m.GamePage[0].activeSelf);
        g.Do("call OrganMatchGame OrganMatchGame.ChangeGamePage");
        g.Wait(1);
        Assert.Equal(1, F<int>(m, "PageIndex"));
        Assert.Equal(0, F<int>(m, "GameIndex"));
        Assert.DoesNotContain(m.FaceAnswer, a => a.activeSelf);
        g.Do("call OrganMatchGame OrganMatchGame.ExitGame");
        g.Wait(1);
        Assert.True(LeftToPark());
    }

    static void Shot(Game g, bool inNet)
    {
        g.Do("touch FootBall net01 " + (inNet ? "enter" : "exit"));
        g.Do("call PenaltyShootout PenaltyShootout.Shoot");
        g.Wait(1);
        g.Do("call FootBall g181_Sensor.ShooingFinishi");
        g.Wait(3.5f);
    }

    [Fact]
    public void Job58_Penalty_BallInTheNetScoresOne_CaughtBallDoesNot_TenBallsEnd_ReplayReloadsAndLeave()
    {
        using var g = new Game();
        g.Open("g181");
        var m = g.Get<PenaltyShootout>();
        Assert.True(Logged("超級足球員"));
        g.Do("call PenaltyShootout PenaltyShootout.ChangeStage Stage_0_Part_2");
        g.Do("call PenaltyShootout PenaltyShootout.ChangeStage Stage_1");
        g.Do("call PenaltyShootout PenaltyShootout.CheakGameStart");
        float x = m.Player.transform.localPosition.x;
        g.Do("call PenaltyShootout PenaltyShootout.ClickDownDirectionBtn true");
        g.Wait(0.5f);
        g.Do("call PenaltyShootout PenaltyShootout.ClickUpDirectionBtn");
        Assert.True(m.Player.transform.localPosition.x > x);
        Shot(g, true);
        Assert.Equal(1, F<int>(m, "currentScore"));
        Shot(g, false);
        Assert.Equal(1, F<int>(m, "currentScore"));
        Assert.Equal(8, F<int>(m, "currentLifeBall"));
        Assert.Contains("animation goalkeeper: Catch", Game.Lines);
        for (int i = 0; i < 8; i++) Shot(g, false);
        Assert.True(m.GoodJob.activeSelf);
        Assert.False(m.Stage[1].activeSelf);
        g.Do("call PenaltyShootout PenaltyShootout.RePlayGame");
        g.Wait(2);
        Assert.Equal(2, Game.Lines.Count(l => l == "scene g181"));
        m = g.Get<PenaltyShootout>();
        Assert.Equal(0, F<int>(m, "currentScore"));
        g.Do("call PenaltyShootout PenaltyShootout.LeaveGame");
        g.Wait(1);
        Assert.True(LeftToPark());
    }

    static void Cheese(Game g, int frame)
    {
        g.Do("call PicnicCheeseGame PicnicCheeseGame.ClickFrame " + frame);
        g.Until(() => F<object>(g.Get<PicnicCheeseGame>(), "status").ToString() == "START" || g.Get<PicnicCheeseGame>().Stage[2].activeSelf, 20);
    }

    [Fact]
    public void Job59_Cheese_MoreCheeseScoresWithCombo_WrongResetsCombo_ThreeLevelsClear_AgainStartsFresh()
    {
        using var g = new Game();
        g.Open("PicnicCheeseGame");
        var m = g.Get<PicnicCheeseGame>();
        Assert.True(Logged("森林野餐趣"));
        g.Do("call PicnicCheeseGame PicnicCheeseGame.GamePrepared");
        g.Wait(1.5f);
        Cheese(g, 0);
        Cheese(g, 0);
        Assert.Equal(650, F<int>(m, "score"));
        Cheese(g, 1);
        Assert.Equal(650, F<int>(m, "score"));
        Cheese(g, 0);
        Assert.Equal(950, F<int>(m, "score"));
        for (int i = 4; i < 45; i++) Cheese(g, 0);
        g.Until(() => m.Stage[2].activeSelf, 20);
        Assert.Equal(3, F<int>(m, "level"));
        g.Do("call PicnicCheeseGame PicnicCheeseGame.PlayAgain");
        g.Wait(1);
        Assert.Equal(0, m.ScoreImageNumber.value);
        g.Do("call PicnicCheeseGame PicnicCheeseGame.GamePrepared");
        g.Wait(1.5f);
        Cheese(g, 0);
        Assert.Equal(300, F<int>(m, "score"));
        Assert.Equal(0, F<int>(m, "level"));
        Assert.Equal(1, F<int>(m, "topicCurrentCount"));
        g.Do("call PicnicCheeseGame PicnicCheeseGame.LeaveGame");
        g.Wait(1);
        Assert.True(LeftToPark());
    }

    // A sock is picked through its collider, which a finished round turns off. The box's own animator turns it to the answer side (Idle_B) and back (Idle_G); the answer clip ends with NextLevel.
    static void SockRound(Game g, SockFindingGame m, params int[] picks)
    {
        m.Box.Play("Idle_B");
        g.Wait(0.1f);
        foreach (var p in picks)
            if (m.Socks_Answer[p].GetComponent<BoxCollider2D>().enabled) g.Do("call SockFindingGame SockFindingGame.PickSocks " + p);
        g.Wait(1);
        g.Do("call SockFindingGame SockFindingGame.NextLevel");
        m.Box.Play("Idle_G");
        g.Wait(0.1f);
    }

    [Fact]
    public void Job60_Socks_AllShownSocksScore_AWrongPickEndsTheRound_LevelsEndOnTime_ClearAgainLeave()
    {
        using var g = new Game();
        g.Open("SockFindingGame");
        var m = g.Get<SockFindingGame>();
        Assert.True(Logged("樂趣找襪襪"));
        g.Do("call SockFindingGame SockFindingGame.ChangeIntroducePage 1");
        g.Do("call SockFindingGame SockFindingGame.GamePrepared");
        g.Wait(1.5f);
        g.Wait(60);
        SockRound(g, m, 4, 0);
        Assert.Equal(0, F<int>(m, "score"));
        Assert.Contains("animation Boy: Wrong", Game.Lines);
        Assert.Equal(1, F<int>(m, "level"));
        g.Wait(60);
        SockRound(g, m, 0, 1);
        Assert.Equal(3000, F<int>(m, "score"));
        Assert.Equal(2, F<int>(m, "level"));
        g.Wait(60);
        SockRound(g, m, 0, 1, 2);
        Assert.Equal(6000, F<int>(m, "score"));
        g.Wait(6);
        Assert.True(m.Stage[2].activeSelf);
        g.Do("call SockFindingGame SockFindingGame.PlayAgain");
        g.Wait(1);
        Assert.Equal(0, F<int>(m, "score"));
        Assert.Equal(0, F<int>(m, "level"));
        Assert.True(m.Stage[0].activeSelf);
        g.Do("call SockFindingGame SockFindingGame.LeaveGame");
        g.Wait(1);
        Assert.True(LeftToPark());
    }

    [Fact]
    public void Job61_SumPads_PadOfTheSumHolds_WrongPadKnocksDown_SixTopFloorsWin_ReplayAndLeave()
    {
        using var g = new Game();
        g.Open("SumBulletGame");
        var m = g.Get<SumBulletGame>();
        var rig = m.player.GetComponent<Rigidbody2D>();
        Assert.True(Logged("數學宇宙船"));
        g.Do("call SumBulletGame SumBulletGame.startButton");
        g.Wait(1.5f);
        Assert.True(m.isGameStart);
        var right = m.bulletDatasTop.Concat(m.bulletDatasUnder).First(d => d.myAnser == m.theAnser);
        var wrong = m.bulletDatasTop.Concat(m.bulletDatasUnder).First(d => d.myAnser != m.theAnser);
        g.Do("touch feet " + right.name + " enter");
        Assert.True(right.correctAni.activeSelf);
        Assert.Equal(0, rig.gravityScale);
        g.Do("touch feet " + wrong.name + " enter");
        Assert.True(wrong.wrongAni.activeSelf);
        Assert.Contains("sound VOC: noOS", Game.Lines);
        Assert.True(rig.velocity.y > 0);
        for (int point = 1; point <= 6; point++)
        {
            rig.velocity = Vector2.zero;
            g.Do("touch feet endFloor enter");
            Assert.Equal(point, m.playerPoint);
            Assert.True(m.batteryAni[point].activeSelf);
            g.Wait(4.5f);
        }
        Assert.True(m.gameOver.activeSelf);
        Assert.False(m.isGameStart);
        g.Do("call SumBulletGame SumBulletGame.rePlayButton");
        Assert.Equal(0, m.playerPoint);
        Assert.False(m.gameOver.activeSelf);
        Assert.False(m.batteryAni[1].activeSelf);
        g.Do("call SumBulletGame SumBulletGame.stopAllAudio");
        g.Do("call Leave ChangeScenes.GoScene");
        g.Wait(1);
        Assert.True(LeftToPark());
    }

    static readonly Vector2[][] PigSlots = {
        new[] { new Vector2(-6.9f, -2.75f), new Vector2(-7.1f, 1.08f), new Vector2(-7.97f, -1.58f) },
        new[] { new Vector2(-5.9f, 0.95f), new Vector2(-7.67f, 0.49f), new Vector2(-6.52f, -1.56f), new Vector2(-6.52f, -2.82f) },
        new[] { new Vector2(-6.6f, -3.1f), new Vector2(-5.85f, -1.95f), new Vector2(-5.57f, 1.35f), new Vector2(-6.14f, 0.01f), new Vector2(-7.87f, 0.35f) } };

    static void PigDrag(Game g, string piece, Vector2 to)
    {
        var at = Game.Find(piece).transform.position;
        g.Do(FormattableString.Invariant($"mouse down {at.x} {at.y}"));
        g.Do("call " + piece + " g099_Drag.Drag");
        g.Do(FormattableString.Invariant($"mouse move {to.x} {to.y}"));
        g.Do("call " + piece + " g099_Drag.Drop");
        g.Do(FormattableString.Invariant($"mouse up {to.x} {to.y}"));
    }

    [Fact]
    public void Job62_ThreePigs_PieceNearItsSlotScores_FarReturns_BombHitsTheWolf_ThreeHousesWin_WolfLoses_AgainAndExit()
    {
        using var g = new Game();
        g.Open("g099");
        g.Wait(0.5f);
        Assert.True(Logged("三隻小豬"));
        PigDrag(g, "piece1(Clone)", new Vector2(3, 3));
        Assert.Equal(0, ThreePigsGame.score);
        Assert.False(F<bool>(Game.Find("piece1(Clone)").GetComponent<g099_Drag>(), "onHouse"));
        PigDrag(g, "Bomb", new Vector2(5, -2));
        g.Do("touch wolf Bomb stay");
        Assert.Equal(200, ThreePigsGame.score);
        for (int level = 0; level < 3; level++)
        {
            Assert.Equal(level, ThreePigsGame.level);
            for (int i = 0; i < PigSlots[level].Length; i++) PigDrag(g, "piece" + i + "(Clone)", PigSlots[level][i] + new Vector2(0.5f, 0.5f));
            g.Wait(0.5f);
        }
        Assert.Equal(200 + 12 * 300, ThreePigsGame.score);
        Assert.False(Game.Shown("page02"));
        g.Wait(2);
        Assert.True(Game.Shown("GameOver"));
        g.Do("call ThreePigsGame ThreePigsGame.PlayAgain");
        g.Do("call g099_PigController g099_PigController.PlayAgain");
        g.Do("call wolf g099_WolfController.PlayAgain");
        g.Wait(0.5f);
        Assert.Equal(0, ThreePigsGame.score);
        Assert.Equal(0, ThreePigsGame.level);
        Assert.Equal(3, Game.Find("ObjectSpawnPos").transform.childCount);
        g.Wait(20);
        Assert.True(g099_PigController.gameOver);
        Assert.True(Game.Shown("GameOver"));
        g.Do("call ThreePigsGame ThreePigsGame.ExitGame");
        g.Wait(1);
        Assert.True(LeftToPark());
    }

    static void Deliver(Game g, ToyDeliveryGame m, bool right)
    {
        var toys = F<int[]>(m, "FrameToyIndex");
        int pos = Array.FindIndex(toys, t => (t == F<int>(m, "AnswerIndex")) == right);
        g.Do("mouse down 0 0");
        g.Do("call ToyDeliveryGame ToyDeliveryGame.ToyTouchDown " + pos);
        g.Do("touch Trashcan MoveToy stay");
        g.Do("mouse up 0 0");
        g.Wait(1.5f);
    }

    [Fact]
    public void Job63_ToyDelivery_RightToyClosesTheBox_WrongReturns_TwelveBoxesEnd_AgainAndExit()
    {
        using var g = new Game();
        g.Open("ToyDeliveryGame");
        var m = g.Get<ToyDeliveryGame>();
        Assert.True(Logged("魔法宅急便"));
        g.Wait(1.5f);
        g.Do("call ToyDeliveryGame ToyDeliveryGame.StartGameBtn");
        g.Do("call ToyDeliveryGame ToyDeliveryGame.ChooseBox 0");
        Assert.Equal(F<int[]>(m, "ToyGroup")[0] + 3, F<int>(m, "AnswerIndex"));
        Deliver(g, m, false);
        Assert.Equal(1, F<int[]>(m, "ErrorCount").Sum());
        Assert.True(m.FrameToy.All(t => t.activeSelf));
        Assert.True(m.BoxObj[0].GetComponent<BoxCollider2D>().enabled);
        Deliver(g, m, true);
        g.Wait(2.5f);
        Assert.False(m.BoxObj[0].GetComponent<BoxCollider2D>().enabled);
        Assert.Equal(1, F<int>(m, "OpenBoxCount"));
        for (int box = 1; box < 12; box++)
        {
            g.Do("call ToyDeliveryGame ToyDeliveryGame.ChooseBox " + box);
            Deliver(g, m, true);
            g.Wait(2.5f);
        }
        Assert.True(m.GoodJobBanner.activeSelf);
        g.Wait(1.5f);
        Assert.True(m.GameOver.activeSelf);
        g.Do("call ToyDeliveryGame ToyDeliveryGame.AgainGame");
        Assert.Equal(0, F<int>(m, "OpenBoxCount"));
        Assert.False(m.GameOver.activeSelf);
        Assert.True(m.BoxObj.All(b => b.GetComponent<BoxCollider2D>().enabled));
        g.Do("call ToyDeliveryGame ToyDeliveryGame.ExitGame");
        g.Wait(1);
        Assert.True(LeftToPark());
    }
}
