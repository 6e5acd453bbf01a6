// Jobs 25-26: the practice exam (A22_ExamMainSystem): range, ten-question test, scoring, saved results and review.
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// Tests for the A22_ExamMainSystem practice exam. Each test drives the scene only through Game.Do
/// command strings of the form "call &lt;object&gt; &lt;Type&gt;.&lt;Method&gt; &lt;argument&gt;",
/// then reads the component's public fields to check pages, sprites, answers and scores.
/// </summary>
public class ExamTests
{
    /// <summary>
    /// The object name and the type name, so that a method name can be appended directly. For
    /// example, "call " + A + "StartExam" becomes "call A22_ExamMainSystem
    /// A22_ExamMainSystem.StartExam".
    /// </summary>
    const string A = "A22_ExamMainSystem A22_ExamMainSystem.";

    /// <summary>Behind the licence check, with the catalogue DemoRegister sets; a player in grade 一上.</summary>
    static A22_ExamMainSystem Open(Game g)
    {
        // These statics are written before g.Open, so they are already in place when the scene
        // starts.
        SystemData.deviceCheckState = -1;
        // Only the title list is loaded here, unlike HallTests.Catalogue, which fills four
        // catalogue fields.
        MainData.data_titlelist = Assets.Load<BuildData_ListTitle>("BuildData_ListTitle").listTitles;
        // LoadAll runs before the useYearsType write below, because that write goes into
        // MainData.savedata.
        MainData.LoadAll();
        // The range-picker test later expects gread to be 4 after ChangeSubject 3, the same value
        // written here.
        MainData.savedata.useYearsType[0] = 4;
        g.Open("Scenes_A22");
        // This wait is long enough that the first assert of the range test finds the fade object
        // already hidden.
        g.Wait(1.2f);
        return g.Get<A22_ExamMainSystem>();
    }

    /// <summary>A restart: the game's statics as at launch, on the first run's save folder.</summary>
    static Game Restart(string folder) { var g = new Game(); Settings.DataPath = folder; return g; }

    /// <summary>
    /// Returns the index of the correct choice for question i. For type "1" questions it is the
    /// parsed yesno field. For other questions it is the position of '0' in questRandomSort[i], the
    /// slot where the first stored option landed after shuffling. For example, a sort of "2013"
    /// gives IndexOf('0') = 2.
    /// </summary>
    static int Right(A22_ExamMainSystem a, int i)
    {
        return a.useQuest[i].type == "1" ? int.Parse(a.useQuest[i].yesno) : a.questRandomSort[i].IndexOf('0');
    }

    /// <summary>Answers questions 0..9 in turn, the first `right` of them correctly, the others wrongly.</summary>
    static void Answer(Game g, A22_ExamMainSystem a, int right)
    {
        // The loop always answers all ten slots in order, so every reply in testReply is set after
        // this call.
        for (int i = 0; i < 10; i++)
        {
            int r = Right(a, i);
            // A wrong answer is the right one plus one, wrapped at 2 choices for type "1" and at 4
            // otherwise. For example, right 3 on a four-choice question gives (3+1)%4 = 0, and
            // right 1 on a two-choice question gives 0. The result therefore never equals the
            // right answer.
            g.Do("call " + A + "QuestSelectChange " + (i < right ? r : (r + 1) % (a.useQuest[i].type == "1" ? 2 : 4)));
        }
    }

    /// <summary>
    /// Lesson numbers are the 0-based suffixes of the select objects, so lesson 0 shows up in
    /// titles as 第1課. StartExam is called after all the toggles so that it sees the full range.
    /// </summary>
    static void Exam(Game g, params int[] lessons)
    {
        foreach (var l in lessons) g.Do("call select" + l + " A22_Select.SelectChange");
        g.Do("call " + A + "StartExam");
    }

