// Jobs 53-63: amusement-park games, part 2, each opened by its key in the game list.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test builds its own Game through Park, drives it only through Game commands ("call",
/// "mouse", "touch"), waits in game time with Wait or Until, and reads private state by reflection
/// through F.
/// </summary>
public class Park2Tests
{
    /// <summary>A fresh start with the catalogue as a licence pass sets it, so leaving lands on the park list.</summary>
    static Game Park() { var g = new Game(); HallTests.Catalogue(); return g; }

    /// <summary>
    /// F reads an instance field of any visibility on the object's runtime type. GetField returns
    /// null for a missing name, so a misspelt field throws here. The cast unboxes, so T must match
    /// the field's exact type: an int field is read with F&lt;int&gt;, and time is read with
    /// F&lt;float&gt;.
    /// </summary>
    static T F<T>(object o, string field) { return (T)o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetValue(o); }
    /// <summary>
    /// The object name doubles as the class name, so C(g, "FruitPuzzle", "PlayAgain") sends "call
    /// FruitPuzzle FruitPuzzle.PlayAgain". Arguments ride after a space inside m, as in
    /// "ClickDragObj 0".
    /// </summary>
    static void C(Game g, string o, string m) { g.Do("call " + o + " " + o + "." + m); }
    /// <summary>Opens the game by its key and checks that its start logged the visit.</summary>
    static T Open<T>(Game g, string key, string name) where T : Component
    {
        g.Open(key);
        // Loads the saved UsageHistory, falling back to an empty one, and needs at least one
        // record ending with the park folder and the game's name.
        Assert.Contains(BayatGames.SaveGameFree.SaveGame.Load("UsageHistory", new UpdateUsageHistory.UsageHistory()).records, r => r.EndsWith("遊樂園/" + name));
        return g.Get<T>();
    }
    static void LeavesToPark(Game g, string command)
    {
        g.Do(command);
        g.Wait(2);
        // Either the scene line or the missing-scene line passes, so the test holds whether or not
        // Scenes_A13 is in the build.
        Assert.Contains(Game.Lines, l => l == "scene Scenes_A13" || l.Contains("no scene 'Scenes_A13'"));
    }

    [Fact]
    public void Job53_FruitPuzzle_RightPieceScoresByTime_WrongReturns_ClearAgainLeave()
    {
        using var g = Park();
        void c(string m) => C(g, "FruitPuzzle", m);
        var f = Open<FruitPuzzle>(g, "FruitPuzzle", "水果拼拼樂");
        // The list is fetched once, but Put reads each piece's position at the moment it is used,
        // because pieces move as they are placed.
        var drag = F<List<GameObject>>(f, "DragObj");
        void Put(int piece, int area)   // by mouse: press the piece, drag it onto the area, let go
        {
            Vector2 from = drag[piece].transform.position, to = F<List<GameObject>>(f, "PutArea")[area].transform.position;
            // Invariant formatting keeps the coordinates with a decimal point whatever the
            // machine's culture, so the mouse command parses the same everywhere.
            foreach (var (a, p) in new[] { ("down", from), ("move", to), ("up", to) }) g.Do(FormattableString.Invariant($"mouse {a} {p.x} {p.y}"));
        }
        c("GamePrepared");
        g.Wait(2);
        Assert.Equal(Vector3.zero, f.transform.position);   // the clear video's holder moved off screen, not the game
        var before = drag[1].transform.position;
        Put(1, 2);
        // A piece dropped on the wrong area goes back to the exact spot it started from and scores
        // nothing.
        Assert.Equal(before, drag[1].transform.position);
        Assert.Equal(0, F<int>(f, "score"));
        // The score for a right piece is 50 times the whole seconds left. For example, 57.4
        // seconds left truncates to 57 and gives 2850.
        int left = (int)F<float>(f, "time");
        Put(0, 0);
        Assert.Equal(50 * left, F<int>(f, "score"));
        for (int round = 0; round < 3; round++)
        {
            // Piece 0 was already placed in the first round, so that round starts at 1; later
            // rounds place all nine. The 12-second wait lets the round's end run into the next
            // level.
            for (int i = round == 0 ? 1 : 0; i < 9; i++) Put(i, i);
            g.Wait(12);
        }
        // Stage[2] is the clear screen reached after the third round.
        Assert.True(f.Stage[2].activeSelf);
        c("PlayAgain");
        g.Wait(2);
        Assert.Equal(0, F<int>(f, "score"));
        Assert.Equal(0, F<int>(f, "levelIndex"));
        // Leaving goes through the game's own LeaveGame handler rather than a generic scene call.
        LeavesToPark(g, "call FruitPuzzle FruitPuzzle.LeaveGame");
    }

