// Jobs 13-18, 21-24, 27-29, 35, 38, 39, 42, 43: the hall menus and lesson menus.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// Tests for the hall and lesson-menu scenes. They start without a server, with the catalogue
/// loaded, and check scene changes, homework saves and video routing through sprite names,
/// output-log lines and static fields.
/// </summary>
public class HallTests
{
    /// <summary>A fresh start with the catalogue copied from the four BuildData assets, as a licence pass does.</summary>
    static Game Open(string key, float wait = 1f)
    {
        var g = new Game(server: false);
        Catalogue();
        g.Open(key);
        g.Wait(wait);
        return g;
    }
    /// <summary>
    /// Each call reassigns the four catalogue fields from the assets, discarding any list a
    /// previous test trimmed.
    /// </summary>
    public static void Catalogue()
    {
        MainData.data_class = Assets.Load<BuildData_ClassContent>("BuildData_ClassContent").data_class;
        MainData.data_groups = Assets.Load<BuildData_CourseGroup>("BuildData_CourseGroup").data_groups;
        MainData.data_titlelist = Assets.Load<BuildData_ListTitle>("BuildData_ListTitle").listTitles;
        MainData.data_gamelist = Assets.Load<BuildData_GameList>("BuildData_GameList").gameList;
    }
    /// <summary>
    /// Returns null when the renderer has no sprite. That is how blank slots are detected.
    /// </summary>
    static string Sprite(string obj) { return Game.Find(obj).GetComponent<SpriteRenderer>().sprite?.name; }
    static bool Saved(string id) { MainData.savedata = null; return MainData.SearchHomework(id); }   // read back from the save

