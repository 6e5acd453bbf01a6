// Jobs 45-52: the amusement-park games, part 1, each opened from its game-list key.
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// Each test opens one park game by its list key and drives it with method calls, trigger touches
/// between named objects and mouse commands. It then checks score, pages and where the exit button
/// leads.
/// </summary>
public class Park1Tests
{
    /// <summary>
    /// The caller owns the Game it gets back and disposes it with using.
    /// </summary>
    static Game Open(string key) { var g = new Game(); HallTests.Catalogue(); g.Open(key); return g; }   // the catalogue as a licence pass sets it: leaving lands on the park list

    // The exit goes to the park (to the lobby while the park's scene is not in the table).
    static void Left(Game g)
    {
        // Two seconds cover the scene change started by the exit call before the active scene is
        // read.
        g.Wait(2);
        Assert.Equal(SceneTable.Has("Scenes_A13") ? "Scenes_A13" : "MainLobby", Runtime.ActiveScene);
    }

    // A placeholder's index, "NumSpr[7]" → 7; a number shown as digit pictures, highest first.
    static int Index(Object o) { return int.Parse(o.name.Split('[')[1].TrimEnd(']')); }

    /// <summary>
    /// The group's children are read in order, each giving its sprite's index as one digit, and the
    /// digits are joined and parsed. Sprites 2, 0 and 0 give "200", which is 200. A group with no
    /// children makes int.Parse throw.
    /// </summary>
    static int Digits(GameObject group)
    {
        return int.Parse(string.Concat(Enumerable.Range(0, group.transform.childCount).Select(i => Index(group.transform.GetChild(i).GetComponent<SpriteRenderer>().sprite))));
    }

    /// <summary>
    /// A plain monster (not an item, not the boss) hit by the fireball scores 100. With no more
    /// hits, game over comes within 40 s. Replay resets the score and returns to page 0.
    /// </summary>
    [Fact]
    public void Job45_ArrowDefence_KillScores_AMonsterAtTheTopEnds_ReplayResets()
    {
        using var g = Open("g239");
        var a = g.Get<ArrowGame>();
        Assert.Contains("sound VOC: gameOS[0]", Game.Lines);
        g.Do("call ArrowGame ArrowGame.page0GoBtn");
        // Items and the boss are left out because only a plain monster's kill is checked against
        // 100.
        Assert.True(g.Until(() => Object.FindObjectsOfType<g239_monster>().Any(m => !m.isItem && !m.isboss) && Game.Shown("fireball"), 10));
        var monster = Object.FindObjectsOfType<g239_monster>().First(m => !m.isItem && !m.isboss);
        g.Do("touch fireball " + monster.name + " enter");
        Assert.Equal(100, a.scoreNumber.value);
        Assert.True(g.Until(() => a.gameOver.activeSelf, 40));
        g.Do("call ArrowGame ArrowGame.replayBtn");
        Assert.Equal(0, a.scoreNumber.value);
        Assert.True(a.gamePgae[0].activeSelf);
        g.Do("call btn_exit ChangeScenes.GoScene");
        Left(g);
    }

    /// <summary>
    /// While isTimeStop is set, the monster count stays the same for 5 s, so no new ones spawn.
    /// </summary>
    [Fact]
    public void Job45_ArrowDefence_NoMonsterSpawnsWhileTheClockIsStopped()
    {
        using var g = Open("g239");
        var a = g.Get<ArrowGame>();
        g.Do("call ArrowGame ArrowGame.page0GoBtn");
        Assert.True(g.Until(() => a.isPlaying, 10));
        a.isTimeStop = true;    // what the time-stop item does when hit
        int before = Object.FindObjectsOfType<g239_monster>().Length;
        g.Wait(5);
        Assert.Equal(before, Object.FindObjectsOfType<g239_monster>().Length);
    }