    [Fact]
    public void Job53_FruitPuzzle_AgainMidRoundOrAtTheRoundsEnd_StartsAfresh()
    {
        using var g = Park();
        void c(string m) => C(g, "FruitPuzzle", m);
        var f = Open<FruitPuzzle>(g, "FruitPuzzle", "水果拼拼樂");
        // Unlike the mouse-driven Put above, this calls the game's handlers directly, placing
        // piece i on area i for every i from from up to to - 1.
        void Put(int from, int to) { for (int i = from; i < to; i++) { c("ClickDragObj " + i); c("GetPutAreaIndex " + i); c("PutDragObj"); } }
        c("GamePrepared");
        g.Wait(2);
        Put(0, 4);
        // Again is pressed with four pieces placed, mid-round, and the round is then prepared
        // anew.
        c("PlayAgain");
        g.Wait(1);
        c("GamePrepared");
        g.Wait(2);
        Put(0, 5);
        // Had the four earlier pieces counted, these five would make nine and end the round.
        Assert.Equal("START", F<object>(f, "status").ToString());   // five of nine placed: the round goes on
        Put(5, 9);
        c("PlayAgain");                                               // while the round's end plays
        // After ten seconds, the end of the finished round has not moved the game on: it is back
        // on the intro at level 0.
        g.Wait(10);
        Assert.Equal("INTRODUCE", F<object>(f, "status").ToString());
        Assert.Equal(0, F<int>(f, "levelIndex"));
        Assert.True(f.Stage[0].activeSelf);
    }

    [Fact]
    public void Job54_G167_RightTapsScoreAndHit_WrongTapHurts_ThreeStagesWin_Replay()
    {
        using var g = Park();
        var m = Open<G167_MainGame>(g, "g167", "魔法奇兵");
        void Tap(bool right)
        {
            // Each tap waits up to 60 seconds for the game to accept input. It then picks the
            // first element whose id matches the current quest (for a right tap) or differs from
            // it (for a wrong one).
            Assert.True(g.Until(() => F<bool>(m, "canActive"), 60));
            int want = m.nowQuest[F<int>(m, "nowCount")];
            C(g, "G167_MainGame", "ButtonAnswer " + Array.FindIndex(m.elementID, e => (e == want) == right));
        }
        C(g, "G167_MainGame", "GameStart");
        Tap(false);
        g.Wait(3);
        // A wrong answer costs the player health, leaving 6.
        Assert.Equal(6, F<int>(m, "playerHP"));
        Tap(true);
        // The first right answer scores 50.
        Assert.Equal(50, F<int>(m, "score"));
        Tap(true);
        g.Wait(6);
        Assert.Equal(6, F<int>(m, "enemyHP"));
        // The second right answer adds 200, bringing the score to 250, and hits the enemy, whose
        // health drops to 6.
        Assert.Equal(250, F<int>(m, "score"));
        while (!g.Until(() => m.gameOver.activeSelf || F<bool>(m, "canActive"), 60) || !m.gameOver.activeSelf) Tap(true);
        Assert.False(m.loseWindow.activeSelf);
        // The stage-by-stage gains sum to 8400: 250 + 250 + 1050 + 700 + 2150 + 800 + 3200.
        Assert.Equal(250 + 250 + 1050 + 2 * 350 + 2150 + 2 * 400 + 3200, F<int>(m, "score"));
        Assert.Equal(new[] { "numbers[0]", "numbers[0]", "numbers[4]", "numbers[8]" }, m.scoreDisplay.display.Select(d => d.sprite?.name));   // 8400, ones first
        C(g, "G167_MainGame", "Replay");
        Assert.Equal(0, F<int>(m, "score"));
        Assert.Equal(0, F<int>(m, "level"));
        // This game leaves through the Leave object's ChangeScenes.GoScene instead of a handler on
        // the game.
        LeavesToPark(g, "call Leave ChangeScenes.GoScene");
    }