    /// <summary>
    /// Covers the range pickers: subject, type and grade pickers, per-lesson toggles, presets, and
    /// ResetRangeSelect.
    /// </summary>
    [Fact]
    public void Job25_PracticeExam_RangePickersLessonsPresetsAndReset()
    {
        using var g = new Game();
        var a = Open(g);
        Assert.False(a.fade.gameObject.activeSelf);
        Assert.True(Game.Shown("select1") && !Game.Shown("select2"));
        Assert.Equal("第一課、開學了", a.selects[0].title.text);
        // No lesson is chosen yet, so StartExam must leave the exam page hidden.
        g.Do("call " + A + "StartExam");
        Assert.False(a.page_exam.activeSelf);

        g.Do("call " + A + "ShowSelectWindow 0");
        Assert.True(a.selectWindow[0].activeSelf);
        g.Do("call " + A + "ChangeSubject 1");
        // The picker window closes only after this short wait, not within the ChangeSubject call
        // itself.
        g.Wait(0.1f);
        Assert.False(a.selectWindow[0].activeSelf);
        Assert.Equal("sp_sub[1]", a.sr_sub.sprite.name);
        Assert.True(Game.Shown("select4") && !Game.Shown("select5"));
        // For subject 1, the first three lesson entries are live and the fourth and fifth are
        // grayed.
        Assert.Equal(new[] { false, false, false, true, true }, a.selects.Take(5).Select(s => s.gray.activeSelf));

        // Preset 0 selects the first three lessons and shows its own check mark.
        g.Do("call preset0 A22_SelectPreset.OnMouseDown");
        Assert.Equal(new[] { true, true, true, false, false }, a.selects.Take(5).Select(s => s.select));
        Assert.True(a.selectPresets[0].check.activeSelf);
        // After preset 1 no lesson is selected, so the following StartExam again refuses to open
        // the exam page.
        g.Do("call preset1 A22_SelectPreset.OnMouseDown");
        Assert.DoesNotContain(true, a.selects.Select(s => s.select));
        g.Do("call " + A + "StartExam");
        Assert.False(a.page_exam.activeSelf);

        g.Do("call select2 A22_Select.SelectChange");
        Assert.True(a.selects[2].selectIcon.activeSelf);
        // Picking a lesson by hand clears the check mark of the preset chosen before.
        Assert.False(a.selectPresets[1].check.activeSelf);
        // SelectChange toggles, so a second call on the same entry deselects it.
        g.Do("call select2 A22_Select.SelectChange");
        Assert.False(a.selects[2].select);

        g.Do("call " + A + "ChangeSubject 3");
        // Changing the subject also changes the grade, here to 4, and switches to the second
        // grade-picker layout.
        Assert.Equal(4, a.gread);
        Assert.True(a.gradetype2.activeSelf && !a.gradetype1.activeSelf);
        g.Do("call " + A + "ChangeType 2");
        g.Do("call " + A + "ChangeGrade 5");
        Assert.Equal("sp_type[2]", a.sr_type.sprite.name);
        Assert.Equal("sp_grade[5]", a.sr_grade.sprite.name);

        g.Do("call preset2 A22_SelectPreset.OnMouseDown");
        // The reset is tested right after a preset, so it must also clear the preset check marks,
        // not only the three pickers.
        g.Do("call " + A + "ResetRangeSelect");
        g.Wait(0.1f);
        Assert.Equal((0, 0, 0), (a.sub, a.type, a.gread));
        Assert.DoesNotContain(true, a.selectPresets.Select(p => p.check.activeSelf));
        Assert.Equal(("sp_sub[0]", "sp_type[0]", "sp_grade[0]"), (a.sr_sub.sprite.name, a.sr_type.sprite.name, a.sr_grade.sprite.name));
        Assert.Equal("第一課、開學了", a.selects[0].title.text);
        // The exam is started from the reset range with lessons 0 and 2. The title shown after
        // EndExam joins lesson numbers 1 and 3 with 、.
        Exam(g, 0, 2);
        Assert.All(a.useQuest, q => Assert.StartsWith("1101", q.id));
        g.Do("call " + A + "EndExam");
        Assert.Equal("國語 翰翰 一上 第1、3課", a.showHandler.titleTxt.text);
    }

