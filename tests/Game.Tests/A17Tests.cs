// Jobs 19-20: the Chinese-character classroom (A17_Mandarin and its items) and the A17 demo lesson list.
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// Drives the A17 classroom and demo scenes through a Game host. Each test opens a scene, sends
/// command strings through Do, and moves time on with Wait or polls with Until. It then checks
/// component fields, saved data and the lines collected in Game.Lines. Open and OpenCharacter build
/// the common starting point. MainData, SystemData and A17_HomeWorkMode are used through static
/// members, so each test sets what it needs before the scene opens. Where saved state is checked,
/// MainData.savedata is set to null and then filled again by LoadAll or SearchHomework before the
/// next assertion reads it.
/// </summary>
public class A17Tests
{
    /// <summary>Past the lobby: the catalogue as DemoRegister sets it, player 0 in 一上 with the given publisher digits.</summary>
    static Game Open(string scene, int year = 4, string teaching = "00000", bool server = true, float wait = 1.1f)
    {
        // The server flag goes to the host; the last test passes false and then expects a failed
        // MP3 download line.
        var g = new Game(server);
        SystemData.deviceCheckState = -1;
        MainData.data_titlelist = Assets.Load<BuildData_ListTitle>("BuildData_ListTitle").listTitles;
        MainData.LoadAll();
        // These profile values must come after LoadAll, which fills savedata. The Rules test turns
        // year 5 with "20000" into type 3, grade 2, and year 2 into type 1, grade 1.
        MainData.savedata.useYearsType[0] = year;
        MainData.savedata.useTeachingType[0] = teaching;
        g.Open(scene);
        // The default 1.1-second wait outlasts the opening fade; the Rules test opens with 0.1 and
        // shows a class click being ignored before the fade ends.
        g.Wait(wait);
        return g;
    }

    /// <summary>
    /// Only active bars count, so unused slots drop out and a page with no lessons gives an empty
    /// array.
    /// </summary>
    static string[] Bars(A17Item_ClassBar[] bars) { return bars.Where(b => b.gameObject.activeSelf).Select(b => b.classtitle.text).ToArray(); }

    /// <summary>Lesson 1, its character list, then the character in box i (waits for the downloads).</summary>
    static A17_Mandarin OpenCharacter(Game g, int box)
    {
        g.Do("call classBars[0] A17Item_ClassBar.VisitClass");
        g.Do("call A17_Mandarin A17_Mandarin.VisitCourseList");
        g.Wait(0.2f);
        g.Do("call box[" + box + "] A17Item_CharBox.ShowCharacterWindow");
        var m = g.Get<A17_Mandarin>();
        Assert.True(g.Until(() => m.characterWindow.activeInHierarchy));
        return m;
    }

    [Fact]
    public void Job19_LessonList_PickersPagingAndHomeworkToggleSaved()
    {
        using var g = Open("Scenes_A17");
        var m = g.Get<A17_Mandarin>();
        Assert.Equal(new[] { "第一課、開學了", "第二課、我的家" }, Bars(m.classBars));
        g.Do("call A17_Mandarin A17_Mandarin.ChangeSelect 2");
        // Picking 2 fills all four bars, and page 1 then holds only 第五課, so this list of five
        // lessons is split four and one.
        Assert.Equal(4, Bars(m.classBars).Length);
        g.Do("call A17_Mandarin A17_Mandarin.ChangePage 1");
        Assert.Equal(new[] { "第五課、動物" }, Bars(m.classBars));
        g.Do("call A17_Mandarin A17_Mandarin.ChangeSelectType 2");
        // Type 2 has no lessons in this catalogue, so every bar is hidden.
        Assert.Empty(Bars(m.classBars));

        g.Do("call A17_Mandarin A17_Mandarin.ChangeSelectType 1");
        g.Do("call A17_Mandarin A17_Mandarin.ChangeSelect 1");
        g.Do("call classBars[1] A17Item_ClassBar.HomeworkButtonChick");
        Assert.Equal("hmB_open", m.classBars[1].homeworkButton.sprite.name);
        // The first press saved one homework item titled 我的家 under this key. Clearing savedata
        // makes SearchHomework read it back, and the second press removes it again.
        MainData.savedata = null;
        Assert.True(MainData.SearchHomework("10102A17"));
        Assert.Equal("我的家", MainData.savedata.homeworkLists[0].items.Single().title);
        g.Do("call classBars[1] A17Item_ClassBar.HomeworkButtonChick");
        MainData.savedata = null;
        Assert.False(MainData.SearchHomework("10102A17"));
    }