    [Fact]
    public void Job55_G160Walker_EachMoveValueMovesItsWay_MinusOneStops()
    {
        using var g = Park();
        g.Open("g160");
        var p = g.Get<G160_G2Player>();
        // Pairs each move value with the direction it should walk: 0 up, 1 down, 2 left, 3 right.
        foreach (var (move, dir) in new[] { (0, Vector3.up), (1, Vector3.down), (2, Vector3.left), (3, Vector3.right) })
        {
            p.move = move;
            var at = p.transform.position;
            g.Wait(1);
            var d = p.transform.position - at;
            // The dot product of the one-second displacement with the expected direction must
            // exceed half the walker's speed, which allows for frame timing.
            Assert.True(d.x * dir.x + d.y * dir.y > p.speed / 2, "move " + move);   // about speed units a second
            Assert.True(p.walkSE.enabled && p.animator.GetBool("move"));
        }
        p.move = -1;
        // The short wait lets the stop take effect before the resting position is recorded.
        g.Wait(0.1f);
        var stop = p.transform.position;
        g.Wait(1);
        Assert.Equal(stop, p.transform.position);
        Assert.False(p.walkSE.enabled || p.animator.GetBool("move"));
    }

    /// <summary>Drops a piece on a free slot with its own picture (or the next one).</summary>
    static void MatchPut(Game g, MatchGameController m, bool right)
    {
        // dragObjSprIndex holds each piece's picture number. Slots are laid out ten to a row over
        // four rows, so a picture's slot in a row is row * 10 + picture.
        var idx = F<List<int>>(m, "dragObjSprIndex");
        for (int i = 0; i < m.DragObj.Length; i++)
            for (int row = 0; row < 4; row++)
            {
                // A wrong drop aims at the next picture's slot, wrapping at ten: picture 9 goes to
                // slot 0.
                int slot = right ? idx[i] : (idx[i] + 1) % 10;
                // A disabled collider marks a slot that is already filled. The search moves on,
                // and if no piece finds a free slot, nothing is dropped.
                if (!m.PutArea[row * 10 + slot].GetComponent<BoxCollider2D>().enabled) continue;
                Vector2 from = m.DragObj[i].transform.position;
                g.Do(FormattableString.Invariant($"mouse down {from.x} {from.y}"));
                Vector2 to = m.PutArea[row * 10 + slot].transform.position;   // the rows roll: where the slot is now
                g.Do(FormattableString.Invariant($"mouse move {to.x} {to.y}"));
                g.Do(FormattableString.Invariant($"mouse up {to.x} {to.y}"));
                // Only one piece is dropped per call.
                return;
            }
    }

    static MatchGameController MatchStart(Game g)
    {
        var m = Open<MatchGameController>(g, "MatchGameController", "對號入座");
        C(g, "MatchGameController", "GamePrepared");
        g.Wait(2);
        return m;
    }

    [Fact]
    public void Job56_Match_SamePictureScores_OtherRefused_FiveLevelsWin_AgainLeave()
    {
        using var g = Park();
        var m = MatchStart(g);
        MatchPut(g, m, false);
        Assert.Equal(0, m.ScoreUI.value);
        Assert.Contains("sound SE[1]: SE_Wrong", Game.Lines);
        // Forty right drops fill all four rows of ten. When putCount falls back to 0 a level has
        // ended, and the 1.5-second wait lets the next one set up; after the last drop there is no
        // wait.
        for (int n = 0; n < 40; n++)
        {
            MatchPut(g, m, true);
            if (n < 39 && F<int>(m, "putCount") == 0) g.Wait(1.5f);
        }
        // The forty drops total 4000, and Stage[2] then shows the clear; six seconds later
        // Stage[4] is up.
        Assert.Equal(4000, m.ScoreUI.value);
        Assert.True(m.Stage[2].activeSelf);
        g.Wait(6);
        Assert.True(m.Stage[4].activeSelf);
        C(g, "MatchGameController", "PlayAgain");
        g.Wait(1);
        Assert.Equal(0, m.ScoreUI.value);
        // Again resets the shown level to 1, not 0.
        Assert.Equal(1, m.LevelUI.value);
        LeavesToPark(g, "call MatchGameController MatchGameController.LeaveGame");
    }