    /// <summary>
    /// Covers one exam run: ten distinct questions, answer changes, the picture viewer, and the
    /// score page after EndExam.
    /// </summary>
    [Fact]
    public void Job25_PracticeExam_TenQuestionsAnsweredChangedPictureAndEnd()
    {
        using var g = new Game();
        var a = Open(g);
        Exam(g, 0);
        Assert.True(a.page_exam.activeSelf && !a.page_select.activeSelf);
        Assert.Equal("第1課", a.txt_examtitle.text);
        Assert.Equal(10, a.useQuest.Select(q => q.id).Distinct().Count());
        Assert.All(a.useQuest, q => Assert.Equal("1", q.unit));
        // The start voice is checked through the runtime's output log, not through an audio
        // component.
        Assert.Contains("sound startos: startos", Game.Lines);

        int first = Right(a, 0);
        g.Do("call " + A + "QuestSelectChange " + first);
        // After one answer the 1-based question counter moves on to 2, and the first question
        // button turns qbtnR.
        Assert.Equal(2, a.testcountnumber.value);
        Assert.Equal("qbtnR", a.questButtonSR[0].sprite.name);
        g.Do("call " + A + "ShowQuest 0");
        // The expression 1 - first % 2 always differs from first, whatever its range: 0→1, 1→0,
        // 2→1, 3→0. This works for both question kinds.
        g.Do("call " + A + "QuestSelectChange " + (1 - first % 2));
        Assert.Equal(1 - first % 2, a.testReply[0]);
        // Choosing the same answer a second time clears the reply back to -1, and the button
        // returns to qbtnB.
        g.Do("call " + A + "QuestSelectChange " + (1 - first % 2));
        Assert.Equal(-1, a.testReply[0]);
        Assert.Equal("qbtnB", a.questButtonSR[0].sprite.name);

        // This takes the first question that carries an image. The small picture shows on its
        // page, and OpenImage and CloseImage show and hide the large one.
        int pic = a.useQuest.FindIndex(q => q.image != null);
        g.Do("call " + A + "ShowQuest " + pic);
        Assert.True(a.pictureN.gameObject.activeSelf);
        Assert.Equal("exam1101_06", a.pictureN.sprite.name);
        g.Do("call " + A + "OpenImage");
        Assert.True(a.pictureL.gameObject.activeSelf);
        g.Do("call " + A + "CloseImage");
        Assert.False(a.pictureL.gameObject.activeSelf);

        g.Do("call " + A + "ShowQuest 0");
        // Answering starts again from question 0, so questions 0 to 6 are right and 7 to 9 are
        // wrong, giving 70.
        Answer(g, a, 7);
        g.Do("call " + A + "EndExam");
        Assert.True(a.page_show.activeSelf && !a.page_exam.activeSelf);
        Assert.Equal(new[] { "number0", "number7", "number0" }, a.showHandler.showScore.display.Select(d => d.sprite?.name));   // 70, ones first
        Assert.Equal("國語 翰翰 一上 第1課", a.showHandler.titleTxt.text);
        Assert.Equal("●表現不錯唷！", a.showHandler.reportTxt.text);
        // This score picks report text 3 of reportStr's entries and voice clip 3.
        Assert.Equal("voiceClips[3]", a.showHandler.osPlayer.clip.name);
    }

    /// <summary>
    /// Lesson 0 of subject index 1 is read from exam2101.json. A copy with one question removed is
    /// written to a temporary folder, and AssetsPath is pointed there for this test only.
    /// </summary>
    [Fact]
    public void Job25_PracticeExam_LessonsWithFewerThanTenQuestionsStartNoTest()
    {
        using var g = new Game();
        var a = Open(g);
        string assets = Settings.AssetsPath, dir = Directory.CreateTempSubdirectory().FullName;
        var exam = System.Text.Json.Nodes.JsonNode.Parse(File.ReadAllText(Path.Combine(assets, "exam2101.json")));
        exam["quests"].AsArray().RemoveAt(0);   // lesson 1 of subject 2 keeps nine questions
        File.WriteAllText(Path.Combine(dir, "exam2101.json"), exam.ToJsonString());
        // The finally block puts AssetsPath back and deletes the folder even when an assert fails,
        // since AssetsPath is a static that later tests read.
        Settings.AssetsPath = dir;
        try
        {
            g.Do("call " + A + "ChangeSubject 1");
            g.Wait(0.1f);
            Exam(g, 0);
            // Nine questions are not enough: StartExam keeps the select page and throws nothing.
            Assert.False(a.page_exam.activeSelf);
            Assert.Empty(Runtime.Exceptions);
            // Adding lesson 1 to the range gives enough questions, and the test still holds
            // exactly ten.
            g.Do("call select1 A22_Select.SelectChange");
            g.Do("call " + A + "StartExam");
            Assert.True(a.page_exam.activeSelf);
            Assert.Equal(10, a.useQuest.Count);
        }
        finally { Settings.AssetsPath = assets; Directory.Delete(dir, true); }
    }

