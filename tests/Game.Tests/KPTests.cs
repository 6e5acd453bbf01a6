// Job 64: the KP quiz against monsters with the online ranking (scene "KP").
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// Each test builds its own Game and drives the KP scene with text commands: mouse presses at world
/// points, or direct OnMouseDown calls on named objects. It then checks the controller's public
/// fields and the logged Game.Lines. The helpers below share no state beyond the Game passed in.
/// </summary>
public class KPTests
{
    /// <summary>
    /// Opens KP, taps start and picks a character only when it is not 0, leaving the default pick
    /// for 0. It then presses start game and returns the controller once answering has opened, so
    /// callers can answer at once.
    /// </summary>
    static KP_GamePlayController Start(Game g, int character = 0)
    {
        g.Open("KP");
        g.Wait(0.5f);
        g.Do("mouse down -3 -3");                                       // start (KP_StartSelect)
        if (character != 0) g.Do("call Character" + character + " KP_SelectCharactor.OnMouseDown");
        g.Do("call StartGame KP_StartGameButton.OnMouseDown");
        var c = g.Get<KP_GamePlayController>();
        Ready(g, c);
        return c;
    }
    /// <summary>Skips the voices until answering opens.</summary>
    static void Ready(Game g, KP_GamePlayController c)
    {
        // Each poll presses skip while answering is still closed; the test fails if Until gives up
        // before CanAnswer turns true.
        Assert.True(g.Until(() => { if (!c.CanAnswer) g.Do("call skipWindow KP_Skip.OnMouseDown"); return c.CanAnswer; }));
    }
    static void Answer(Game g, KP_GamePlayController c, bool right)
    {
        // Buttons are named Answer1 to Answer3 for answers 0 to 2, and a wrong press takes the
        // next index. For example, answer 2 right presses Answer3, and wrong gives (2 + 1) % 3 =
        // 0, which is button Answer1.
        g.Do("call Answer" + ((right ? c.answer : (c.answer + 1) % 3) + 1) + " KP_AnswerButton.OnMouseDown");
    }
    /// <summary>Answers right and waits until the next question opens.</summary>
    static void Win(Game g, KP_GamePlayController c)
    {
        // The topic is read before answering so the wait below can tell when the controller has
        // moved on by exactly one question.
        int topic = c.topic;
        Answer(g, c, true);
        Assert.True(g.Until(() => c.topic == topic + 1));
        Ready(g, c);
    }
    /// <summary>
    /// Reads row i of the list held by the KP_Rank component on the RankPage object.
    /// </summary>
    static KP_RankList Row(int i) { return Game.Find("RankPage").GetComponent<KP_Rank>().list[i]; }
    /// <summary>
    /// Looks up the current monster's HP in monsterList by matching MonsterBase; First throws if
    /// nowMonster has no entry.
    /// </summary>
    static int Hp(KP_Monster m) { return m.monsterList.monsters.First(x => x.MonsterBase == m.nowMonster).HP; }

    [Fact]
    public void Job64_StartMenu_HelpAndExitConfirm()
    {
        using var g = new Game();
        g.Open("KP");
        g.Wait(0.5f);
        g.Do("mouse down 7 -4");                                        // help card
        Assert.True(Game.Shown("HelpWindow"));
        Assert.Contains("sound MainMenu: HelpVoice", Game.Lines);
        g.Do("mouse down 6 3");                                         // help cancel
        Assert.False(Game.Shown("HelpWindow"));
        g.Do("mouse down 9 5");                                         // exit: asks first
        Assert.True(Game.Shown("ExitWindow") && Game.Shown("MainMask"));
        g.Do("mouse down 2 -1");                                        // no
        Assert.False(Game.Shown("ExitWindow") || Game.Shown("MainMask"));
        g.Do("mouse down 3 -3");                                        // ranking page, then exit goes back to the menu
        g.Do("mouse down 9 5");
        g.Do("mouse down -2 -1");
        // After the yes on the ranking page the menu is back and quit has not been requested; only
        // the same yes given from the menu itself quits.
        Assert.True(Game.Shown("MainMenu") && !Game.Shown("RankPage") && !Runtime.QuitRequested);
        g.Do("mouse down 9 5");                                         // on the menu, yes quits
        g.Do("mouse down -2 -1");
        Assert.True(Runtime.QuitRequested);
    }