    [Fact]
    public void Job56_Match_TimeRunsOutMidDrag_LosesAndReplayGivesThePieceBack()
    {
        using var g = Park();
        var m = MatchStart(g);
        var at = m.DragObj[0].transform.position;
        // Picks piece 0 up without ever letting go, then lets 61 seconds pass so the timer expires
        // mid-drag and Stage[3], the loss, shows.
        C(g, "MatchGameController", "ClickDragObj 0");
        g.Wait(61);
        Assert.True(m.Stage[3].activeSelf);
        C(g, "MatchGameController", "PlayAgain");
        g.Wait(1);
        C(g, "MatchGameController", "GamePrepared");
        g.Wait(2);
        // After replay the held piece is back at its start, droppable again, and no longer marked
        // as clicked.
        Assert.Equal(at, m.DragObj[0].transform.position);
        Assert.True(m.DragObj[0].GetComponent<BoxCollider2D>().enabled);
        Assert.False(F<bool>(m, "isClick"));
    }

    [Fact]
    public void Job57_Organ_IntroTouchMissesPieces_RightPartFills_WrongReturns_ThreePagesEnd_AgainExit()
    {
        using var g = Park();
        var m = Open<OrganMatchGame>(g, "OrganMatchGame", "小木偶");
        // Drags a piece over the asked slot and lets go: the slot's collider reads the piece's number.
        void Play(bool right)
        {
            // Pages 1 to 3 are face, body and viscera. TopicData at GameIndex gives the asked slot
            // t. A wrong organ is the next one, wrapping at 3 on page 2 and at 5 otherwise: t = 4
            // on page 1 gives organ 0.
            int page = F<int>(m, "PageIndex"), t = F<List<int>>(m, "TopicData")[F<int>(m, "GameIndex")], organ = right ? t : (t + 1) % (page == 2 ? 3 : 5);
            Tap("down", new[] { null, m.FaceQuiz, m.BodyQuiz, m.VisceraQuiz }[page][organ]);
            // Builds the collider contact by name. For example, organ 0 on page 1 asked at slot t
            // gives "touch FaceCollider[t] 01face(Clone) stay".
            g.Do("touch " + new[] { "", "Face", "Body", "Viscera" }[page] + "Collider[" + t + "] 0" + (organ + 1) + new[] { "", "face", "body", "viscera" }[page] + "(Clone) stay");
            Tap("up", new[] { null, m.FaceQuiz, m.BodyQuiz, m.VisceraQuiz }[page][organ]);
        }
        void Tap(string action, GameObject piece) { Vector2 p = piece.transform.position; g.Do(FormattableString.Invariant($"mouse {action} {p.x} {p.y}")); }
        g.Wait(6);
        Tap("down", m.FaceQuiz[0]);   // the intro page: the pieces lie on the game pages, out of reach
        Tap("up", m.FaceQuiz[0]);
        C(g, "OrganMatchGame", "ChangeGamePage");
        g.Wait(7);
        // The touch on the intro page must not play the error sound, since no piece was reachable.
        Assert.DoesNotContain("sound SE_Player: SE_Error", Game.Lines);
        Play(false);
        // A wrong piece leaves the question index at 0 and shows no face answer.
        Assert.Equal(0, F<int>(m, "GameIndex"));
        Assert.DoesNotContain(m.FaceAnswer, a => a.activeSelf);
        for (int k = 0; k < 13; k++)
        {
            Play(true);
            // Between answers, waits until the stage is back in an answer state with no touch
            // pending. The last of the thirteen needs no wait, so k == 12 ends it at once.
            g.Until(() => k == 12 || F<object>(m, "Stage").ToString().EndsWith("ANSWER") && F<int>(m, "Game_Touch") == 0, 10);
        }
        // After the thirteenth answer every viscera answer is shown, and six seconds later the
        // game-over panel is up.
        Assert.All(m.VisceraAnswer, a => Assert.True(a.activeSelf));
        g.Wait(6);
        Assert.True(m.GameOver.activeInHierarchy);
        C(g, "OrganMatchGame", "AgainGame");
        Assert.False(m.GameOver.activeInHierarchy);   // the new game hides it
        C(g, "OrganMatchGame", "ChangeGamePage");
        g.Wait(1);
        Assert.Equal(1, F<int>(m, "PageIndex"));
        Assert.Equal(0, F<int>(m, "GameIndex"));
        Assert.DoesNotContain(m.FaceAnswer, a => a.activeSelf);
        LeavesToPark(g, "call OrganMatchGame OrganMatchGame.ExitGame");
    }