    /// <summary>
    /// This returns the index of the picture on the i-th candy's first child. The test uses that
    /// index as the direction to press.
    /// </summary>
    static int Candy(CandyTowerGame c, int i) { return Index(c.CandyGroup.transform.GetChild(i).GetChild(0).GetComponent<SpriteRenderer>().sprite); }
    static void Press(Game g, int index)
    {
        g.Do("call CandyTowerGame CandyTowerGame.DirectionBtn " + index);
        // After each press, HitCandy, FallCandyTower and CanHit are called in that order, then a
        // 0.2 s wait, before the next press is made.
        foreach (var anim in new[] { "HitCandy", "FallCandyTower", "CanHit" }) g.Do("call CandyTowerGame CandyTowerGame." + anim);
        g.Wait(0.2f);
    }

    /// <summary>
    /// Right presses score and a wrong one breaks the combo. The round ends by time, and PlayAgain
    /// zeroes the score and goes back to stage 0.
    /// </summary>
    [Fact]
    public void Job46_CandyTower_RightPressScores_WrongResetsCombo_TimeUpClears_ReplayResets()
    {
        using var g = Open("CandyTowerGame");
        var c = g.Get<CandyTowerGame>();
        Assert.Contains("sound OS: OS_Introduce[0]", Game.Lines);
        g.Do("call CandyTowerGame CandyTowerGame.GamePrepared");
        g.Wait(1.5f);
        for (int i = 0; i < 3; i++)
        {
            int k = Candy(c, i);
            // Picture index k gives press Min(k, 4) when right. For the wrong press, k = 2 gives
            // (2 + 1) % 4 = 3.
            Press(g, i == 1 ? (k + 1) % 4 : System.Math.Min(k, 4));   // the second press is wrong
        }
        Assert.Equal(200, Digits(c.ScoreUI));   // 100 + 100: the wrong press broke the combo
        // No more presses are made, so Stage[2] comes up only when time runs out, which is allowed
        // up to 70 s.
        Assert.True(g.Until(() => c.Stage[2].activeSelf, 70));
        g.Do("call CandyTowerGame CandyTowerGame.PlayAgain");
        g.Wait(1.5f);
        Assert.Equal(0, Digits(c.ScoreUI));
        Assert.True(c.Stage[0].activeSelf);
        g.Do("call CandyTowerGame CandyTowerGame.LeaveGame");
        Left(g);
    }

    /// <summary>
    /// Every drag starts from the point (-5, -2). Invariant formatting keeps a dot as the decimal
    /// sign whatever the culture.
    /// </summary>
    static void Drag(Game g, Vector3 to)
    {
        g.Do("mouse down -5 -2");
        g.Do(System.FormattableString.Invariant($"mouse move {to.x} {to.y}"));
        g.Do(System.FormattableString.Invariant($"mouse up {to.x} {to.y}"));
    }

    /// <summary>
    /// On level 0, each of six parts is asked for by picture. The first part gets a wrong answer
    /// first, which costs the last heart, and a drop away from the slot before the right one.
    /// Replay refills the hearts and clears the placed parts.
    /// </summary>
    [Fact]
    public void Job47_CarAssembly_WrongCostsAHeart_SixPartsFinish_ReplayResets()
    {
        using var g = Open("CarPartGame");
        var c = g.Get<CarPartGame>();
        Assert.Contains("sound VOC: gameStartVOC", Game.Lines);
        g.Do("call CarPartGame CarPartGame.gameStartButton");
        g.Do("call CarPartGame CarPartGame.chooseGameLevel 0");
        for (int part = 0; part < 6; part++)
        {
            g.Wait(part == 0 ? 1.2f : 2.8f);
            // textSR's sprite index picks the wanted picture from topicSprite, and r is where that
            // picture sits among the three topicSR buttons. If r is 2, the wrong pick is (2 + 1) %
            // 3 = 0.
            var right = c.topicSprite[Index(c.textSR.sprite)];
            int r = System.Array.FindIndex(c.topicSR, t => t.sprite == right);
            if (part == 0)
            {
                g.Do("call CarPartGame CarPartGame.chooseAnser topicSR[" + (r + 1) % 3 + "]");
                // The first mistake turns heart 4, the last one, to HPsprite[1].
                Assert.Equal(c.HPsprite[1], c.playerHP[4].sprite);
                g.Wait(2.4f);
            }
            g.Do("call CarPartGame CarPartGame.chooseAnser topicSR[" + r + "]");
            g.Wait(2.5f);
            Assert.True(c.gamePage[3].activeSelf);
            if (part == 0)
            {
                Drag(g, new Vector3(0, -3, 0));     // dropped away from the slot: back to the start
                Assert.True(c.gamePage[3].activeSelf);
            }
            Drag(g, c.cars[0].littlePosition[part].position);
        }
        Assert.True(g.Until(() => c.gameOver.activeSelf, 5));
        g.Do("call CarPartGame CarPartGame.gameReplayButton");
        Assert.All(c.playerHP, h => Assert.Equal(c.HPsprite[0], h.sprite));
        Assert.All(c.littlePartSR, l => Assert.Null(l.sprite));
        g.Do("call btn_exit ChangeScenes.GoScene");
        Left(g);
    }