    [Fact]
    public void Job64_CharacterSelect_SetsTimeStartingCardsAndScoreFactor()
    {
        using var g = new Game();
        var c = Start(g, 2);
        var m = g.Get<KP_MainData>();
        // Character 2 gives 12 for p_sec, starting cards 2, 1 and 0, a 1.5 score factor and 2
        // shown in d_c_p.
        Assert.Equal(2, c.select.nowselect);
        Assert.Equal(12, m.p_sec);
        Assert.Equal(new[] { 2, 1, 0 }, c.SkillCard);
        Assert.Equal(1.5f, c.scoreFix);
        Assert.Equal(2, c.d_c_p.value);
        Assert.Same(m.CharactorList.charactor[2].Base.GetComponent<KP_Player>(), c.PlayerController);
        Assert.False(Game.Shown("MainMenu") || Game.Shown("SelectPage"));
    }

    [Fact]
    public void Job64_Question_VoicesInTurnWithCards_SkipAndTimer()
    {
        using var g = new Game();
        g.Open("KP");
        g.Do("mouse down -3 -3");
        g.Do("mouse down 0 -4");
        var c = g.Get<KP_GamePlayController>();
        // 1.6 s after the press the first voice has started and the second has not, and answering
        // is still closed.
        g.Wait(1.6f);
        Assert.True(Game.Shown("skipWindow") && !c.CanAnswer);
        Assert.Contains(Game.Lines, l => l.EndsWith("os00"));       // the question voice, its card moving in
        Assert.DoesNotContain(Game.Lines, l => l.EndsWith("os01"));
        for (int i = 0; i < 3; i++) g.Do("mouse down 8 -4.5");          // skip: the next voice at once
        g.Wait(0.1f);
        // Three skips after the first voice leave four logged voice lines, os00 through os03, and
        // answering opens within 3 s.
        Assert.Equal(4, Game.Lines.Count(l => l.Contains(": kn") && l.Contains("os0")));
        Assert.True(g.Until(() => c.CanAnswer, 3));
        Assert.False(Game.Shown("skipWindow"));
        Assert.Equal(15, c.d_sec.value);
        // The counter starts at 15 when answering opens and reads 10 after 4.9 s more.
        g.Wait(4.9f);
        Assert.Equal(10, c.d_sec.value);
        Assert.Equal(c.questPlay[1].position, c.QAwindows[1].transform.position);
    }

    [Fact]
    public void Job64_RightAnswerScoresByItsRuleAndHurtsTheMonster_AKillAddsItsScore()
    {
        using var g = new Game();
        var c = Start(g, 3);                                            // score factor 1.2
        var m = g.Get<KP_Monster>();
        int hp = Hp(m);
        g.Wait(1.9f);                                                   // 13 of 15 s left
        Answer(g, c, true);
        Assert.Equal(13, c.d_sec.value);
        // Topic 1 gives 1 × 100, the 13 s left give (int)(13 × 50 × 1.2) = 780, and a right answer
        // adds 1000, so the score is 1880.
        Assert.Equal(1 * 100 + (int)(13 * 50 * 1.2f) + 1000, c.score);
        Assert.True(c.ansBtn[c.answer].a_o.activeSelf);
        g.Wait(5);
        var first = m.nowMonster;
        Assert.Contains("animation " + first.name + ": trigger Hited", Game.Lines);
        // The HP bar's width falls in step with HP from 15.49; with 4 HP, for example, one hit
        // leaves 15.49 × 3 / 4 ≈ 11.62.
        Assert.Equal(15.49f * (hp - 1) / hp, c.monsterHPBar.size.x, 3);
        Assert.DoesNotContain(c.ansBtn, b => b.a_o.activeSelf);              // put away for the next question
        Ready(g, c);
        // The first hit is already done, so wins for i = 2 to hp − 1 leave the monster one hit
        // from death. With hp 4 that is two wins, and the answer below is the fourth hit.
        for (int i = 2; i < hp; i++) Win(g, c);
        // The kill score is taken before the last hit, while nowMonster is still the monster being
        // killed.
        int kill = m.GetKillScore();
        Answer(g, c, true);
        // The answer's own points are already in the score here, as the check right after the
        // first answer shows, so only the kill score can arrive during the wait.
        int before = c.score;
        g.Wait(3);
        Assert.Contains("animation " + first.name + ": trigger Die", Game.Lines);
        Assert.Equal(before + kill, c.score);
    }

