// Jobs 4-12: the main lobby (MainLobby with its HomeWork panel, Audio, ChangeScenes, A36_RestEyes, CheckMainData).
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

/// <summary>
/// Each test builds a fresh Game, sets static SystemData and MainData state, opens "MainLobby",
/// then moves simulated time on with Wait or Until and acts through command strings passed to g.Do.
/// The tests then check panels, save data and Game.Lines, where the harness logs lines such as
/// scene loads.
/// </summary>
public class LobbyTests
{
    /// <summary>Opens the lobby past the licence check; with toRoles, closes the announcement and waits for the profile list.</summary>
    static MainLobby Lobby(Game g, bool toRoles = true)
    {
        // This has to be set before Open. Job4_StartChecks_UnlicensedQuitsAtOnce leaves it unset,
        // and there the lobby asks to quit as soon as it opens.
        SystemData.deviceCheckState = -1;
        g.Open("MainLobby");
        // Job4_StartChecks_LoadingWaitThenAnnouncementThenClose shows the loading clone still up
        // at 2.5 s and gone, with the announcement open, by 3.5 s. So 3.5 s is the first point at
        // which the announcement can be closed.
        g.Wait(3.5f);
        // Closing the announcement is what leads on to the profile list, and the 1.5 s wait lets
        // that panel come up before the caller checks RoleChoose.
        if (toRoles) { g.Do("call MainLobby MainLobby.CloseAnnounce"); g.Wait(1.5f); }
        // The lobby is fetched after the waits, so callers read its panels as they stand once the
        // intro has finished.
        return g.Get<MainLobby>();
    }
    /// <summary>A licensed install (useLimit set, not passed), so the lobby skips the content download.</summary>
    static void Licensed() { SystemData.useLimit = "20991231"; HallTests.Catalogue(); }   // a licence pass also copies the catalogue
    /// <summary>A restart of the app: statics as at launch, the same save folder.</summary>
    static void Restart() { var keep = Settings.DataPath; new Game(server: false); Settings.DataPath = keep; }
    /// <summary>
    /// This is true if any logged line reads "scene " plus the key. It shows that a load of that
    /// scene was asked for at some point in Game.Lines, not that the scene is the active one now.
    /// </summary>
    static bool Scene(string key) { return Game.Lines.Contains("scene " + key); }

    /// <summary>
    /// No licence state is set here, so opening the lobby ends the app before any announcement
    /// appears.
    /// </summary>
    [Fact]
    public void Job4_StartChecks_UnlicensedQuitsAtOnce()
    {
        using var g = new Game();
        g.Open("MainLobby");
        Assert.True(Runtime.QuitRequested);
        Assert.False(Game.Shown("Announce"));
    }

    /// <summary>
    /// This traces the intro timing. At 2.5 s the mask and loading clone are still shown. One
    /// second later the clone is destroyed and the announcement carries server_post. Closing it
    /// hides the panel without asking to quit.
    /// </summary>
    [Fact]
    public void Job4_StartChecks_LoadingWaitThenAnnouncementThenClose()
    {
        using var g = new Game();
        SystemData.server_post = "今日公告";
        SystemData.deviceCheckState = -1;
        g.Open("MainLobby");
        g.Wait(2.5f);
        Assert.True(Game.Shown("MainMask") && Game.Shown("A00_loading(Clone)"));
        Assert.False(Game.Shown("Announce"));
        g.Wait(1f);
        Assert.Null(Game.Find("A00_loading(Clone)"));
        var m = g.Get<MainLobby>();
        Assert.True(m.Announce.activeSelf);
        Assert.Equal("今日公告", m.AnnounceText.text);
        // The save loaded at start already holds a default first profile whose grade type is 0.
        Assert.Equal("A-Bao", MainData.savedata.usePlayerName[0]);
        Assert.Equal(0, MainData.savedata.useYearsType[0]);
        g.Do("call MainLobby MainLobby.CloseAnnounce");
        g.Wait(0.5f);
        Assert.False(m.Announce.activeSelf);
        Assert.False(Runtime.QuitRequested);
    }

    /// <summary>
    /// With demo_timeout set, both the announcement and the profile list stay hidden two seconds
    /// after the intro.
    /// </summary>
    [Fact]
    public void Job4_DemoTimeoutFreezesTheLobby()
    {
        using var g = new Game();
        SystemData.demo_timeout = true;
        var m = Lobby(g, toRoles: false);
        g.Wait(2f);
        Assert.False(m.Announce.activeSelf);
        Assert.False(m.RoleChoose.activeSelf);
    }