    /// <summary>
    /// A second drag during the pause after a placement places nothing: putClip sounds once, and
    /// righeSR shows rightCar[1]. A replay before the next placement page appears keeps that page
    /// from showing.
    /// </summary>
    [Fact]
    public void Job47_CarAssembly_APlacedPartIsNotPlacedTwice_ReplayDropsTheRoundsStillScheduled()
    {
        using var g = Open("CarPartGame");
        var c = g.Get<CarPartGame>();
        // Right answers the current question with the button showing the picture that textSR asks
        // for.
        void Right() { var right = c.topicSprite[Index(c.textSR.sprite)]; g.Do("call CarPartGame CarPartGame.chooseAnser topicSR[" + System.Array.FindIndex(c.topicSR, t => t.sprite == right) + "]"); }
        g.Do("call CarPartGame CarPartGame.gameStartButton");
        g.Do("call CarPartGame CarPartGame.chooseGameLevel 0");
        g.Wait(1.2f);
        Right();
        g.Wait(2.5f);
        Drag(g, c.cars[0].littlePosition[0].position);
        g.Wait(0.3f);
        Drag(g, c.cars[0].littlePosition[1].position);   // again during the pause: no part to place
        Assert.Equal(c.cars[0].rightCar[1], c.righeSR.sprite);
        g.Wait(2.8f);
        Assert.Equal(1, Game.Lines.Count(l => l == "sound SE: putClip"));
        Right();
        g.Wait(0.1f);
        g.Do("call CarPartGame CarPartGame.gameReplayButton");   // the placement page was still to come
        g.Wait(2);
        Assert.False(c.gamePage[3].activeSelf);
    }

    static void Jump(Game g, int stone)
    {
        // A jump is the cat's trigger on the stone, then ClickStone, then JumpFinishi, all in that
        // order.
        g.Do("touch cat Stone[" + stone + "] enter");
        g.Do("call CatCrossingGame CatCrossingGame.ClickStone " + stone);
        g.Do("call CatCrossingGame CatCrossingGame.JumpFinishi");
    }