    [Fact]
    public void Job58_Penalty_GoalScoresOne_CaughtDoesNot_TenBallsEnd_ReplayReloads()
    {
        using var g = Park();
        void c(string m) => C(g, "PenaltyShootout", m);
        var m = Open<PenaltyShootout>(g, "g181", "超級足球員");
        void Shot(bool inNet)
        {
            // The touch sets whether the ball is in the net, entering for a goal and exiting for a
            // miss, before the shot is taken and the sensor reports its end.
            g.Do("touch FootBall net01 " + (inNet ? "enter" : "exit"));
            c("Shoot");
            g.Wait(1);
            g.Do("call FootBall g181_Sensor.ShooingFinishi");
            // The 3.5-second wait lets the next ball come up.
            g.Wait(3.5f);
        }
        c("ChangeStage Stage_1");
        c("CheakGameStart");
        float x = m.Player.transform.localPosition.x;
        c("ClickDownDirectionBtn true");
        g.Wait(0.5f);
        // Holding the direction button with true moves the player to the right.
        Assert.True(m.Player.transform.localPosition.x > x);
        Shot(true);
        Assert.Equal(1, F<int>(m, "currentScore"));
        Shot(false);
        Assert.Equal(1, F<int>(m, "currentScore"));
        // Two of the ten balls are used, so eight misses empty the rest.
        Assert.Equal(8, F<int>(m, "currentLifeBall"));
        for (int i = 0; i < 8; i++) Shot(false);
        Assert.True(m.GoodJob.activeSelf);
        // Waiting for the banner's clip to end brings up the end screen.
        g.Wait(1.1f);                                   // the banner's clip ends: the end screen
        Assert.True(m.GameOver.activeSelf && !m.GoodJob.activeSelf);
        c("RePlayGame");
        g.Wait(2);
        // Replay reloads the scene, so g181 has been entered twice, and the controller has to be
        // fetched again from the new scene.
        Assert.Equal(2, Game.Lines.Count(l => l == "scene g181"));
        Assert.Equal(0, F<int>(g.Get<PenaltyShootout>(), "currentScore"));
        LeavesToPark(g, "call PenaltyShootout PenaltyShootout.LeaveGame");
    }

    [Fact]
    public void Job59_Cheese_RightScoresWithCombo_WrongResetsIt_ThreeLevelsClear_AgainFresh()
    {
        using var g = Park();
        var m = Open<PicnicCheeseGame>(g, "PicnicCheeseGame", "森林野餐趣");
        void Click(int frame)
        {
            C(g, "PicnicCheeseGame", "ClickFrame " + frame);
            // Each click waits until play resumes (START) or the clear stage shows.
            g.Until(() => F<object>(m, "status").ToString() == "START" || m.Stage[2].activeSelf, 20);
        }
        C(g, "PicnicCheeseGame", "GamePrepared");
        g.Wait(1.5f);
        Click(0);
        Click(0);
        // The first right click scores 300, as the fresh game shows below, so the second adds 350
        // through the combo.
        Assert.Equal(650, F<int>(m, "score"));
        Click(1);
        Click(0);
        // The wrong click adds nothing and breaks the combo, so the next right one adds a plain
        // 300: 650 + 300 = 950.
        Assert.Equal(950, F<int>(m, "score"));
        // Counts on from the four clicks above, to 45 in all.
        for (int i = 4; i < 45; i++) Click(0);
        Assert.True(g.Until(() => m.Stage[2].activeSelf, 20));
        // The display holds digits ones first, so it is reversed. Character 8 of each sprite's
        // name is compared digit by digit with the score's text.
        Assert.Equal(F<int>(m, "score").ToString(), string.Concat(m.ScoreImageNumber.display.Reverse().Select(d => d.sprite.name[8])));   // all five digits
        C(g, "PicnicCheeseGame", "PlayAgain");
        g.Wait(1);
        Assert.Equal(0, m.ScoreImageNumber.value);
        C(g, "PicnicCheeseGame", "GamePrepared");
        g.Wait(1.5f);
        Click(0);
        // After again, a right click scores the base 300 at level 0, so no combo or level carries
        // over.
        Assert.Equal(300, F<int>(m, "score"));
        Assert.Equal(0, F<int>(m, "level"));
        LeavesToPark(g, "call PicnicCheeseGame PicnicCheeseGame.LeaveGame");
    }