    /// <summary>
    /// Opening the lobby on a return from a hall runs CheckMainData. It puts the out-of-range grade
    /// 16 back to 0, rewrites the bad teaching string "0X000" as "00000", and logs which slots it
    /// corrected.
    /// </summary>
    [Fact]
    public void Job4_BackFromAHall_CheckMainDataRepairsTheSave()
    {
        using var g = new Game();
        Licensed();
        MainData.LoadAll();
        MainData.savedata.useYearsType[0] = 0;       // the first entry gave slot 0 a grade
        MainData.savedata.useYearsType[4] = 16;
        MainData.savedata.useTeachingType[2] = "0X000";
        // Clearing FirstFlag makes this opening count as a return rather than the first entry into
        // the lobby.
        MainLobby.FirstFlag = false;
        Lobby(g, toRoles: false);
        Assert.Equal(0, MainData.savedata.useYearsType[4]);
        Assert.Equal("00000", MainData.savedata.useTeachingType[2]);
        Assert.Contains("useTeachingType != N 0 1 2", Game.Lines);
    }

    /// <summary>
    /// In an unlicensed install with no play time, closing the announcement starts the resource
    /// download. The profile list only shows once every group has loaded, which is allowed up to 20
    /// s.
    /// </summary>
    [Fact]
    public void Job5_ResourceDownload_AllGroupsWithProgressThenProfiles()
    {
        using var g = new Game();
        var m = Lobby(g, toRoles: false);
        g.Do("call MainLobby MainLobby.CloseAnnounce");
        g.Wait(0.5f);
        Assert.True(m.ResourceLoading.activeSelf);
        Assert.True(g.Until(() => m.RoleChoose.activeSelf, 20f));
        Assert.Contains("Gname ==S01", Game.Lines);
        Assert.Contains("Gname ==A45a", Game.Lines);
        // With 15 groups, the bar shows 14 of 15 done when the last group starts, which is 93.3
        // percent, read here as 93.
        Assert.Equal(93, m.Percentage[1].value);   // the last of 15 groups starts at 14/15
        Assert.False(m.ResourceLoading.activeSelf);
        // The flag is raised once the download has finished.
        Assert.True(MainLobby.MainGameStart);
    }

    /// <summary>
    /// This covers three ways past the download: a licence, saved play time, or the skip button.
    /// Each case after the first is a fresh restart.
    /// </summary>
    [Fact]
    public void Job5_NoDownloadWhenLicensedOrPlayedOrSkipped()
    {
        using var g = new Game();
        Licensed();
        var m = Lobby(g);
        Assert.DoesNotContain("Gname ==S01", Game.Lines);
        Assert.True(m.RoleChoose.activeSelf);

        // Restart wipes useLimit, so from here the saved playtime of 2 alone has to stop the
        // download.
        Restart();
        SystemData.SaveTime(2);
        m = Lobby(g);
        Assert.DoesNotContain("Gname ==S01", Game.Lines);
        Assert.True(m.RoleChoose.activeSelf);

        Restart();
        // A saved playtime of 0 does not count as played, so the download prompt appears and
        // No_Load_Resource has to skip it.
        SystemData.SaveTime(0);
        m = Lobby(g, toRoles: false);
        g.Do("call MainLobby MainLobby.CloseAnnounce");
        g.Wait(0.5f);
        g.Do("call MainLobby MainLobby.No_Load_Resource");
        g.Wait(1f);
        Assert.True(m.RoleChoose.activeSelf);
        Assert.True(MainLobby.MainGameStart);
    }

    /// <summary>
    /// Choosing an empty slot changes nothing. Once the same slot holds a grade and a name,
    /// choosing it selects it, swaps the profile list for the theme view, and the choice is still
    /// there after a restart.
    /// </summary>
    [Fact]
    public void Job6_ProfileChoice_EmptySlotIgnored_ChosenSlotSaved()
    {
        using var g = new Game();
        Licensed();
        var m = Lobby(g);
        Assert.Equal("A-Bao", m.C_myText[0].text);
        Assert.True(m.Works[3].transform.GetChild(0).gameObject.activeSelf);   // "new user" on an empty slot
        g.Do("call MainLobby MainLobby.ChooseRolePlay 3");
        g.Wait(1f);
        Assert.Equal(0, MainData.usePlayer);
        Assert.True(m.RoleChoose.activeSelf);

        // Filling in only the in-memory grade and name is enough for slot 3 to be taken as a real
        // profile.
        MainData.savedata.useYearsType[3] = 5;
        MainData.savedata.usePlayerName[3] = "小華";
        g.Do("call MainLobby MainLobby.ChooseRolePlay 3");
        g.Wait(1f);
        Assert.Equal(3, MainData.usePlayer);
        Assert.False(m.RoleChoose.activeSelf);
        Assert.True(m.IntoTheme.activeSelf);

        // Licensed is called again because Restart puts all statics back as they were at launch.
        Restart();
        Licensed();
        Lobby(g);
        Assert.Equal(3, MainData.usePlayer);
        Assert.Equal("小華", MainData.GetNowUserName());
    }