    [Fact]
    public void Job13_Elementary_OpenButtonLoadsItsHall_LockedButtonIsRefused()
    {
        using var g = Open("Scenes_A09");
        // The hall has six buttons plus looping copies.
        Assert.Equal(6 + 2 * 3, g.Get<A09_Elementary>().ClassBtn.Count);   // looping: 3 copies at each end
        g.Do("press ClassBtn_5");
        g.Wait(1f);
        Assert.Contains("scene Scenes_A22", Game.Lines);   // the exam
        // The scene is loaded directly so that classBtnActive can be changed before the Wait runs
        // its first frame.
        Runtime.LoadScene("Scenes_A09");   // the hall again, its math button locked before the first frame
        g.Get<A09_Elementary>().classBtnActive[1] = false;
        g.Wait(1f);
        g.Do("press ClassBtn_1");
        g.Wait(1f);
        // The locked math button must neither load its hall nor keep its normal sprite.
        Assert.DoesNotContain("scene Scenes_A18", Game.Lines);
        Assert.Equal("ClassBtnSpr_Lock[1]", Game.Find("ClassBtn_1").GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void Job14_Nursery_ButtonLoadsUnitList_LeaveGoesToLobby()
    {
        using var g = Open("Scenes_A10");
        g.Do("call A10_NurserySchool A10_NurserySchool.GoScene 0");
        g.Wait(1f);
        Assert.Contains("scene Scenes_A28", Game.Lines);
        // This return is needed before LeaveScenes, because the test first went into the unit
        // list.
        g.Do("call code A28_Lobby.changeToMainLobby");   // the unit list's way back to the hall
        g.Wait(0.5f);
        g.Do("call A10_NurserySchool A10_NurserySchool.LeaveScenes");
        g.Wait(1f);
        Assert.Equal("scene MainLobby", Game.Lines.Last(l => l.StartsWith("scene ")));
    }

    [Fact]
    public void Job15_English_ButtonsReachA43ToA52()
    {
        using var g = Open("Scenes_A11");
        g.Do("call A11_English A11_English.GoScene 4");
        g.Wait(1f);
        Assert.Contains("scene Scenes_A47", Game.Lines);
        // The static remembers which button was used to leave the hall.
        Assert.Equal(4, A11_English.classBtnStartMoveValues);
    }

    [Fact]
    public void Job16_17_SpriteLobbyAndA12_Exit()
    {
        // Each scene gets its own Game in a using block, so statics and the folder are reset
        // between the two.
        using (var g = Open("A11LobbyCode"))
        {
            g.Do("call A11LobbyCode A11LobbyCode.goMainLobby");
            g.Wait(0.2f);
            Assert.Contains("scene MainLobby", Game.Lines);
        }
        using (var g = Open("Scenes_A12"))
        {
            g.Do("call A12_LobbyCode A12_LobbyCode.exitScenes ExitBtn");
            g.Wait(0.3f);
            // The fade flag is set 0.3 s after the exit call, and the lobby loads only after a
            // further 0.5 s.
            Assert.True(g.Get<A12_LobbyCode>().blackImage.GetBool("black"));
            g.Wait(0.5f);
            Assert.Contains("scene MainLobby", Game.Lines);
        }
    }

    [Fact]
    public void Job18_AmusementPark_PagesOfFour_NoG160_EnterGame_PageKept_Exit()
    {
        var games = Assets.Load<BuildData_GameList>("BuildData_GameList").gameList[0].games;
        using var g = Open("Scenes_A13");
        Assert.Equal(games[0], Sprite("GamePic[0]"));
        var shown = new System.Collections.Generic.List<string>();   // page by page, the pictures the park offers: no g160 (job 55, a dead end)
        // This walks five pages and collects the picture of every shown frame.
        for (int page = 0; page < 5; page++)
        {
            shown.AddRange(Enumerable.Range(0, 4).Where(i => Game.Shown("GameFrame[" + i + "]")).Select(i => Sprite("GamePic[" + i + "]")));
            g.Do("call A13_AmusementPark A13_AmusementPark.NextPage");
        }
        Assert.DoesNotContain("g160", shown);
        g.Do("call A13_AmusementPark A13_AmusementPark.LastPage");
        // The last page starts with games[16] and shows two slots.
        Assert.Equal(games[16], Sprite("GamePic[0]"));
        Assert.False(Game.Shown("GameFrame[2]") || Game.Shown("GamePic[2]"));   // 18 games: the last page has 2
        g.Do("call A13_AmusementPark A13_AmusementPark.PreviousPage");
        // PreviousPage then slot 1 targets games[13], so that page starts at games[12]. That is
        // the same picture the reopened park shows first, so the page is kept.
        g.Do("call A13_AmusementPark A13_AmusementPark.EnterPlayGame 1");
        Assert.Equal(games[13], g.Get<A13_AmusementPark>().ChangeS.ScenesID);   // the game's own scene is another issue's
        g.Open("Scenes_A13"); g.Wait(1f);
        Assert.Equal(games[12], Sprite("GamePic[0]"));
        g.Do("call A13_AmusementPark A13_AmusementPark.Exit_GameLobby");
        Assert.Equal("MainLobby", g.Get<A13_AmusementPark>().ChangeS.ScenesID);
    }

    [Fact]
    public void Job18_AmusementPark_FewerGamesThanPictures_PageStillOpens()
    {
        using var g = new Game(server: false);
        Catalogue();
        var games = MainData.data_gamelist[0].games.Take(3).ToList();
        // The list is cut to three before g.Open, so the scene builds its first page with one
        // empty slot.
        MainData.data_gamelist[0].games = games;   // three games, four picture slots
        g.Open("Scenes_A13");
        g.Wait(1.5f);
        Assert.Equal(games[2], Sprite("GamePic[2]"));
        Assert.False(Game.Shown("GameFrame[3]"));
        // The curtain is checked because an empty slot must not stop the fade-in from finishing.
        Assert.False(g.Get<A13_AmusementPark>().Curtain.enabled);   // the fade-in ended
        g.Do("call A13_AmusementPark A13_AmusementPark.EnterPlayGame 1");
        Assert.Equal(games[1], g.Get<A13_AmusementPark>().ChangeS.ScenesID);
    }

    [Fact]
    public void Job21_Math_LessonsFourAPage_HomeworkSaved_VideoRecordsAndLoads()
    {
        using var g = Open("Scenes_A18");
        var h = g.Get<A18_MatheMatics>();
        Assert.Equal("一、數到10", h.ClassText[0].text);
        g.Do("call A18_MatheMatics A18_MatheMatics.TurnPage TurnRight");
        // After one TurnRight, the first text is lesson five, so pages hold four lessons.
        Assert.Equal("五、10以內的加法", h.ClassText[0].text);
        Assert.False(h.ClassBtn[1].activeSelf);
        g.Do("press HomeworkBtn[1]");   // hidden with its empty slot: no answer
        g.Do("press HomeworkBtn[0]");
        Assert.True(Saved("2005"));
        // The homework record stores the hall's name as lastname.
        Assert.Equal("數學館", MainData.savedata.homeworkLists[0].items[0].lastname);
        g.Do("call A18_MatheMatics A18_MatheMatics.PlayVideo ClassBtn[0]");
        g.Wait(1f);
        // PlayVideo sets the static video id and the scene to return to.
        Assert.Equal(("2005", "Scenes_A18"), (VideoScene.playVideoID, VideoScene.exitScenesID));
    }

    [Fact]
    public void Jobs21_24_Pickers_EveryGradeAndPublisherShowsItsOwnLessons()
    {
        // Each tuple gives the hall, the subject digit, and the first grade index it offers.
        // Natural science starts at 5, as its own test also expects.
        foreach (var (hall, subject, first) in new[] { ("A18_MatheMatics", 2, 1), ("A19_LifeStudies", 3, 1), ("A20_SocialStudies", 5, 1), ("A21_NaturalScienence", 4, 5) })
        {
            // Each hall gets its own Game, disposed at the end of its iteration.
            using var g = Open("Scenes_" + hall.Substring(0, 3));
            void C(string r) => g.Do("call " + hall + " " + hall + "." + r);
            for (int half = first; half <= 12; half++)
                for (int type = 1; type <= 3; type++)
                {
                    // The page is turned right and then back to the front, so the check reads the
                    // first page for this grade and type.
                    C("ChooseGrade " + half);
                    C("ChangeType " + type);
                    C("TurnPage TurnRight");
                    C("TurnPage FrontPage");
                    // Builds the catalogue code "p" + subject + type + two-digit half. For
                    // example, math, type 1, half 1 gives "p2101".
                    var code = "p" + subject + type + half.ToString("00");
                    Assert.Equal(MainData.GetTitleList(code)[0], Game.Find("ClassText[0]").GetComponent<TMPro.TMP_Text>().text);
                    Assert.Equal(MainData.GetCourseGroup(code)[0], Game.Find("ClassBtn[0]").GetComponent<PlayVideo>().videoID);
                    // The grade sprite index is half − 1.
                    Assert.Equal("GradeTextSpr[" + (half - 1) + "]", Game.Find("GradeText").GetComponent<Image>().sprite.name);
                }
            Assert.DoesNotContain("查無資料", Game.Lines);
        }
    }

    [Fact]
    public void Jobs21_22_GradeWithoutLessons_ShowsNone_HallSetForAnotherSubject_RecordsThatHall()
    {
        // Each missing code is the one the previous test builds for grade 2 with type 1.
        foreach (var (hall, missing, subject, name) in new[] { ("A18_MatheMatics", "p2102", 3, "生活館"), ("A19_LifeStudies", "p3102", 2, "數學館"), ("A20_SocialStudies", "p5102", 3, "生活館") })
        {
            using var g = Open("Scenes_" + hall.Substring(0, 3));
            void C(string r) => g.Do("call " + hall + " " + hall + "." + r);
            // The catalogue is trimmed after the scene opened, so only the following ChooseGrade
            // sees it.
            MainData.data_groups = MainData.data_groups.Where(c => c.ID != missing).ToList();   // a catalogue without this grade
            C("ChooseGrade 2");
            C("TurnPage FrontPage");
            Assert.False(Game.Find("ClassBtn[0]").activeSelf);
            // dynamic binds the public subject field at run time, because each hall is a different
            // type.
            dynamic h = Object.FindObjectsOfType<MonoBehaviour>().First(c => c.GetType().Name == hall);
            h.subject = subject;   // the scene's inspector subject
            // Start is called again so the hall takes the changed subject before the video is
            // played.
            C("Start");
            C("PlayVideo ClassBtn[0]");
            var usage = BayatGames.SaveGameFree.SaveGame.Load<UpdateUsageHistory.UsageHistory>("UsageHistory", null);
            // The usage record names the hall of the set subject, not the scene's own hall.
            Assert.Contains(" 小學館/" + name + "/", usage.records.Last());
        }
    }

    [Fact]
    public void Job22_LifeStudies_NoContentLessonRefusesHomework()
    {
        using var g = Open("Scenes_A19");
        g.Do("call A19_LifeStudies A19_LifeStudies.ClickHomeworkBtn 2");
        // Lesson 2 has no content, so its homework is refused. Lesson 1 is accepted.
        Assert.False(Saved("3003"));
        g.Do("call A19_LifeStudies A19_LifeStudies.ClickHomeworkBtn 1");
        Assert.True(Saved("3002"));
    }

    [Fact]
    public void Job23_Social_HomeworkToggleOffAgain_LeaveGoesToElementaryHall()
    {
        using var g = Open("Scenes_A20");
        g.Do("call A20_SocialStudies A20_SocialStudies.ClickHomeworkBtn 0");
        Assert.True(Saved("5001"));
        // A second click on the same homework button removes the saved entry.
        g.Do("call A20_SocialStudies A20_SocialStudies.ClickHomeworkBtn 0");
        Assert.False(Saved("5001"));
        g.Do("call A20_SocialStudies A20_SocialStudies.LeaveScene");
        g.Wait(1f);
        Assert.Contains("scene Scenes_A09", Game.Lines);
    }

    [Fact]
    public void Job24_Nature_GradesFromThird_VideoRecordsVisit()
    {
        using var g = Open("Scenes_A21");
        Assert.Equal(5, A21_NaturalScienence.gradeIndex);
        // GradeBtn3 is hidden because this hall starts from grade index 5.
        Assert.False(Game.Find("GradeBtn3").activeSelf);
        g.Do("call A21_NaturalScienence A21_NaturalScienence.ClickHomeworkBtn 1");
        Assert.True(Saved("4012"));
        g.Do("call A21_NaturalScienence A21_NaturalScienence.PlayVideo ClassBtn[0]");
        g.Wait(1f);
        Assert.Equal(("4011", "Scenes_A21"), (VideoScene.playVideoID, VideoScene.exitScenesID));
        var usage = BayatGames.SaveGameFree.SaveGame.Load<UpdateUsageHistory.UsageHistory>("UsageHistory", null);
        // The last usage record ends with the visited course path.
        Assert.EndsWith("小學館/自然館/植物的身體/三年級上/翰林", usage.records.Last());
    }

    [Fact]
    public void Job27_TextPage_PagingHomeworkVideo_AndNoDataState()
    {
        using var g = Open("braranoTextPage");
        var t = g.Get<braranoTextPage>();
        Assert.Equal("一、數到10", t.TextsShow[0].text);
        g.Do("call code braranoTextPage.nextPage 1");
        Assert.Equal("五、10以內的加法", t.TextsShow[0].text);
        // On the second page, the slot object named "1" is hidden.
        Assert.False(Game.Find("1").activeSelf);
        g.Do("call code braranoTextPage.homeworkSave homeworkSr[0]");
        Assert.True(Saved("2005"));
        MainData.data_groups = MainData.data_groups.Where(c => c.ID != "p2301").ToList();   // a catalogue without p2301
        // With p2301 gone, book 3 shows every TextsNo object.
        g.Do("call code braranoTextPage.changeBookCode 3");
        Assert.True(t.TextsNo.All(x => x.activeSelf));
        g.Do("call code braranoTextPage.changeBookCode 1");
        g.Do("call braranoBlackImgae braranoBlackImgae.endBlackGoVideoUseText 1");
        g.Wait(1f);
        Assert.Equal("2002", VideoScene.playVideoID);
        // The static flag tells the text page that it is being reopened after a video.
        Assert.True(braranoTextPage.isComeBackFromVideo);
    }

    [Fact]
    public void Job28_A28Units_PagingHomeworkKeys_GameAndVideoRoutes()
    {
        using var g = Open("Scenes_A28");
        Assert.Equal("3968", Sprite("showSr[0]"));
        g.Do("call code braranoAudioControl.playUnitOs 1");
        Assert.Equal("A28OS02", g.Get<braranoAudioControl>().mainAudioPlayer.clip.name);
        g.Do("call code braranoPage2.nextPage 1");
        Assert.Equal("4056", Sprite("showSr[0]"));
        g.Do("call code braranoPage2.homeworkSave showSr[0]/homework");
        // The homework key joins the course id and its target scene, "4056" + "A28_4056".
        Assert.True(Saved("4056A28_4056"));
        var route = g.Get<braranoBlackImgae>().GetComponent<ChangeScenes>();
        g.Do("call braranoBlackImgae braranoBlackImgae.endBlackGoVideo showSr[0]");
        g.Wait(1f);
        Assert.Equal("A28_4056", route.ScenesID);
        // playerPageSave keeps page 1, so reopening the scene shows 4056 again.
        Assert.Equal(1, braranoPage2.playerPageSave);

        g.Open("Scenes_A28"); g.Wait(1f);
        Assert.Equal("4056", Sprite("showSr[0]"));   // back on the same page
        g.Do("call code braranoPage2.changeUnit 1");
        g.Do("call code braranoPage2.homeworkSave showSr[1]/homework");
        // In unit 1 the homework key carries "video", while the video id carries "A28".
        Assert.True(Saved("6002video"));
        g.Do("call braranoBlackImgae braranoBlackImgae.endBlackGoVideo showSr[0]");
        Assert.Equal("6001A28", A28_VideoScene.playVideoID);
    }

    [Fact]
    public void Job28_AUnitWithoutData_ACourseWithoutRecord_AndNoTitle_LeaveTheOtherUnitsWhole()
    {
        using var g = new Game(server: false);
        Catalogue();
        // Three data gaps are set up before and after g.Open to show that each unit is built on
        // its own.
        MainData.data_groups = MainData.data_groups.Where(c => c.ID != "A28b").ToList();   // A28b not downloaded
        MainData.data_class = MainData.data_class.Where(c => c.Id != "6012").ToList();     // an A28c course without its record
        g.Open("Scenes_A28"); g.Wait(1f);
        // The title renderer is removed after the scene opened, so only changeUnit meets the null.
        g.Get<braranoPage2>().units[3].unitTitleSR = null;   // A28d has no title renderer
        g.Do("call code braranoPage2.changeUnit 3");
        Assert.Equal("6021", Sprite("showSr[0]"));
        g.Do("call code braranoPage2.changeUnit 1");
        Assert.Null(Sprite("showSr[0]"));   // the unit without data shows blank slots
        g.Do("call code braranoPage2.changeUnit 2");
        g.Do("call code braranoPage2.homeworkSave showSr[1]/homework");
        // The course without a record still saves homework and plays its video.
        Assert.True(Saved("6012video"));
        g.Do("call braranoBlackImgae braranoBlackImgae.endBlackGoVideo showSr[1]");
        Assert.Equal("6012A28", A28_VideoScene.playVideoID);
    }

    [Fact]
    public void Job29_A30Titles_List_MaskedLaterPage_VideoAndExit()
    {
        using var g = Open("Scenes_A30");
        Assert.Equal("A30_Logo", Sprite("Logo"));
        g.Do("call code braranoPage2.homeworkSave showSr[2]/homework");
        Assert.True(Saved("6203"));
        // A page number past the end still lands on a page, here one showing 6205 with its first
        // mask on.
        g.Do("call code braranoPage2.nextPage 99");
        Assert.Equal("6205", Sprite("showSr[0]"));
        Assert.True(Game.Find("ButMask[0]").activeSelf);
        g.Do("call code braranoPage2.nextPage 0");
        g.Do("call braranoBlackImgae braranoBlackImgae.endBlackGoVideo showSr[1]");
        g.Wait(1f);
        Assert.Equal(("6202", "Scenes_A30"), (VideoScene.playVideoID, VideoScene.exitScenesID));
        g.Open("Scenes_A30"); g.Wait(1f);
        g.Do("call braranoBlackImgae braranoBlackImgae.endBlack ExitBtn");
        g.Wait(1f);
        Assert.Contains("scene Scenes_A10", Game.Lines);
        // Leaving through ExitBtn clears isBackFromVideo.
        Assert.False(braranoPage2.isBackFromVideo);
    }

    [Fact]
    public void Job35_ArtCoffeeCup_ModesPagingHomeworkVideos()
    {
        using var g = Open("Scenes_A33");
        var a = g.Get<A33_ArtCoffeeCup>();
        Assert.Equal("01/02", a.PageText.text);
        g.Do("call A33_ArtCoffeeCup A33_ArtCoffeeCup.ClickHomeworkBtn 0");
        Assert.True(Saved("7001"));
        g.Do("call A33_ArtCoffeeCup A33_ArtCoffeeCup.TurnPage TurnRight");
        // On page two, the first lesson slot is masked.
        Assert.True(a.ClassMask[0].activeSelf);
        g.Do("call A33_ArtCoffeeCup A33_ArtCoffeeCup.ChooseMod 1");
        g.Do("call A33_ArtCoffeeCup A33_ArtCoffeeCup.TurnPage FrontPage");
        Assert.False(a.HomeworkBtn[0].transform.parent.gameObject.activeSelf);
        g.Do("call A33_ArtCoffeeCup A33_ArtCoffeeCup.EnterVideoScene 1");
        // Mode 1 makes slot 1 lead to video 7012 with 7 steps.
        Assert.Equal(("7012", 7), (A33_VideoScene.playVideoID, A33_VideoScene.stepCount));

        g.Open("Scenes_A33"); g.Wait(1f);
        // mod is a static, so it survives the scene reload inside the same Game. Only a new Game
        // restores it.
        Assert.Equal(1, A33_ArtCoffeeCup.mod);
        g.Do("call A33_ArtCoffeeCup A33_ArtCoffeeCup.ChooseMod 0");
        g.Do("call A33_ArtCoffeeCup A33_ArtCoffeeCup.TurnPage FrontPage");   // the mode buttons redraw through TurnPage
        g.Do("call A33_ArtCoffeeCup A33_ArtCoffeeCup.EnterVideoScene 0");
        g.Wait(1f);
        Assert.Equal(("7001", "Scenes_A33"), (VideoScene.playVideoID, VideoScene.exitScenesID));
    }

    [Fact]
    public void Job38_Letters_GroupsPagesHomeworkPlayExit()
    {
        using var g = Open("Scenes_A43");
        Assert.Equal("8001", Sprite("MenuPic[0]"));
        g.Do("call A43_LetterStudy A43_LetterStudy.EnterHomeWork 0");
        Assert.True(Saved("8001"));
        g.Do("call A43_LetterStudy A43_LetterStudy.ChooseMenu 1");
        Assert.Equal("8011", Sprite("MenuPic[0]"));
        g.Do("call A43_LetterStudy A43_LetterStudy.NextPage");
        Assert.True(Game.Find("ButMask[0]").activeSelf);
        Assert.False(Game.Find("MenuFrame[1]").activeSelf);
        g.Do("call A43_LetterStudy A43_LetterStudy.EnterPlay 0");
        // Menu 1, second page: slot 0 plays 8015, and ChangeS routes to VideoScene.
        Assert.Equal(("8015", "Scenes_A43", "VideoScene"), (VideoScene.playVideoID, VideoScene.exitScenesID, g.Get<A43_LetterStudy>().ChangeS.ScenesID));
    }

    [Fact]
    public void Job39_Words_GroupARoutesToItsScene_GroupBToTheVideo()
    {
        using var g = Open("Scenes_A44");
        g.Do("call A44_WordLearning A44_WordLearning.EnterHomeWork 1");
        Assert.True(Saved("8102A44a"));
        g.Do("call A44_WordLearning A44_WordLearning.ChooseMenu 1");
        g.Do("call A44_WordLearning A44_WordLearning.EnterHomeWork 1");
        Assert.True(Saved("8112A44"));
        g.Do("call A44_WordLearning A44_WordLearning.EnterPlay 0");
        // Group B slots set the A44 video id and route to the video scene.
        Assert.Equal(("8111A44", "Scenes_A44_Video"), (A44_VideoScene.playVideoID, g.Get<A44_WordLearning>().ChangeS.ScenesID));
        g.Open("Scenes_A44"); g.Wait(1f);
        g.Do("call A44_WordLearning A44_WordLearning.ChooseMenu 0");
        g.Do("call A44_WordLearning A44_WordLearning.EnterPlay 2");
        Assert.Equal("A44_8103", g.Get<A44_WordLearning>().ChangeS.ScenesID);
        // Until runs the runtime for up to 2 s until the group A slot's own scene is active.
        Assert.True(g.Until(() => Runtime.ActiveScene == "A44_8103", 2f));
    }

    [Fact]
    public void Job42_SharedEnglishMenu_ListHomeworkPlayAndExit()
    {
        using var g = Open("Scenes_A47");
        Assert.Equal("8471", Sprite("MenuPic[0]"));
        g.Do("call English_Menu English_Menu.EnterHomeWork 3");
        Assert.True(Saved("8474"));
        g.Do("call English_Menu English_Menu.EnterPlay 3");
        Assert.Equal(("8474", "Scenes_A47"), (VideoScene.playVideoID, VideoScene.exitScenesID));
        g.Open("Scenes_A47"); g.Wait(1f);
        g.Do("call English_Menu English_Menu.Exit_Menu");
        g.Wait(1f);
        Assert.Contains("scene Scenes_A11", Game.Lines);
    }

    [Fact]
    public void Jobs38_39_42_GroupOfThreeLessons_ShowsThemAndFadesIn()
    {
        foreach (var (scene, group) in new[] { ("Scenes_A43", "A43a"), ("Scenes_A44", "A44a"), ("Scenes_A47", "A47") })
        {
            using var g = new Game(server: false);
            Catalogue();
            // The list from GetCourseGroup is trimmed in place before g.Open, removing indexes 3
            // and 4 and leaving three lessons. Catalogue reloads it for each Game.
            MainData.GetCourseGroup(group).RemoveRange(3, 2);
            g.Open(scene);
            g.Wait(1f);
            // The third frame shows and the fourth stays hidden, and the curtain still ends
            // disabled.
            Assert.Equal((true, false), (Game.Shown("MenuFrame[2]"), Game.Shown("MenuFrame[3]")));
            Assert.False(Game.Find("Curtain").GetComponent<Image>().enabled);
        }
    }

    [Fact]
    public void Job43_Phonics_MenusFromInspectorList_HomeworkAndEnter()
    {
        using var g = Open("Scenes_A45");
        Assert.Equal("8451", Sprite("MenuPic[0]"));
        g.Do("call A45_natureMenu A45_natureMenu.EnterHomeWork 0");
        Assert.True(Saved("8451A45"));
        g.Do("call A45_natureMenu A45_natureMenu.ChooseMenu 1");
        g.Do("call A45_natureMenu A45_natureMenu.EnterPlay 1");
        // EnterPlay on menu 1 sets the static title name read by the control scene.
        Assert.Equal(("8552", "Scenes_A45_Control"), (A45_natureMenu.A45_TitleName, g.Get<A45_natureMenu>().ChangeS.ScenesID));
        Assert.True(g.Until(() => Runtime.ActiveScene == "Scenes_A45_Control", 2f));
        g.Wait(1f);
        g.Do("call A45_natureControl A45_natureControl.Exit_Menu");
        // Leaving the control scene returns to the menu that was open, menu 1, whose first picture
        // is 8551.
        Assert.True(g.Until(() => Runtime.ActiveScene == "Scenes_A45", 2f));   // back on menu 1
        g.Wait(1f);
        Assert.Equal("8551", Sprite("MenuPic[0]"));
        g.Do("call A45_natureMenu A45_natureMenu.Exit_Menu");
        g.Wait(1f);
        Assert.Contains("scene Scenes_A11", Game.Lines);
    }
}