    [Fact]
    public void Job59_Cheese_AgainWhileTheClearPlays_StaysOnTheIntro()
    {
        using var g = Park();
        var m = Open<PicnicCheeseGame>(g, "PicnicCheeseGame", "森林野餐趣");
        C(g, "PicnicCheeseGame", "GamePrepared");
        g.Wait(1.5f);
        for (int i = 0; i < 45; i++)
        {
            C(g, "PicnicCheeseGame", "ClickFrame 0");
            // Stops waiting at CLEAR as well, so the last click leaves the clear still playing
            // when PlayAgain is pressed.
            g.Until(() => F<object>(m, "status").ToString() is "START" or "CLEAR", 20);
        }
        Assert.Equal("CLEAR", F<object>(m, "status").ToString());
        C(g, "PicnicCheeseGame", "PlayAgain");
        // Eight seconds on, the clear's end has not taken the game back to its clear screen.
        g.Wait(8);
        Assert.True(m.Stage[0].activeSelf);
        Assert.False(m.Stage[2].activeSelf);
    }

    [Fact]
    public void Job60_Socks_AllShownScore_WrongEndsTheRound_LevelsEndOnTime_ClearAgainLeave()
    {
        using var g = Park();
        void c(string m) => C(g, "SockFindingGame", m);
        var m = Open<SockFindingGame>(g, "SockFindingGame", "樂趣找襪襪");
        // After the level's time the countdown's clip turns the box (anim ChangeBox), which comes to rest
        // on the answer side; socks are picked through their colliders, and the answer clip ends with NextLevel.
        void Round(params int[] picks)
        {
            // The first wait lets the level's time run out. ChangeBox false then turns the box,
            // and only socks whose colliders are enabled can be picked.
            g.Wait(60);
            c("ChangeBox false");
            g.Wait(1.1f);
            foreach (var p in picks)
                if (m.Socks_Answer[p].GetComponent<BoxCollider2D>().enabled) c("PickSocks " + p);
            g.Wait(1);
            c("NextLevel");
            g.Wait(0.1f);
        }
        c("ChangeIntroducePage 1");
        c("GamePrepared");
        g.Wait(1.5f);
        Assert.Equal(Vector3.zero, m.transform.position);   // the intro video's holder moved off screen, not the game
        Round(4, 0);
        Assert.Equal(0, F<int>(m, "score"));
        // A wrong pick first ends the round with no score, yet the level still moves on.
        Assert.Equal(1, F<int>(m, "level"));
        Round(0, 1);
        // Picking only the shown socks scores 3000 for the round.
        Assert.Equal(3000, F<int>(m, "score"));
        g.Wait(60);
        c("ChangeBox false");
        g.Wait(1.1f);
        c("HelpBtn");                                   // a second look before the last answer: the box turns back
        g.Wait(1.1f);
        // Round waits out the time again and turns the box once more before the three picks, which
        // add another 3000.
        Round(0, 1, 2);
        Assert.Equal(6000, F<int>(m, "score"));
        g.Wait(6);
        Assert.True(m.Stage[2].activeSelf);
        c("PlayAgain");
        g.Wait(1);
        Assert.Equal(0, F<int>(m, "score"));
        Assert.Equal(0, F<int>(m, "level"));
        Assert.Equal(1, m.Socks_Topic.Count(t => t.activeSelf));   // a new game shows one sock again
        LeavesToPark(g, "call SockFindingGame SockFindingGame.LeaveGame");
    }