    /// <summary>
    /// Editing a profile saves its name, grade and textbook versions. The teaching string changes
    /// with the grade, and everything reads back the same after a restart.
    /// </summary>
    [Fact]
    public void Job7_ProfileEdit_NameGradeVersionsSavedAndReadBack()
    {
        using var g = new Game();
        Licensed();
        var m = Lobby(g);
        g.Do("call MainLobby MainLobby.ChooseRSeting 1");
        g.Wait(1.5f);
        Assert.True(m.RoleSetting.activeSelf);
        g.Do("type S_Names 小明");
        g.Do("call MainLobby MainLobby.SaveSetingName");
        Assert.Equal(1, MainData.usePlayer);
        Assert.Equal(0, MainData.savedata.useYearsType[1]);
        Assert.Equal("NNNNN", MainData.savedata.useTeachingType[1]);   // below grade 4: no textbooks
        g.Do("call MainLobby MainLobby.ChooseGrade 6");
        Assert.Equal("000NN", MainData.savedata.useTeachingType[1]);   // grades 4-7: first three subjects
        g.Do("call MainLobby MainLobby.PressChangVersion 1");
        Assert.True(m.SetVerBoard.activeSelf);
        g.Do("call MainLobby MainLobby.SetSubject 2");
        Assert.False(m.SetVerBoard.activeSelf);
        // The sprite's index in its name follows the version picked with SetSubject, here 2.
        Assert.Equal("BookVerSr[2]", m.VerSionImage[1].sprite.name);
        g.Do("call MainLobby MainLobby.ChooseGrade 9");
        // The version picked at grade 6 for subject 1 is kept when the grade changes to 9.
        Assert.Equal("02N00", MainData.savedata.useTeachingType[1]);   // from grade 8: all but the third
        g.Do("call MainLobby MainLobby.CloseRoleSeting");
        g.Wait(1.5f);
        Assert.False(m.RoleSetting.activeSelf);
        Assert.True(m.RoleChoose.activeSelf);

        // After the restart, the name, the grade and the teaching string all come from the save
        // written by SaveSetingName.
        Restart();
        Licensed();
        m = Lobby(g);
        Assert.Equal(1, MainData.usePlayer);
        Assert.Equal("小明", m.C_myText[1].text);
        Assert.Equal(9, MainData.GetNowUserYear());
        Assert.Equal("02N00", MainData.savedata.useTeachingType[1]);
    }

    /// <summary>
    /// This opens the lobby as a licensed install and adds one homework item for each id. It then
    /// opens the panel and returns it.
    /// </summary>
    static HomeWork OpenHomework(Game g, params string[] ids)
    {
        Licensed();
        Lobby(g);
        // The course text of each item is "課" plus its id, and the tests compare the rows against
        // those strings.
        foreach (var id in ids) MainData.CreateHomework(id, "館" + id, "單元" + id, "課" + id);
        g.Do("call MainLobby MainLobby.ChooseHomeWork 0");
        g.Wait(1.5f);
        return g.Get<MainLobby>().myHomeWork;
    }