    /// <summary>
    /// Lessons 0 and 1 together supply both question kinds, so a full score shows that both kinds
    /// are worth ten points.
    /// </summary>
    [Fact]
    public void Job25_Scoring_BothKindsFromTwoLessonsCountTenPointsEach()
    {
        using var g = new Game();
        var a = Open(g);
        Exam(g, 0, 1);
        Assert.Equal("第1、2課", a.txt_examtitle.text);
        Assert.Contains(a.useQuest, q => q.type == "1");
        Assert.Contains(a.useQuest, q => q.type != "1");
        Answer(g, a, 10);
        g.Do("call " + A + "EndExam");
        Assert.Equal(100, a.showHandler.showScore.value);
        Assert.Equal(a.showHandler.reportStr[4], a.showHandler.reportTxt.text);
    }

    [Fact]
    public void Job25_Scoring_UnansweredQuestionsAreWrong()
    {
        using var g = new Game();
        var a = Open(g);
        // Only question 0 is answered, so the other nine count as wrong and the score is 10.
        Exam(g, 1);
        g.Do("call " + A + "QuestSelectChange " + Right(a, 0));
        g.Do("call " + A + "EndExam");
        Assert.Equal(10, a.showHandler.showScore.value);
        // Retest clears the replies, so an immediate EndExam scores 0 and picks the first report
        // text.
        g.Do("call " + A + "BtnEvent_Retest");
        g.Do("call " + A + "EndExam");
        Assert.Equal(0, a.showHandler.showScore.value);
        Assert.Equal(a.showHandler.reportStr[0], a.showHandler.reportTxt.text);
    }

    /// <summary>
    /// Results are saved per player, survive a restart, are listed newest first, and can be
    /// reviewed without changing the saved replies.
    /// </summary>
    [Fact]
    public void Job26_ExamResults_SavedPerPlayerListedNewestFirstAndReviewed()
    {
        using var g = new Game();
        string folder = Settings.DataPath;
        var a = Open(g);
        Exam(g, 0);
        Answer(g, a, 7);
        g.Do("call " + A + "EndExam");
        var ids = a.useQuest.Select(q => q.id).ToList();
        // The replies are cloned, because Retest resets testReply to -1 in place.
        var replies = (int[])a.testReply.Clone();
        g.Do("call " + A + "BtnEvent_Retest");
        Assert.True(a.page_exam.activeSelf);
        // Retest keeps the same ten questions. Only Rerandom draws a new set.
        Assert.Equal(ids, a.useQuest.Select(q => q.id));
        Assert.All(a.testReply, r => Assert.Equal(-1, r));
        // In all, seven EndExam calls are made: one scored 70 and six with no answers. The list
        // expects the six zero results to fill the first page and the 70 to stand alone on the
        // second.
        for (int i = 0; i < 6; i++)
        {
            g.Do("call " + A + "EndExam");
            g.Do("call " + A + "BtnEvent_Rerandom");
        }
        Assert.NotEqual(ids, a.useQuest.Select(q => q.id));

        // Restart reuses this game's save folder with fresh statics, so anything read afterwards
        // must come from the save.
        using var g2 = Restart(folder);
        a = Open(g2);
        g2.Do("call " + A + "ShowResultList");
        Assert.True(a.page_result.activeSelf);
        Assert.All(a.resultList, r => Assert.True(r.gameObject.activeSelf));
        Assert.Equal("0", a.resultList[0].txt_score.text);
        // The score text is red for 0 and black for 70.
        Assert.Equal(Color.red, a.resultList[0].txt_score.color);
        g2.Do("call " + A + "ResultPageChange 1");
        Assert.Equal("國語 翰翰 一上 第1課", a.resultList[0].txt_name.text);
        Assert.Equal("70", a.resultList[0].txt_score.text);
        Assert.Equal(Color.black, a.resultList[0].txt_score.color);
        Assert.False(a.resultList[1].gameObject.activeSelf);

        // ResultMode 0 opens the first entry of the current page, the 70 record on page 1, in
        // review. The same questions and replies come back, with qbtnB on the seven right answers
        // and qbtnR on the three wrong ones.
        g2.Do("call " + A + "ResultMode 0");
        g2.Wait(0.1f);
        Assert.True(a.page_exam.activeSelf);
        Assert.Equal(ids, a.useQuest.Select(q => q.id));
        Assert.Equal(replies, a.testReply);
        Assert.Equal(Enumerable.Range(0, 10).Select(i => i < 7 ? "qbtnB" : "qbtnR"), a.questButtonSR.Select(s => s.sprite.name));
        // This picks a wrong four-choice question among 7 to 9, so the frame2Point positions can
        // be compared.
        int wrong = Enumerable.Range(7, 3).FirstOrDefault(i => a.useQuest[i].type != "1");
        g2.Do("call " + A + "ShowQuest " + wrong);
        Assert.True(a.icon_O.activeSelf && a.icon_X.activeSelf);
        // In review, icon_X sits on the frame of the player's reply and icon_O sits on the frame
        // of the right answer.
        Assert.Equal(a.frame2Point[a.testReply[wrong]].position, a.icon_X.transform.position);
        Assert.Equal(a.frame2Point[Right(a, wrong)].position, a.icon_O.transform.position);
        // Answering during review leaves the loaded reply unchanged.
        g2.Do("call " + A + "QuestSelectChange " + Right(a, wrong));
        Assert.Equal(replies[wrong], a.testReply[wrong]);
        g2.Do("call " + A + "ButtonEvent_Changepage");
        Assert.True(a.page_result.activeSelf);

        // The records belong to player 0, so player 1's list shows no entries.
        MainData.usePlayer = 1;
        g2.Do("call " + A + "ShowResultList");
        Assert.DoesNotContain(a.resultList, r => r.gameObject.activeSelf);
    }