    [Fact]
    public void Job61_SumPads_SumPadHolds_WrongPadKnocksDown_SixFloorsWin_ReplayLeave()
    {
        using var g = Park();
        var m = Open<SumBulletGame>(g, "SumBulletGame", "數學宇宙船");
        var rig = m.player.GetComponent<Rigidbody2D>();
        C(g, "SumBulletGame", "startButton");
        g.Wait(1.5f);
        var pads = m.bulletDatasTop.Concat(m.bulletDatasUnder);
        var right = pads.First(d => d.myAnser == m.theAnser);
        var wrong = pads.First(d => d.myAnser != m.theAnser);
        // Each jump must reach the falling phase within two seconds before a pad is touched.
        void Jump() { g.Do("call feet SumBulletFeet.movePlayerInputUp moveButton"); Assert.True(g.Until(() => rig.velocity.y < 0, 2)); }   // up, then falling
        Jump();
        g.Do("touch feet " + right.name + " enter");
        Assert.True(right.correctAni.activeSelf);
        g.Wait(1);
        // Landing on the pad with the right sum shows its correct animation and stops vertical
        // motion.
        Assert.Equal(0, rig.velocity.y);                // it holds
        Jump();
        g.Do("touch feet " + wrong.name + " enter");
        Assert.True(wrong.wrongAni.activeSelf);
        // A wrong pad shows its wrong animation and throws the player upward. Touching defloor
        // then lands them within three seconds.
        Assert.True(rig.velocity.y > 0);                // knocked up, then down to the ground
        Assert.True(g.Until(() => rig.velocity.y < 0));
        g.Do("touch feet defloor enter");
        Assert.True(g.Until(() => rig.velocity.y == 0, 3));
        for (int point = 1; point <= 6; point++)
        {
            Jump();
            g.Do("touch feet endFloor enter");
            // Each touch of endFloor adds one point, and the 4.5-second wait lets the next floor
            // come up. The sixth touch ends the game.
            Assert.Equal(point, m.playerPoint);
            g.Wait(4.5f);
        }
        Assert.True(m.gameOver.activeSelf);
        C(g, "SumBulletGame", "rePlayButton");
        Assert.Equal(0, m.playerPoint);
        // Replay clears the points and turns off the second battery animation.
        Assert.False(m.batteryAni[1].activeSelf);
        C(g, "SumBulletGame", "stopAllAudio");
        LeavesToPark(g, "call Leave ChangeScenes.GoScene");
    }

    [Fact]
    public void Job61_SumPads_CarriedPastTheEdge_IsKnockedOffOnce()
    {
        using var g = Park();
        var m = Open<SumBulletGame>(g, "SumBulletGame", "數學宇宙船");
        var rig = m.player.GetComponent<Rigidbody2D>();
        // A slower pad speed keeps the player on the top pad until it carries them past the right
        // edge.
        m.bulletSpeed = 0.195f;                          // the pads glide 0.2 a frame
        C(g, "SumBulletGame", "startButton");
        g.Wait(1.5f);
        g.Do("call feet SumBulletFeet.movePlayerInputUp moveButton");
        Assert.True(g.Until(() => rig.velocity.y < 0, 2));
        g.Do("touch feet " + m.bulletDatasTop.First(d => d.myAnser == m.theAnser).name + " enter");
        Assert.True(g.Until(() => Game.Lines.Contains("sound VOC: noOS"), 10));   // the top pad carries the player past the right edge
        g.Wait(1);
        // Over the next second the fall-off voice plays once, not once per frame.
        Assert.Single(Game.Lines, l => l == "sound VOC: noOS");
    }