    [Fact]
    public void Job19_CharacterWindow_VoicesRowsPagesHistoryAndBackground()
    {
        using var g = Open("Scenes_A17");
        var m = OpenCharacter(g, 0);
        Assert.Equal(new[] { "上", "學", "行", "大" }, m.boxlist.Where(b => b.gameObject.activeSelf).Select(b => b.mainchar.text));
        Assert.Equal("3", m.txt_no.text);
        // 3.5 seconds covers all three opening voices of the character, which the next lines
        // expect in a fixed order.
        g.Wait(3.5f);
        var voices = Game.Lines.Where(l => l.StartsWith("sound voicePlayer: 19978a")).ToList();
        Assert.Equal(new[] { "19978a_cv", "19978a_radcv", "19978a_strokecv" }, voices.Select(l => l.Split(": ")[1]));
        // Page 0: the word 上學, its explanation, the first row of its sentence; 上 is a known character, 去 is not.
        Assert.Equal("上", m.ex_char[0].maintext.text);
        Assert.Equal(Color.black, m.ex_char[0].maintext.color);
        Assert.Equal(Color.gray, m.ex_char[8].maintext.color);
        g.Do("call A17_Mandarin A17_Mandarin.PlayListVoice 0");
        Assert.Equal("sound voicePlayer: pgc1os00001", Game.Lines.Last());
        // Three steps forward reach the page whose first character is 高, and ex_icon[1] is hidden
        // on that page.
        g.Do("call A17_Mandarin A17_Mandarin.DisplaySet 1");
        g.Do("call A17_Mandarin A17_Mandarin.DisplaySet 1");
        g.Do("call A17_Mandarin A17_Mandarin.DisplaySet 1");
        Assert.Equal("高", m.ex_char[0].maintext.text);
        Assert.False(m.ex_icon[1].gameObject.activeSelf);
        // ReplayVoice starts the character's first voice again, and it shows as the last line
        // after 0.1 seconds.
        g.Do("call A17_Mandarin A17_Mandarin.ReplayVoice");
        g.Wait(0.1f);
        Assert.Equal("sound voicePlayer: 19978a_cv", Game.Lines.Last());
        g.Do("call A17_Mandarin A17_Mandarin.StopCharOS");
        // n marks where the stop happened, so only lines written after it are checked for sounds.
        int n = Game.Lines.Count;
        g.Wait(1.5f);
        Assert.False(m.voicePlayer.isPlaying);
        Assert.DoesNotContain(Game.Lines.Skip(n), l => l.StartsWith("sound"));

        g.Do("call A17_Mandarin A17_Mandarin.DisplaySet -1");
        g.Do("call cell[0,0] A17Item_Character.Touch"); // 上 of the sentence's last row: history now holds two
        // The wait lasts until the previous-page button shows and noUse is cleared.
        Assert.True(g.Until(() => m.prePageButton.activeSelf && !m.noUse));
        g.Do("call cell[0,1] A17Item_Character.Touch");
        Assert.True(g.Until(() => m.txt_no.text == "16"));
        g.Do("call A17_Mandarin A17_Mandarin.LastChar");
        g.Do("call A17_Mandarin A17_Mandarin.LastChar");   // pressed again while the first is loading
        Assert.True(g.Until(() => m.txt_no.text == "3"));
        Assert.True(m.prePageButton.activeSelf);   // one step back: the first entry is still behind
        g.Do("call A17_Mandarin A17_Mandarin.ChangeBackBlock");
        // One press of ChangeBackBlock gives the background sprite backBlock[1].
        Assert.Equal("backBlock[1]", m.backBlockBase.sprite.name);
        g.Do("call A17_Mandarin A17_Mandarin.CharWindowExitButton");
        Assert.False(m.charactersWindow.activeSelf);
        Assert.Equal(A17_Mandarin.Stage.Select, m.stage);
    }