    /// <summary>
    /// Five items fill one page of four rows, newest first, plus a second page holding one row.
    /// After a deletion the rows close up. Playing an item hands its id and the way back to
    /// VideoScene, and returning shows it as done.
    /// </summary>
    [Fact]
    public void Job8_HomeworkList_PagesNewestFirst_Delete_OpenAndStampOnReturn()
    {
        using var g = new Game();
        var h = OpenHomework(g, "1001", "1002", "1003", "1004", "1005");
        Assert.True(h.gameObject.activeSelf);
        Assert.Equal(new[] { "課1005", "課1004", "課1003", "課1002" }, h.Course.Select(c => c.text));
        g.Do("call myHomeWork HomeWork.NextPage");
        Assert.Equal("課1001", h.Course[0].text);
        Assert.False(h.LessonObj[1].activeSelf);
        g.Do("call myHomeWork HomeWork.FirstPage");
        g.Do("call myHomeWork HomeWork.DeleteList 1");
        Assert.Equal(new[] { "課1005", "課1003", "課1002", "課1001" }, h.Course.Select(c => c.text));
        Assert.False(MainData.SearchHomework("1004"));

        // After the deletion, row 1 holds 1003.
        g.Do("call myHomeWork HomeWork.ClickPlayVideo 1");
        g.Wait(1f);
        Assert.True(Scene("VideoScene"));
        Assert.Equal("1003", VideoScene.playVideoID);
        Assert.Equal("MainLobby", VideoScene.exitScenesID);
        Assert.True(SystemData.homeworkSystem);

        MainData.SetHomeworkDone("1003");      // what the video scene does at its end
        // Loading exitScenesID stands for the video scene finishing and sending the player back to
        // the lobby.
        SceneManager.LoadScene(VideoScene.exitScenesID);
        g.Wait(3f);
        h = g.Get<MainLobby>().myHomeWork;
        // Back in the lobby, the done item shows its good mark without the stamp object,
        // HomeWorkFlag is cleared, and its finishAnimation is left false.
        Assert.True(h.GoodObj[1].activeSelf);
        Assert.False(h.StampObj[1].activeSelf);
        Assert.False(MainLobby.HomeWorkFlag);
        Assert.False(MainData.savedata.homeworkLists[0].items.Single(i => i.id == "1003").finishAnimation);
    }

    /// <summary>
    /// Rows start as 1003, 1002, 1001, 1000. The player leaves 1001 unfinished while 1000 is marked
    /// done from outside.
    /// </summary>
    [Fact]
    public void Job8_BackFromAnUnfinishedLesson_DeletesKeepTheStampOffOtherItems()
    {
        using var g = new Game();
        var h = OpenHomework(g, "1000", "1001", "1002", "1003");
        g.Do("call myHomeWork HomeWork.ClickPlayVideo 2");   // 1001, left unfinished
        g.Wait(1f);
        MainData.SetHomeworkDone("1000");      // finished elsewhere, its stamp still to come
        SceneManager.LoadScene(VideoScene.exitScenesID);
        g.Wait(3f);
        h = g.Get<MainLobby>().myHomeWork;
        g.Do("call myHomeWork HomeWork.DeleteList 0");   // 1003: 1001 moves up, 1000 takes its old place
        g.Wait(2.5f);
        // After the 2.5 s wait, 1000's finishAnimation is set, yet no row shows a stamp object.
        Assert.True(MainData.savedata.homeworkLists[0].items.Single(i => i.id == "1000").finishAnimation);
        Assert.DoesNotContain(h.StampObj, s => s.activeSelf);
        g.Do("call myHomeWork HomeWork.DeleteList 2");   // 1000
        g.Do("call myHomeWork HomeWork.DeleteList 1");   // 1001 itself, the last item
        g.Wait(0.5f);
        // Rows past the end of the list show empty course text.
        Assert.Equal(new[] { "課1002", "", "", "" }, h.Course.Select(c => c.text));
    }

    /// <summary>
    /// With five items the last page holds only 1001. Deleting it moves H_NowPage back to 0 and
    /// fills the first page again.
    /// </summary>
    [Fact]
    public void Job8_DeletingTheOnlyItemOfTheLastPageShowsThePageBefore()   // slip S9
    {
        using var g = new Game();
        var h = OpenHomework(g, "1001", "1002", "1003", "1004", "1005");
        g.Do("call myHomeWork HomeWork.LastPage");
        g.Do("call myHomeWork HomeWork.DeleteList 0");
        Assert.Equal(0, HomeWork.H_NowPage);
        Assert.Equal("課1005", h.Course[0].text);
        Assert.True(h.LessonObj[3].activeSelf);
    }

    /// <summary>
    /// Each case pairs an item id with the scene load the log must show after the item is played.
    /// Only these pairs are checked.
    /// </summary>
    [Theory]
    [InlineData("8101A44a", "A44_8101")]
    [InlineData("8111A44", "Scenes_A44_Video")]
    [InlineData("6301A45a", "Scenes_A45_Control")]
    [InlineData("10101A17", "Scenes_A17")]
    [InlineData("6001video", "Scenes_A28_Video")]
    public void Job8_TheItemIdPicksTheScene(string id, string scene)
    {
        using var g = new Game();
        OpenHomework(g, id);
        g.Do("call myHomeWork HomeWork.ClickPlayVideo 0");
        g.Wait(1f);
        Assert.True(Scene(scene));
    }