    /// <summary>
    /// A wrong colour sends the cat back to index -1. A full blue, red, yellow run with GetFish
    /// scores between 2000 and 3000. The bear comes back, and three seconds in its reach adds one
    /// Wrong animation. Time up shows Stage[3], and PlayAgain resets.
    /// </summary>
    [Fact]
    public void Job48_CatCrossing_WrongColourResets_FishScores_BearReturns_TimeUpLoses_ReplayResets()
    {
        using var g = Open("g115");
        var c = g.Get<CatCrossingGame>();
        g.Do("call CatCrossingGame CatCrossingGame.GamePrepared");
        g.Wait(1.5f);
        Jump(g, 0);
        Assert.Equal(0, c.currentStoneIndex);
        Jump(g, 3);                             // yellow after blue: wrong, the cat goes back
        g.Wait(1.5f);
        Assert.Equal(-1, c.currentStoneIndex);
        foreach (var stone in new[] { 0, 1, 2, 5, 8, 11, 12, 13, 16, 19, 20 }) Jump(g, stone);   // B R Y B R Y …
        g.Do("call CatCrossingGame CatCrossingGame.GetFish");
        g.Do("call CatCrossingGame CatCrossingGame.JumpFinishi");
        g.Do("call CatCrossingGame CatCrossingGame.ClculateScore");
        g.Wait(4);
        Assert.InRange(Digits(c.ScoreUI), 2000, 3000);
        // The bear comes back after it hides, and a cat in its reach for 3 s on a later visit is sent back.
        Assert.True(g.Until(() => Game.Lines.Count(l => l == "animation Bear: Appear") >= 2, 20));
        int wrongs = Game.Lines.Count(l => l == "animation Wrong: Act");
        g.Do("touch Cat bear enter");
        // 3.2 s is just past the 3 s reach time.
        g.Wait(3.2f);
        g.Do("touch Cat bear exit");
        Assert.Equal(wrongs + 1, Game.Lines.Count(l => l == "animation Wrong: Act"));
        Assert.True(g.Until(() => c.Stage[3].activeSelf, 62));
        g.Do("call CatCrossingGame CatCrossingGame.PlayAgain");
        g.Wait(1.5f);
        Assert.Equal(0, Digits(c.ScoreUI));
        Assert.True(c.Stage[0].activeSelf);
        g.Do("call CatCrossingGame CatCrossingGame.LeaveGame");
        Left(g);
    }

    /// <summary>
    /// PlayAgain-style checks run over twelve cars. A wrong empty bay sends the car back to the
    /// lane without scoring, and a full bay leaves the car where it is. After the last car, replay
    /// goes back to page 0 with score 0 and level 1.
    /// </summary>
    [Fact]
    public void Job49_ColourParking_WrongBayReturns_RightScores_FullBayRefuses_ThreeRoundsEnd_ReplayResets()
    {
        using var g = Open("ColorCarGame");
        var c = g.Get<ColorCarGame>();
        Assert.Contains("sound VOC: startVoice", Game.Lines);
        g.Do("call ColorCarGame ColorCarGame.page01NextBtn game01BtnSR");
        g.Do("call ColorCarGame ColorCarGame.page01NextBtn game01BtnSR");
        int firstBay = -1;
        for (int car = 0; car < 12; car++)
        {
            // Before each click, the test waits until the current car stands at x 0 with its third
            // child hidden.
            Assert.True(g.Until(() => c.playerCar != null && c.playerCar.transform.position.x == 0 && !c.playerCar.transform.GetChild(2).gameObject.activeSelf, 10));
            // The car's key is the picture index on its first child, and it names the bay where
            // the car belongs.
            int key = Index(c.playerCar.transform.GetChild(0).GetComponent<SpriteRenderer>().sprite);
            if (car == 1)
            {
                g.Do("call ColorCarGame ColorCarGame.playerClick " + firstBay);   // the first car's bay is full: the car stays put
                Assert.False(c.playerCar.transform.GetChild(2).gameObject.activeSelf);
            }
            if (car == 0)
            {
                // An empty bay has no sprite. Index(b) reads the bay's own name, so this finds an
                // empty bay whose number is not the car's key.
                int other = System.Array.FindIndex(c.carKeyPosSR, b => b.sprite == null && Index(b) != key);
                g.Do("call ColorCarGame ColorCarGame.playerClick " + other);
                Assert.True(g.Until(() => !c.playerCar.transform.GetChild(2).gameObject.activeSelf, 10));
                // The car ends at y -2.3, checked to 3 decimal places.
                Assert.Equal(-2.3f, c.playerCar.transform.position.y, 3);   // backed out to the lane
                Assert.Equal(0, c.scoreDisplay.value);
                Assert.Null(c.carKeyPosSR[other].sprite);
            }
            g.Do("call ColorCarGame ColorCarGame.playerClick " + key);
            // The score goes up by one for each car parked right.
            Assert.True(g.Until(() => c.scoreDisplay.value == car + 1, 10));
            if (car == 0) firstBay = key;
        }
        Assert.True(g.Until(() => c.gamePages[3].activeSelf, 10));
        g.Do("call ColorCarGame ColorCarGame.replayGame");
        Assert.True(c.gamePages[0].activeSelf);
        g.Do("call ColorCarGame ColorCarGame.page01NextBtn game01BtnSR");
        g.Do("call ColorCarGame ColorCarGame.page01NextBtn game01BtnSR");
        Assert.Equal(0, c.scoreDisplay.value);
        Assert.Equal(1, c.levelNumberDisplay.value);
        g.Do("call btn_exit ChangeScenes.GoScene");
        Left(g);
    }