    [Fact]
    public void Job62_ThreePigs_PieceNearSlotScores_BombHitsWolf_ThreeHousesWin_WolfLoses()
    {
        using var g = Park();
        Open<ThreePigsGame>(g, "g099", "三隻小豬");
        g.Wait(0.5f);
        void Drag(string piece, Vector2 to)
        {
            var at = Game.Find(piece).transform.position;
            g.Do(FormattableString.Invariant($"mouse down {at.x} {at.y}"));
            g.Do(FormattableString.Invariant($"mouse move {to.x} {to.y}"));
            g.Do(FormattableString.Invariant($"mouse up {to.x} {to.y}"));
        }
        Drag("piece1(Clone)", new Vector2(3, 3));
        // A piece dropped away from every slot scores nothing.
        Assert.Equal(0, ThreePigsGame.score);
        Drag("Bomb", new Vector2(5, -2));
        for (int i = 0; i < 3; i++) g.Do("touch wolf Bomb stay");   // reported while the wolf's cry plays: the bomb scores once
        // Three stay reports of the bomb on the wolf score 200 only once.
        Assert.Equal(200, ThreePigsGame.score);
        for (int level = 0; level < 3; level++)
        {
            // The slot positions for each level are read from piece 0's drag script. Each piece is
            // dropped half a unit off its slot and still counts as placed.
            var slots = F<List<Vector2[]>>(Game.Find("piece0(Clone)").GetComponent<g099_Drag>(), "stageTargetPoss")[level];
            for (int i = 0; i < slots.Length; i++) Drag("piece" + i + "(Clone)", slots[i] + new Vector2(0.5f, 0.5f));
            g.Wait(1.5f);   // the stage voice ends first
        }
        // Twelve pieces over the three houses, at 300 each, plus the bomb's 200 make 3800.
        Assert.Equal(200 + 12 * 300, ThreePigsGame.score);
        g.Wait(2);
        Assert.True(Game.Shown("GameOver"));
        C(g, "ThreePigsGame", "PlayAgain");
        // Score and level are static, and the pig and wolf controllers each hold their own state,
        // so all three are replayed.
        C(g, "g099_PigController", "PlayAgain");
        g.Do("call wolf g099_WolfController.PlayAgain");
        g.Wait(0.5f);
        Assert.Equal(0, ThreePigsGame.score);
        Assert.Equal(0, ThreePigsGame.level);
        g.Wait(20);
        // With no moves for twenty seconds, the wolf wins and the pig controller's static gameOver
        // is set.
        Assert.True(g099_PigController.gameOver);
        LeavesToPark(g, "call ThreePigsGame ThreePigsGame.ExitGame");
    }

    [Fact]
    public void Job63_ToyDelivery_RightToyClosesBox_WrongReturns_TwelveBoxesEnd_AgainExit()
    {
        using var g = Park();
        void c(string m) => C(g, "ToyDeliveryGame", m);
        var m = Open<ToyDeliveryGame>(g, "ToyDeliveryGame", "魔法宅急便");
        void Deliver(bool right)
        {
            // Picks the first frame whose toy matches the answer (for a right delivery) or differs
            // from it (for a wrong one).
            int pos = Array.FindIndex(F<int[]>(m, "FrameToyIndex"), t => (t == F<int>(m, "AnswerIndex")) == right);
            g.Do("mouse down 0 0");
            c("ToyTouchDown " + pos);
            // The toy's contact with the Trashcan object while the mouse is held is what delivers
            // it on release.
            g.Do("touch Trashcan MoveToy stay");
            g.Do("mouse up 0 0");
            g.Wait(4);
        }
        g.Wait(1.5f);
        c("StartGameBtn");
        c("ChooseBox 0");
        Deliver(false);
        // A wrong toy comes back to its frame and opens no box.
        Assert.True(m.FrameToy.All(t => t.activeSelf));
        Assert.Equal(0, F<int>(m, "OpenBoxCount"));
        Deliver(true);
        // A right toy closes box 0, whose collider is disabled so it cannot be chosen again.
        Assert.False(m.BoxObj[0].GetComponent<BoxCollider2D>().enabled);
        Assert.Equal(1, F<int>(m, "OpenBoxCount"));
        // Boxes 1 to 11 complete the twelve, which brings up the banner and, 1.5 seconds later,
        // the game-over panel.
        for (int box = 1; box < 12; box++)
        {
            c("ChooseBox " + box);
            Deliver(true);
        }
        Assert.True(m.GoodJobBanner.activeSelf);
        g.Wait(1.5f);
        Assert.True(m.GameOver.activeSelf);
        c("AgainGame");
        Assert.Equal(0, F<int>(m, "OpenBoxCount"));
        // Again reopens every box and clears the count.
        Assert.True(m.BoxObj.All(b => b.GetComponent<BoxCollider2D>().enabled));
        LeavesToPark(g, "call ToyDeliveryGame ToyDeliveryGame.ExitGame");
    }
}