    /// <summary>
    /// A later test must not overwrite an earlier saved record.
    /// </summary>
    [Fact]
    public void Job26_ExamResults_ASecondTestLeavesTheFirstRecordAsItWas()
    {
        using var g = new Game();
        string folder = Settings.DataPath;
        var a = Open(g);
        Exam(g, 0, 1);
        Answer(g, a, 10);
        g.Do("call " + A + "EndExam");
        var sort = a.questRandomSort.ToList();
        g.Do("call " + A + "BtnEvent_Rerandom");
        // Question 0 of the new draw is answered wrongly and nothing else is answered. The
        // expression (r+1)%2 differs from r for any r from 0 to 3.
        g.Do("call " + A + "QuestSelectChange " + (Right(a, 0) + 1) % 2);
        g.Do("call " + A + "EndExam");

        using var g2 = Restart(folder);
        a = Open(g2);
        g2.Do("call " + A + "ShowResultList");
        // Entry 1 is the older record, since the list is newest first. Its saved sort order and
        // all-right buttons must be as they were when it was stored.
        g2.Do("call " + A + "ResultMode 1");
        g2.Wait(0.1f);
        Assert.Equal(sort, a.questRandomSort);
        Assert.All(a.questButtonSR, s => Assert.Equal("qbtnB", s.sprite.name));
    }

    /// <summary>
    /// Reviewing a saved result of another subject must not change the range that the next
    /// StartExam uses.
    /// </summary>
    [Fact]
    public void Job26_ExamResults_AfterReviewingAnotherSubjectTheNextTestUsesTheChosenRange()
    {
        using var g = new Game();
        var a = Open(g);
        g.Do("call " + A + "ChangeSubject 1");
        g.Wait(0.1f);
        Exam(g, 0);
        g.Do("call " + A + "EndExam");
        g.Do("call " + A + "ButtonEvent_Changepage");
        g.Do("call " + A + "ChangeSubject 0");
        g.Wait(0.1f);
        g.Do("call select0 A22_Select.SelectChange");
        g.Do("call " + A + "ShowResultList");
        // The reviewed record is the subject-1 exam, whose question ids start with 2101, even
        // though subject 0 is now chosen in the pickers.
        g.Do("call " + A + "ResultMode 0");
        g.Wait(0.1f);
        Assert.StartsWith("2101", a.useQuest[0].id);
        g.Do("call " + A + "ButtonEvent_Changepage");   // back to the list, and the same result again
        g.Do("call " + A + "ResultMode 0");
        g.Wait(0.1f);
        // Once review ends, StartExam must take subject 0 and lesson 0 from the pickers again. The
        // ids start with 1101 and the in-exam subject sprite is index 0.
        g.Do("call " + A + "EndResultMode");
        g.Wait(0.1f);
        g.Do("call " + A + "StartExam");
        Assert.Equal(0, a.sub);
        Assert.All(a.useQuest, q => Assert.StartsWith("1101", q.id));
        Assert.Equal("sp_sub[0]", a.sr_subIng.sprite.name);
    }
}