    [Fact]
    public void Job64_WeightedSpawn_TheLastMonsterOfWeightOneComesUp()
    {
        using var g = new Game();
        var c = Start(g);
        var m = g.Get<KP_Monster>();
        c.topic = 45;                                                   // turn 46: monster 2 (weight 2) and monster 3 (weight 1)
        // Sixty respawns happen at the same turn. With weights 2 and 1, the chance that Monster3
        // never comes up is (2/3)^60, about 3 in 10^11.
        var seen = Enumerable.Range(0, 60).Select(_ => { g.Do("call Monsters KP_Monster.RespawnMonster"); return m.nowMonster.name; }).ToList();
        Assert.Contains("Monster3", seen);
        Assert.Contains("Monster2", seen);
    }

    [Fact]
    public void Job64_BossAtTopic40_ItsKillScoresTheBossValue()
    {
        using var g = new Game();
        var c = Start(g);
        g.Get<KP_SuperCheat>().ctt = 40;
        g.Do("call SuperCheat KP_SuperCheat.OnMouseDown");              // jumps to question 40 and wins it
        var m = g.Get<KP_Monster>();
        Assert.True(g.Until(() => Game.Shown("LuckySpin"), 10));       // 40 is also a spin turn
        g.Do("call SpinEnd KP_LS_END.OnMouseDown");
        Ready(g, c);
        // After closing the spin the run stands at question 41 with the boss as the current
        // monster.
        Assert.Equal(41, c.topic);
        Assert.Same(m.Boss.MonsterBase, m.nowMonster);
        // Wins 1 to HP − 1 bring the boss to its last hit, which the answer below lands.
        for (int i = 1; i < m.Boss.HP; i++) Win(g, c);
        Answer(g, c, true);
        int before = c.score;
        g.Wait(3);
        Assert.Equal(before + m.Boss.score, c.score);                  // slip S8: not the last normal monster's
    }

    [Fact]
    public void Job64_LuckySpinEveryTenQuestionsAddsACard()
    {
        using var g = new Game();
        var c = Start(g);
        g.Get<KP_SuperCheat>().ctt = 10;
        g.Do("call SuperCheat KP_SuperCheat.OnMouseDown");
        Assert.True(g.Until(() => Game.Shown("LuckySpin"), 10));
        Assert.False(Game.Shown("GamePlay"));
        int cards = c.SkillCard.Sum();
        g.Do("mouse down 0 -3");
        // The spin is allowed up to 20 s to add to the card total, and it must add exactly one.
        Assert.True(g.Until(() => c.SkillCard.Sum() > cards, 20));
        Assert.Equal(cards + 1, c.SkillCard.Sum());
        g.Do("mouse down 0 -3");                                       // one spin per visit
        g.Wait(13);
        Assert.Equal(cards + 1, c.SkillCard.Sum());
        g.Do("mouse down 6 -4");
        Assert.True(Game.Shown("GamePlay") && !Game.Shown("LuckySpin"));
        Assert.Equal(11, c.topic);
        Ready(g, c);
    }