    [Fact]
    public void Job19_StrokeAnimation_AllStrokesThenOneAtATimeThenRestart()
    {
        using var g = Open("Scenes_A17");
        var a = OpenCharacter(g, 0).characterAnimation;
        // The pen button stays hidden while the first run draws. After 1.5 seconds the full frame
        // _3 shows and the pen appears.
        Assert.False(a.btn_pen.activeSelf);
        g.Wait(1.5f);
        Assert.Equal("cha19978_3", a.mainImage.sprite.name);
        Assert.True(a.btn_pen.activeSelf);
        // Each NextAction steps one stroke frame, starting again from _1 after the full drawing.
        g.Do("call characterAnimation A17CharacterAnimation.NextAction");
        g.Wait(0.5f);
        Assert.Equal("cha19978_1", a.mainImage.sprite.name);
        g.Do("call characterAnimation A17CharacterAnimation.NextAction");
        g.Wait(0.5f);
        Assert.Equal("cha19978_2", a.mainImage.sprite.name);
        // RestartAnimation jumps straight back to frame _0 and hides the voice button until the
        // run reaches _3 again.
        g.Do("call characterAnimation A17CharacterAnimation.RestartAnimation");
        Assert.Equal("cha19978_0", a.mainImage.sprite.name);
        Assert.False(a.btn_voice.activeSelf);
        g.Wait(1.5f);
        Assert.Equal("cha19978_3", a.mainImage.sprite.name);
    }

    [Fact]
    public void Job19_Search_OneHitOpens_SeveralShowThePanel_NoneShowsNoItem()
    {
        using var g = Open("Scenes_A17");
        var m = g.Get<A17_Mandarin>();
        g.Do("call classBars[1] A17Item_ClassBar.VisitClass");
        g.Do("call A17_Mandarin A17_Mandarin.VisitCourseList");
        g.Do("type searchText 行走");
        g.Do("call A17_Mandarin A17_Mandarin.SearchWithChar");
        g.Wait(0.2f);
        // More than one hit opens the search panel rather than a character window. The typed text
        // is cleared after the search.
        Assert.True(m.searchWindow.activeSelf && m.smallBlock.activeSelf);
        Assert.Equal(new[] { "行", "行" }, m.searchCharBox.Where(b => b.gameObject.activeSelf).Select(b => b.mainchar.text));
        Assert.Equal("", m.searchText.text);
        // The second hit opens its character with a different example word, whose first character
        // is 銀.
        g.Do("call searchCharBox[1] A17Item_CharBox.ShowCharacterWindow");
        Assert.True(g.Until(() => m.characterWindow.activeInHierarchy));
        Assert.Equal("銀", m.ex_char[0].maintext.text);

        // A single hit skips the panel and opens the character window directly, setting the stage
        // to CharWindow.
        g.Do("type searchText 上");
        g.Do("call A17_Mandarin A17_Mandarin.SearchWithChar");
        Assert.True(g.Until(() => m.txt_no.text == "3"));
        Assert.Equal(A17_Mandarin.Stage.CharWindow, m.stage);

        // With no hit, noItemWindow shows and noUse stays false.
        g.Do("type searchText 龍");
        g.Do("call A17_Mandarin A17_Mandarin.SearchWithChar");
        Assert.True(m.noItemWindow.activeSelf);
        Assert.False(m.noUse);
    }

    [Fact]
    public void Job19_HomeworkMode_OpensTheLessonAndMarksItDone_ExitFadesToLobby()
    {
        using var g = new Game();
        MainData.LoadAll();
        // The homework entry and the static homework settings are in place before Open, so the
        // scene starts in homework mode.
        MainData.CreateHomework("10102A17", "小學館", "國語館", "我的家");
        A17_HomeWorkMode.name = "10102A17";
        SystemData.homeworkSystem = true;
        g.Open("Scenes_A17");
        var m = g.Get<A17_Mandarin>();
        // Homework mode opens straight on the lesson page of 我的家, with the lesson board hidden.
        Assert.True(m.listpage.activeSelf);
        Assert.False(m.lessonBoard.activeSelf);
        Assert.Equal("第二課、我的家", m.lpage_title.text);
        // Loading again after clearing savedata shows that opening the lesson already saved finish
        // and finishAnimation.
        MainData.savedata = null;
        MainData.LoadAll();
        var item = MainData.savedata.homeworkLists[0].items.Single();
        Assert.True(item.finish && item.finishAnimation);

        g.Do("call A17_Mandarin A17_Mandarin.VisitCourseList");
        Assert.True(g.Until(() => m.charactersWindow.activeSelf));
        Assert.Equal(new[] { "家", "人" }, m.boxlist.Where(b => b.gameObject.activeSelf).Select(b => b.mainchar.text));
        g.Do("call A17_Mandarin A17_Mandarin.CharWindowExitButton");
        // Leaving from homework mode fades out before loading MainLobby, so the check polls for up
        // to 3 seconds.
        g.Do("call A17_Mandarin A17_Mandarin.SelectListExit");
        Assert.True(g.Until(() => Game.Lines.Contains("scene MainLobby"), 3f));
    }