    // The voice quiz's right picture, [question, type], counting from 1 (CookieGame.quizAnswer).
    static readonly int[,] CookieAnswer = { { 1, 3 }, { 5, 3 } };

    /// <summary>
    /// This presses a type button and finds t, the cookie group that is shown. It drops both of
    /// that group's shapes into their slots, with an optional wrong drop first. It then answers the
    /// voice quiz, with an optional wrong answer first.
    /// </summary>
    static void Cookies(Game g, CookieGame c, int button, bool mistakes)
    {
        g.Do("call CookieGame CookieGame.ClickTypeBtn " + button);
        int t = Enumerable.Range(0, 2).First(i => c.CookiesGroup.transform.GetChild(i).gameObject.activeSelf);
        for (int k = 0; k < 2; k++)
        {
            // Group t holds shapes 2t and 2t + 1, and each shape has a slot with the same number.
            int shape = t * 2 + k;
            if (mistakes && k == 0) Drop(g, shape, shape + 1);
            Drop(g, shape, shape);
        }
        g.Wait(2.1f);
        // q is the voice clip's index less 2t. With t = 1 and clip 3, q is 1.
        int q = Index(c.VoiceSource.clip) - t * 2;
        // CookieAnswer counts from 1 and sprite indexes from 0. With q = 1 and t = 1 the answer is
        // 3, so the right button shows picture 2.
        int right = System.Array.FindIndex(c.AnswerBtn, b => Index(b.GetComponent<SpriteRenderer>().sprite) == CookieAnswer[q, t] - 1);
        g.Wait(1.1f);
        if (mistakes)
        {
            // A wrong button leaves QuizGroup open.
            g.Do("call CookieGame CookieGame.ClickAnswerBtn " + (right + 1) % 3);
            g.Wait(1.1f);
            Assert.True(c.QuizGroup.activeSelf);
        }
        g.Do("call CookieGame CookieGame.ClickAnswerBtn " + right);
        g.Wait(3.5f);
    }
    static void Drop(Game g, int cookie, int slot)
    {
        // Cookie{n} and PutArea{slot} are looked up by name, and their world positions are used as
        // the mouse points.
        Vector2 from = Game.Find("Cookie" + cookie).transform.position, to = Game.Find("PutArea" + slot).transform.position;
        foreach (var (a, p) in new[] { ("down", from), ("move", to), ("up", to) }) g.Do(System.FormattableString.Invariant($"mouse {a} {p.x} {p.y}"));
    }

    /// <summary>
    /// The first type is played with a wrong drop and a wrong answer and does not end the game.
    /// Finishing both types shows GameOver and marks both buttons done. RePlayGame reloads g261.
    /// </summary>
    [Fact]
    public void Job50_ShapeCookies_ShapesFitTheirSlots_QuizMarksTypesDone_AllDoneIsWellDone()
    {
        using var g = Open("g261");
        var c = g.Get<CookieGame>();
        g.Wait(1);
        g.Do("call CookieGame CookieGame.ChangePage 1");
        Cookies(g, c, 0, true);
        Assert.True(c.Page[1].activeSelf);
        Assert.False(c.WellDone.activeSelf);
        Cookies(g, c, 1, false);
        Assert.True(g.Until(() => c.GameOver.activeSelf, 5));
        Assert.All(c.TypeBtn, b => Assert.Contains("TypeBtnSpr_Done", b.GetComponent<SpriteRenderer>().sprite.name));
        g.Do("call CookieGame CookieGame.RePlayGame");
        g.Wait(1.5f);
        Assert.Equal("g261", Runtime.ActiveScene);
        // The reload brings a new CookieGame, so it is fetched again.
        Assert.False(g.Get<CookieGame>().GameOver.activeSelf);
        g.Do("call CookieGame CookieGame.LeaveGame");
        Left(g);
    }