    [Fact]
    public void Job64_Skills_RemoveAWrongCard_AddTime_AnswerCard_OnePerQuestion()
    {
        using var g = new Game();
        var c = Start(g);                                               // cards 1, 1, 1
        g.Do("mouse down -8 2.5");                                     // remove a wrong card
        // Using the remove skill closes answering; it has reopened 2.1 s later.
        Assert.False(c.CanAnswer);
        g.Wait(2.1f);
        Assert.True(c.CanAnswer);
        // A removed card is one whose window sits at questReady[k + 1]; exactly one must have
        // gone, and never the right answer.
        var gone = Enumerable.Range(0, 3).Where(k => c.AnswerWindow[k].transform.position == c.questReady[k + 1].position).ToList();
        Assert.Single(gone);
        Assert.NotEqual(c.answer, gone[0]);
        g.Do("mouse down -8 1");                                       // one skill a question: refused
        // The card pressed at -8 1, counted in SkillCard[2], is still unused after the refused
        // press.
        Assert.Equal(1, c.SkillCard[2]);
        Win(g, c);
        g.Do("mouse down -8 1");                                       // add time
        g.Wait(2.1f);
        Assert.Equal(44, c.d_sec.value);
        int before = c.score;
        Answer(g, c, true);                                             // the 30 s are not scored
        // Topic 2 gives 200, only 44 − 30 = 14 s are scored at 50 each (700), and 1000 is added
        // for the right answer, so 1900 are added in all.
        Assert.Equal(before + 2 * 100 + (44 - 30) * 50 + 1000, c.score);
        Assert.True(g.Until(() => c.topic == 3));
        Ready(g, c);
        g.Do("mouse down -8 4");                                       // answer card: lights the answer, wins without a press
        Assert.Same(c.ansBtn[c.answer].image_light, c.ansBtn[c.answer].sr.sprite);
        Assert.True(g.Until(() => c.topic == 4));
        Ready(g, c);
        // Each of the three starting cards has been used once, leaving none.
        Assert.Equal(new[] { 0, 0, 0 }, c.SkillCard);
    }

    [Fact]
    public void Job64_WrongAnswerEndsTheRun_UploadsShowsTheScoreAndTheRankingWithTheHighlight()
    {
        using var g = new Game();
        MainData.LoadAll();
        // The player name is eight characters long, one more than a ranking row shows.
        MainData.savedata.usePlayerName[0] = "王小明的好朋友們";
        var c = Start(g, 1);
        Win(g, c);
        int score = c.score;
        g.Do("mouse down 0 -4.5");                                     // the hidden explanation's end button takes no click
        Assert.False(Game.Shown("ShowScoreDisplay"));
        Answer(g, c, false);
        // A wrong press marks the pressed button, (answer + 1) % 3, with its cross.
        Assert.True(c.ansBtn[(c.answer + 1) % 3].a_x.activeSelf);
        g.Wait(0.5f);
        Assert.Contains("Form upload complete!", Game.Lines);
        g.Wait(7.5f);
        Assert.Contains(Game.Lines, l => l.StartsWith("sound e_voice: ") && l.EndsWith("os04")); // the explanation
        g.Do("mouse down 0 -4.5");                                     // end: the score, then the list from get.asp
        g.Wait(0.5f);
        Assert.True(Game.Shown("ShowScoreDisplay"));
        // The score screen counts one question, the one won, and the score at that point, so the
        // wrong answer added nothing.
        Assert.Equal(1, c.s_quest.value);
        Assert.Equal(score, c.s_score.value);
        var row = Row(0);
        Assert.Equal("王小明的好朋友", row.name.text);                   // cut to 7
        Assert.Equal(score.ToString(), row.score.text);
        Assert.True(row.highLight.activeSelf);
        g.Do("mouse down 3 -3");
        Assert.True(Game.Shown("RankPage") && !Game.Shown("ShowScoreDisplay"));

        g.Do("mouse down 9 5"); g.Do("mouse down -2 -1");               // back to the menu: the list is read again, no highlight
        g.Wait(0.5f);
        // Reading the list again on return to the menu drops the highlight but keeps the row
        // shown.
        Assert.False(row.highLight.activeSelf);
        Assert.True(row.gameObject.activeSelf);
    }

    [Fact]
    public void Job64_PlayAgain_RestartsFromCharacterZeroAndQuestionOne()
    {
        using var g = new Game();
        var c = Start(g, 2);
        Answer(g, c, false);
        g.Wait(8);
        g.Do("mouse down 0 -4.5");
        g.Do("mouse down -3 -3");                                      // again
        Assert.True(Game.Shown("SelectPage") && !Game.Shown("GamePlay") && !Game.Shown("ShowScoreDisplay"));
        // Play again resets the pick to character 0 even though 2 was chosen. The new run starts
        // from question 1 with no score, one of each card and no crosses left.
        Assert.Equal(0, g.Get<KP_SelectCharacterControl>().nowselect);
        g.Do("mouse down 0 -4");
        Ready(g, c);
        Assert.Equal(1, c.topic);
        Assert.Equal(0, c.score);
        Assert.Equal(new[] { 1, 1, 1 }, c.SkillCard);
        Assert.DoesNotContain(c.ansBtn, b => b.a_x.activeSelf);
    }