    /// <summary>
    /// With canPlayGames off in the saved system data, choosing 4 or 5 leaves button 0 selected and
    /// button 4 shows its lock. Choosing 2 hides IntoTheme at once and shows it again 3 s later,
    /// and GoToTopic loads Scenes_A11. In a new install with the park on, 4 leads to Scenes_A13.
    /// </summary>
    [Fact]
    public void Job9_Islands_TurnAndGo_Theme4NeedsGames_Theme5Locked()
    {
        using var g = new Game();
        Licensed();
        SystemData.savedata = new SystemData.SaveData { canPlayGames = false };   // the park switched off
        SystemData.SaveSystem();
        // Clearing the in-memory copy makes the lobby read the system data from the file written
        // just above.
        SystemData.savedata = null;
        var m = Lobby(g);
        g.Do("call MainLobby MainLobby.CloseRole");
        g.Wait(1f);
        g.Do("call MainLobby MainLobby.ChooseTheme 4");
        g.Do("call MainLobby MainLobby.ChooseTheme 5");
        Assert.True(m.ThemeBtn[0].transform.GetChild(0).gameObject.activeSelf);
        Assert.True(m.ThemeBtn[4].transform.GetChild(1).gameObject.activeSelf);   // locked
        Assert.All(m.ThemeBtn.Take(4), t => Assert.False(t.transform.GetChild(1).gameObject.activeSelf));   // islands 0-3 show no lock
        g.Do("call MainLobby MainLobby.ChooseTheme 2");
        Assert.False(m.IntoTheme.activeSelf);
        Assert.True(m.ThemeBtn[2].transform.GetChild(0).gameObject.activeSelf);
        g.Wait(3f);
        Assert.True(m.IntoTheme.activeSelf);
        g.Do("call MainLobby MainLobby.GoToTopic");
        g.Wait(1f);
        Assert.True(Scene("Scenes_A11"));

        Restart();
        Directory.Delete(Settings.DataPath, true);   // a new install: the park starts on
        Licensed();
        m = Lobby(g);
        g.Do("call MainLobby MainLobby.CloseRole");
        g.Wait(1f);
        Assert.False(m.ThemeBtn[4].transform.GetChild(1).gameObject.activeSelf);
        g.Do("call MainLobby MainLobby.ChooseTheme 4");
        g.Wait(3f);
        g.Do("call MainLobby MainLobby.GoToTopic");
        g.Wait(1f);
        Assert.True(Scene("Scenes_A13"));
    }

    /// <summary>
    /// This covers the settings password box. A wrong entry shows the error and clears the field.
    /// The right one opens SystemSeting and hides ButtonPage until Setting_Return. Five quick taps
    /// on the hidden spot reset the password to "0000", and that reset is written to disk.
    /// </summary>
    [Fact]
    public void Job10_Settings_PasswordBox_WrongRight_HiddenReset()
    {
        using var g = new Game();
        Licensed();
        SystemData.savedata = new SystemData.SaveData { passwordLock = true, password = "1234" };
        var m = Lobby(g);
        g.Do("call MainLobby MainLobby.CloseRole");
        g.Wait(1f);
        g.Do("call MainLobby MainLobby.GoSetting");
        Assert.True(m.InputPassObj.activeSelf);
        g.Do("type PasswordText 9999");
        g.Do("call MainLobby MainLobby.EnterPassword");
        g.Wait(0.1f);
        g.Do("call MainLobby MainLobby.ExitPassword");
        Assert.False(m.InputPassObj.activeSelf || m.PassError.activeSelf);
        g.Do("call MainLobby MainLobby.GoSetting");
        g.Do("type PasswordText 9999");
        g.Do("call MainLobby MainLobby.EnterPassword");
        g.Wait(0.1f);
        Assert.True(m.PassError.activeSelf);
        Assert.Equal("", m.PasswordText.text);
        Assert.False(m.SystemSeting.activeSelf);
        g.Do("type PasswordText 1234");
        g.Do("call MainLobby MainLobby.EnterPassword");
        g.Wait(0.2f);
        Assert.False(m.InputPassObj.activeSelf);
        Assert.True(m.SystemSeting.activeSelf);
        Assert.False(m.ButtonPage.activeSelf);
        g.Do("call MainLobby MainLobby.Setting_Return");
        g.Wait(0.1f);
        Assert.True(m.ButtonPage.activeSelf);
        Assert.False(m.SystemSeting.activeSelf);
        g.Do("call MainLobby MainLobby.ChooseRole");
        g.Wait(1f);
        Assert.True(m.RoleChoose.activeSelf);
        g.Do("call MainLobby MainLobby.CloseRole");
        g.Wait(1f);
        g.Do("call MainLobby MainLobby.CheckExit");
        Assert.True(m.ExitAppObj.activeSelf);

        // These taps are 0.3 s apart, close enough that all five count as one run.
        for (int i = 0; i < 5; i++) { g.Do("call MainLobby MainLobby.HideReturnPass"); g.Wait(0.3f); }
        Assert.Equal("0000", SystemData.savedata.password);   // five taps the first time
        SystemData.savedata.password = "1234";
        for (int i = 0; i < 4; i++) g.Do("call MainLobby MainLobby.HideReturnPass");
        g.Wait(2.5f);                                  // too slow: the count starts over
        g.Do("call MainLobby MainLobby.HideReturnPass");
        g.Wait(0.1f);
        Assert.Equal("1234", SystemData.savedata.password);
        // The single tap after the pause started a new count, so these four make five.
        for (int i = 0; i < 4; i++) g.Do("call MainLobby MainLobby.HideReturnPass");
        g.Wait(0.1f);
        // Dropping the in-memory data and reloading checks what was actually written, not just the
        // live object.
        SystemData.savedata = null;
        SystemData.LoadSystem();
        Assert.Equal("0000", SystemData.savedata.password);
    }