    [Fact]
    public void Job20_Demo_LessonList_PickersPagingAndVoice()
    {
        using var g = Open("A17_Demo");
        var d = g.Get<A17_Demo>();
        Assert.Equal(new[] { "第一課、開學了", "第二課、我的家" }, Bars(d.classBars));
        g.Do("call A17_Demo A17_Demo.ChangeSelect 2");
        g.Do("call A17_Demo A17_Demo.ChangePage 1");
        Assert.Equal(new[] { "第五課、動物" }, Bars(d.classBars));
        // Type 3 leaves no lessons, and its picker slot 2 shows typeImages[5].
        g.Do("call A17_Demo A17_Demo.ChangeSelectType 3");
        Assert.Empty(Bars(d.classBars));
        Assert.Equal("typeImages[5]", d.typeDisplay[2].sprite.name);
        g.Do("call A17_Demo A17_Demo.PlayVoice hello");
        Assert.Equal("sound voicePlayer: hello", Game.Lines.Last());
    }

    [Fact]
    public void Job19_Rules_ProfileGradeAndPublisher_PreSchoolFallsBackTo1st()
    {
        using (var g = Open("Scenes_A17", year: 5, teaching: "20000"))
        {
            var m = g.Get<A17_Mandarin>();
            // Year 5 with "20000" opens at type 3, grade 2, where the catalogue has no lessons.
            Assert.Equal((3, 2), (m.type, m.grade));
            Assert.Empty(Bars(m.classBars));
        }
        using (var g = Open("Scenes_A17", year: 2, teaching: "20000"))
        {
            var m = g.Get<A17_Mandarin>();
            // Year 2 falls back to type 1, grade 1, whose first page holds two lessons.
            Assert.Equal((1, 1), (m.type, m.grade));
            Assert.Equal(2, Bars(m.classBars).Length);
        }
    }

    [Fact]
    public void Job19_Rules_InputWaitsForTheFade_AndPagingOnlyOnTheLessonList()
    {
        using var g = Open("Scenes_A17", wait: 0.1f);
        var m = g.Get<A17_Mandarin>();
        g.Do("call classBars[0] A17Item_ClassBar.VisitClass");
        // The click before the fade ends is ignored, so the lesson page stays closed.
        Assert.False(m.listpage.activeSelf);
        g.Wait(1.1f);
        Assert.False(m.fade.gameObject.activeSelf);
        g.Do("call classBars[1] A17Item_ClassBar.VisitClass");
        // Visiting a lesson adds a saved usage record whose end joins the lesson's titles with
        // slashes.
        Assert.Contains(UpdateUsageHistoryRecords(), r => r.EndsWith("小學館/國語館/我的家/一年級上/翰林"));
        g.Do("call A17_Mandarin A17_Mandarin.ChangeSelect 2");
        g.Do("call A17_Mandarin A17_Mandarin.ChangePage 1");
        Assert.Equal("第一課、春天", Bars(m.classBars)[0]); // the grade changes, but the page stays while the lesson page is open
    }

    static System.Collections.Generic.List<string> UpdateUsageHistoryRecords()
    {
        // Reads the usage history through the SaveGame stub, getting a new UsageHistory when
        // nothing has been saved.
        return BayatGames.SaveGameFree.SaveGame.Load<UpdateUsageHistory.UsageHistory>("UsageHistory", new UpdateUsageHistory.UsageHistory()).records;
    }

    [Fact]
    public void Job19_Rules_AFailedWordDownloadLeavesTheRowWithoutItsVoiceButton()
    {
        using var g = Open("Scenes_A17", server: false);
        var m = OpenCharacter(g, 0);
        // Without the server the word download fails, yet the row still shows 上; only its voice
        // button stays hidden.
        Assert.Contains(Game.Lines, l => l.StartsWith("Failed to load MP3"));
        Assert.Equal("上", m.ex_char[0].maintext.text);
        Assert.False(m.ex_osbtn[0].activeSelf);
    }
}