    [Fact]
    public void Job64_TimeOutEndsTheRunAsAWrongAnswer()
    {
        using var g = new Game();
        var c = Start(g);
        // After 15.1 s with no answer the 15 s counter has run out, both answering and skills are
        // closed, and the result is uploaded as for a wrong answer.
        g.Wait(15.1f);
        Assert.False(c.CanAnswer || c.CanUseSkill);
        Assert.Equal(0, c.d_sec.value);
        Assert.Contains("Form upload complete!", Game.Lines);
        g.Wait(8);
        g.Do("mouse down 0 -4.5");
        g.Wait(0.5f);
        // Row 0 of the ranking shows the run's score of 0.
        Assert.Equal("0", Row(0).score.text);
    }

    [Fact]
    public void Job64_TheLastQuestionEndsTheRun()
    {
        using var g = new Game();
        var c = Start(g);
        // Jumping to question 400 and winning it ends the run. The score screen shows within 10 s
        // with 400 questions counted.
        g.Get<KP_SuperCheat>().ctt = 400;
        g.Do("call SuperCheat KP_SuperCheat.OnMouseDown");
        Assert.True(g.Until(() => Game.Shown("ShowScoreDisplay"), 10));
        g.Wait(0.2f);
        Assert.Equal(400, c.s_quest.value);
        Assert.Contains("Form upload complete!", Game.Lines);
    }

    [Fact]
    public void Job64_RankingFetchFailureShowsTheErrorWindow()
    {
        // With no server, the error window is showing half a second after KP opens.
        using var g = new Game(server: false);
        g.Open("KP");
        g.Wait(0.5f);
        Assert.True(Game.Shown("ErrorWindow"));
    }

    [Fact]
    public void Job64_RankLines_AreReadBestFirst_AndTheLastMatchIsHighlighted()
    {
        using var g = new Game();
        g.Open("KP");
        var m = g.Get<KP_MainData>();
        // thisRankData matches the second and third lines, whose fields are character, name,
        // question count and score.
        m.thisRankData = new RankData { name = "b", questCount = 2, score = 300, useCharactor = 1 };
        m.postRankData("0,a,5,900\n1,b,2,300\n1,b,2,300");
        Assert.Equal(new[] { "a", "b", "b" }, m.RankDatas.Select(r => r.name));
        Assert.Equal(5, m.RankDatas[0].questCount);
        Assert.Null(m.thisRankData);
        var rows = Game.Find("RankPage").GetComponentsInChildren<KP_RankList>(true);
        // Of the two identical b lines only the last is highlighted, and the fourth row is hidden
        // because there are only three entries.
        Assert.Equal(new[] { false, false, true }, rows.Take(3).Select(r => r.highLight.activeSelf));
        Assert.False(rows[3].gameObject.activeSelf);
        Assert.Equal(3, rows[2].rank.value);

        // Fifteen entries, p0 to p14, with scores from 100 down to 86.
        m.postRankData(string.Join("\n", Enumerable.Range(0, 15).Select(i => "0,p" + i + ",1," + (100 - i))));
        g.Do("mouse down 3 -3");                                       // the ranking page; a drag scrolls it, at most 5 rows
        var list = Game.Find("RankPage").transform;
        g.Do("mouse down 0 0");
        g.Do("mouse move 0 1");
        // A 1-unit drag moves the list 100/60 ≈ 1.67. A 3-unit drag would move it 5, but the
        // position stops at 5 × 0.6925 = 3.4625.
        Assert.Equal(100 / 60f, list.position.y, 2);
        g.Do("mouse move 0 3");
        Assert.Equal(5 * 0.6925f, list.position.y, 3);
    }
}