    /// <summary>
    /// CheckExit only opens the question, and the quit is requested only by ExitApp.
    /// </summary>
    [Fact]
    public void Job11_Exit_AskThenQuit()
    {
        using var g = new Game();
        Licensed();
        var m = Lobby(g);
        g.Do("call MainLobby MainLobby.CheckExit");
        Assert.True(m.ExitAppObj.activeSelf);
        Assert.False(Runtime.QuitRequested);
        g.Do("call MainLobby MainLobby.ExitApp");
        Assert.True(Runtime.QuitRequested);
    }

    /// <summary>
    /// There are three causes for the trial deadline, each after a fresh restart: the demo timeout,
    /// the saved play time, or a passed useLimit date. A36_RestEyes.ExitApp ends the app.
    /// </summary>
    [Fact]
    public void Job12_TrialLock_DeadlineOnTimeoutPlaytimeOrDate()
    {
        using var g = new Game();
        SystemData.demo_name = "王經理";
        SystemData.demo_phone = "0223456789";
        SystemData.demo_timeout = true;
        var r = Lobby(g, toRoles: false).RestEyes;
        Assert.True(r.Deadline.activeSelf);
        // The message is the demo name and the demo phone joined by one space.
        Assert.Equal("王經理 0223456789", r.Over_Message.text);

        Restart();
        // playtime counts minutes, as Job12_AMinuteOfLobbyPlayCountsAndIsSaved shows, and 600 of
        // them leave 0 minutes in the label.
        SystemData.SaveTime(600);
        r = Lobby(g, toRoles: false).RestEyes;
        Assert.True(r.Deadline.activeSelf);
        Assert.Equal("體驗時間 0 分鐘", g.Get<MainLobby>().TimeLimit.text);

        Restart();
        SystemData.useLimit = "20200131";
        r = Lobby(g, toRoles: false).RestEyes;
        Assert.True(r.Deadline.activeSelf);
        // The eight useLimit digits come back as year/month/day with slashes.
        Assert.Equal("體驗期限 2020/01/31", g.Get<MainLobby>().TimeLimit.text);
        g.Do("call A36_RestEyes A36_RestEyes.ExitApp");
        Assert.True(Runtime.QuitRequested);
    }

    /// <summary>
    /// 61 s in the lobby add one minute to the saved 5, giving 6, and the deadline stays hidden.
    /// LoadTime after a restart reads 6, so the new count was saved.
    /// </summary>
    [Fact]
    public void Job12_AMinuteOfLobbyPlayCountsAndIsSaved()
    {
        using var g = new Game();
        SystemData.SaveTime(5);
        var r = Lobby(g).RestEyes;
        g.Wait(61f);
        Assert.Equal(6, SystemData.playtime);
        Assert.False(r.Deadline.activeSelf);
        Restart();
        SystemData.LoadTime();
        Assert.Equal(6, SystemData.playtime);
    }
}