    /// <summary>
    /// This walks the dinosaur game from start to end. A block scores 100, and a lost ball takes a
    /// life and goes back to READY. The egg clears the level and leads to the quiz, where only
    /// answer 0 moves on to the cards. Level 1 has a gold brick, and three lost balls there end at
    /// MENU with the score zeroed.
    /// </summary>
    [Fact]
    public void Job51_Dinosaur_EggClears_ReadyBeforeEachServe_QuizThenCards_GoldBrickDropsItem0_ThreeLostBallsEnd_ReplayResets()
    {
        using var g = Open("g240");
        var d = g.Get<DinosaurGame>();
        var gl = g.Get<g240_GameLevel>();
        g.Wait(1);
        g.Do("call DinosaurGame DinosaurGame.GamePrepared");
        Assert.True(g.Until(() => gl.status == g240_GameLevel.GameStatus.START, 3));
        Assert.Equal(1, gl.EggUI.value);
        g.Do("touch Ball Block(Clone) enter");
        Assert.Equal(100, gl.ScoreUI.value);
        g.Do("touch Ball Buttom enter");
        // After one lost ball, the token shows LifeTokenSpr[2].
        Assert.Equal(gl.LifeTokenSpr[2], gl.LifeToken.sprite);
        Assert.Equal(g240_GameLevel.GameStatus.READY, gl.status);   // the ready banner plays again before the next serve
        Assert.True(g.Until(() => gl.status == g240_GameLevel.GameStatus.START, 3));
        g.Do("touch Ball DinosaurEgg(Clone) enter");
        Assert.Equal(200, gl.ScoreUI.value);
        Assert.True(g.Until(() => d.status == DinosaurGame.GameStatus.INTRIDUCE_LEVEL, 6));
        g.Do("call DinosaurGame g240_IntroduceLevel.ClickQuizSceneBtn");
        g.Do("call DinosaurGame g240_IntroduceLevel.ClickAnswerBtn 1");
        g.Wait(3.5f);
        Assert.Equal(DinosaurGame.GameStatus.INTRIDUCE_LEVEL, d.status);
        g.Do("call DinosaurGame g240_IntroduceLevel.ClickAnswerBtn 0");
        Assert.True(g.Until(() => d.status == DinosaurGame.GameStatus.CARD_LEVEL, 4));
        g.Do("call DinosaurGame g240_CardLevel.ContinueBtn");
        Assert.Equal(1, d.level);
        // The gold brick drops item 0 (points); other bricks drop only items 1 and 2.
        Assert.True(g.Until(() => gl.status == g240_GameLevel.GameStatus.START, 3));
        // The ball hits blocks up to 60 times while a gold sprite remains in BlockGroup.
        for (int i = 0; i < 60 && gl.BlockGroup.GetComponentsInChildren<SpriteRenderer>().Any(b => b.sprite.name == "Block_Gold"); i++) g.Do("touch Ball Block(Clone) enter");
        Assert.Contains(Object.FindObjectsOfType<g240_SpecialItem>(), item => item.effect == g240_SpecialItem.Effect.GetPoint);
        for (int life = 3; life > 0; life--)
        {
            Assert.True(g.Until(() => gl.status == g240_GameLevel.GameStatus.START, 3));
            g.Do("touch Ball Buttom enter");
        }
        Assert.True(g.Until(() => d.status == DinosaurGame.GameStatus.MENU, 6));
        Assert.Equal(0, gl.ScoreUI.value);
        g.Do("call DinosaurGame DinosaurGame.PlayAgain");
        g.Wait(1);
        Assert.Equal(0, d.level);
        g.Do("call DinosaurGame DinosaurGame.LeaveGame");
        Left(g);
    }

    /// <summary>
    /// At level 2 there are two eggs, so touching the same egg twice lowers the count only to 1.
    /// The score reads 200, and play stays in START a second later.
    /// </summary>
    [Fact]
    public void Job51_Dinosaur_AnEggCountsOnceTowardTheLevel()
    {
        using var g = Open("g240");
        var d = g.Get<DinosaurGame>();
        var gl = g.Get<g240_GameLevel>();
        g.Wait(1);
        // The level is set before GamePrepared so the level that gets built is the two-egg one.
        d.level = 2;                                  // the third level holds two eggs
        g.Do("call DinosaurGame DinosaurGame.GamePrepared");
        Assert.True(g.Until(() => gl.status == g240_GameLevel.GameStatus.START, 3));
        Assert.Equal(2, gl.EggUI.value);
        g.Do("touch Ball DinosaurEgg(Clone) enter");
        g.Do("touch Ball DinosaurEgg(Clone) enter");
        Assert.Equal(1, gl.EggUI.value);
        Assert.Equal(200, gl.ScoreUI.value);
        g.Wait(1);
        Assert.Equal(g240_GameLevel.GameStatus.START, gl.status);
    }

    /// <summary>
    /// Catching the fox in the cage scores 100 and counts one win. Four escapes through the door
    /// fill FoxLive and end the game. AgainGame resets the score and the sprite and shows the help
    /// page.
    /// </summary>
    [Fact]
    public void Job52_FoxPrison_CageCatchScores_FourEscapesEnd_AgainResets()
    {
        using var g = Open("g215");
        var f = g.Get<FoxPrisonGame>();
        g.Wait(1.2f);
        Assert.Contains("sound VOC_Player: VOC_Help", Game.Lines);
        g.Do("call FoxPrisonGame FoxPrisonGame.GoBtn");
        g.Wait(3.5f);
        g.Do("call FoxPrisonGame FoxPrisonGame.GraspFox");
        g.Do("touch Fox g215_02_bg_cage stay");
        g.Wait(1.5f);
        Assert.Equal(100, f.Score.value);
        Assert.Equal(1, f.WinCount.value);
        g.Do("call Cage g215Cage.CageAniEnd");
        for (int escape = 1; escape <= 4; escape++)
        {
            // Door openings are counted over the whole log, so the n-th escape waits for the n-th
            // "Open" line.
            Assert.True(g.Until(() => Game.Lines.Count(l => l == "animation Door: trigger Open") == escape, 40));
            g.Wait(0.5f);
            g.Do("call Door g215Cage.CheckDoorOpen");
            // After escape n, FoxLive shows FoxLiveSr[n].
            Assert.Equal(f.FoxLiveSr[escape], f.FoxLive.GetComponent<SpriteRenderer>().sprite);
        }
        Assert.True(g.Until(() => f.GameOver.activeSelf, 5));
        g.Do("call FoxPrisonGame FoxPrisonGame.AgainGame");
        Assert.Equal(0, f.Score.value);
        Assert.Equal(f.FoxLiveSr[0], f.FoxLive.GetComponent<SpriteRenderer>().sprite);
        Assert.True(f.HelpPage.activeSelf);
        // The new game's first escape still waits at the gate for the door.
        g.Do("call FoxPrisonGame FoxPrisonGame.GoBtn");
        // The fifth opening in the log is the new game's first.
        Assert.True(g.Until(() => Game.Lines.Count(l => l == "animation Door: trigger Open") == 5, 40));
        g.Wait(2);
        // Two seconds after the door opens, the fox is still at x 8 or beyond, by the gate.
        // CheckDoorOpen then counts it as the first escape of the new game.
        Assert.True(f.Fox.transform.localPosition.x >= 8);
        g.Do("call Door g215Cage.CheckDoorOpen");
        Assert.Equal(f.FoxLiveSr[1], f.FoxLive.GetComponent<SpriteRenderer>().sprite);
        g.Do("call FoxPrisonGame FoxPrisonGame.ExitGame");
        Left(g);
    }
}
