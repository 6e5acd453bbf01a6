// Jobs 30-34, 36, 37, 40, 41, 44, 65, 66: the lesson players and videos, the A28 nursery games and
// tracing pads, the A33 step video, the A44 word cards and video, the A45 phonics lesson.
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Each test opens one lesson scene in a fresh Game and seeds homework through MainData when the
/// lesson should mark it. It then checks sprite names, clip names and logged lines, and Left, Done
/// and Opened poll or read that log and the save.
/// </summary>
public class LessonTests
{
    /// <summary>
    /// Adds the homework item and saves, so scenes that load the save from disk find it.
    /// </summary>
    static void Homework(string id)
    {
        MainData.CreateHomework(id, "館", "課", "title");
        MainData.SaveAll();
    }
    /// <summary>
    /// Single throws unless the current player's list holds exactly one item with this id.
    /// </summary>
    static bool Done(string id) { return MainData.savedata.homeworkLists[MainData.usePlayer].items.Single(i => i.id == id).finish; }
    static void Call(Game g, string comp, string rest) { g.Do("call " + comp + " " + comp + "." + rest); }
    /// <summary>
    /// True once the lobby scene has been logged, polling for up to s seconds.
    /// </summary>
    static bool Left(Game g, float s = 10f) { return g.Until(() => Game.Lines.Contains("scene MainLobby"), s); }
    /// <summary>
    /// Takes a GameObject or a component and returns its SpriteRenderer's sprite name; any other
    /// Object fails the cast.
    /// </summary>
    static string Spr(Object o) { return (o is GameObject g ? g : ((Component)o).gameObject).GetComponent<SpriteRenderer>().sprite.name; }
    /// <summary>
    /// Matches by suffix, so a bare file name such as 6001_2.m3u8 is enough.
    /// </summary>
    static bool Opened(string url) { return Game.Lines.Any(l => l.StartsWith("video ") && l.EndsWith(url)); }

    // ---- the video scene (job 37) ----
    static VideoScene Video(Game g, string id, string exit)
    {
        // The scene reads these statics when it opens, so they are set first.
        VideoScene.playVideoID = id; VideoScene.exitScenesID = exit;
        g.Open("VideoScene");
        return g.Get<VideoScene>();
    }

    [Fact]
    public void Job37_GenericVideo_PlaysWithControls_EndBoard_HomeworkDone_Returns()
    {
        using var g = new Game();
        Homework("8001");
        g.Open("test1");   // any scene with a lesson item in it
        var item = new GameObject("lesson").AddComponent<PlayVideo>();
        item.videoID = "8001"; item.exitScenesID = "MainLobby";
        // Muting before the jump lets the check after the play press see the player start muted.
        VideoScene.mute = true;
        item.GoVideo();
        Assert.True(g.Until(() => Game.Lines.Contains("scene VideoScene"), 1f));
        var v = g.Get<VideoScene>();
        g.Wait(0.2f);
        Assert.True(Opened("media.example/streams/8001.m3u8"));
        var b = v.ctrlBoard;
        g.Do("press " + b.ctrlBtn.PauseBtn.name);
        // The time read after the pause press must not move over the next 0.3 s.
        double t = v.mediaPlayer.Control.GetCurrentTime();
        g.Wait(0.3f);
        Assert.Equal(t, v.mediaPlayer.Control.GetCurrentTime());
        Assert.True(b.ctrlBtn.PlayBtn.gameObject.activeSelf);
        g.Do("press " + b.ctrlBtn.PlayBtn.name);
        Assert.True(v.mediaPlayer.AudioMuted && b.MuteBtn[1].activeSelf);
        b.ClickMuteBtn(false);
        Assert.False(VideoScene.mute || v.mediaPlayer.AudioMuted);
        // Playing through brings up the end board, hides the controls and marks homework 8001
        // done.
        Assert.True(g.Until(() => b.EndBoard.activeSelf) && !b.CtrlBtnGroup.activeSelf && Done("8001"));
        v.ReplayVideo();
        Assert.True(!b.EndBoard.activeSelf && b.CtrlBtnGroup.activeSelf);
        v.LeaveScenes();
        Assert.True(Left(g));
    }

    [Fact]
    public void Job37_Homework_LocksSeeking_UnlessExhibitMode()
    {
        // Two runs, each in its own Game: time-forward reaches the end only in exhibit mode, so
        // IsFinished must equal the flag.
        foreach (var exhibit in new[] { false, true })
        {
            using var g = new Game();
            MainLobby.HomeWorkFlag = true;
            SystemData.exhibitMode = exhibit;
            var v = Video(g, "8001", "MainLobby");
            g.Wait(0.2f);
            g.Do("press " + v.ctrlBoard.ctrlBtn.TimeForwardBtn.name);
            Assert.Equal(exhibit, v.mediaPlayer.Control.IsFinished());
        }
    }

    [Fact]
    public void Job37_NoVolumeSlider_BoardStillSetsUp_AndKeepsTheMute()
    {
        using var g = new Game();
        g.Open("test1");
        VideoScene.playVideoID = "8001"; VideoScene.exitScenesID = "MainLobby"; VideoScene.mute = true;
        Runtime.LoadScene("VideoScene");
        var b = g.Get<CtrlBoard>();
        b.VolumeSlider = null;   // a video scene without a volume slider, before its first frame
        g.Wait(0.2f);
        Assert.True(b.MuteBtn[1].activeSelf && g.Get<VideoScene>().mediaPlayer.AudioMuted);
        g.Do("press " + b.ctrlBtn.PauseBtn.name);
        Assert.True(b.ctrlBtn.PlayBtn.gameObject.activeSelf);
    }

    [Fact]
    public void Jobs34_37_41_AnIdNotFourDigits_LeavesEachVideoSceneWithoutAVideo()
    {
        foreach (var key in new[] { "VideoScene", "Scenes_A28_Video", "Scenes_A44_Video" })
        {
            using var g = new Game();
            // Each id has a non-digit within its first four characters. Each scene must leave for
            // the lobby within 1 s without logging any video.
            VideoScene.playVideoID = "80x1"; A28_VideoScene.playVideoID = "60a1video"; A44_VideoScene.playVideoID = "81x1A44";
            VideoScene.exitScenesID = A28_VideoScene.exitScenesID = A44_VideoScene.exitScenesID = "MainLobby";
            g.Open(key);
            Assert.True(Left(g, 1f));
            Assert.DoesNotContain(Game.Lines, l => l.StartsWith("video "));
        }
        using (var g = new Game())
        {
            HallTests.Catalogue();
            // With no id at all the A44 scene still leaves, here to its exit scene Scenes_A44.
            A44_VideoScene.playVideoID = null; A44_VideoScene.exitScenesID = "Scenes_A44";
            g.Open("Scenes_A44_Video");
            Assert.True(g.Until(() => Game.Lines.Contains("scene Scenes_A44"), 1f));
        }
    }

    // ---- A28 nursery games (jobs 30-34) ----
    static SpriteRenderer[] Glyphs()
    {
        // Collects the renderers named glyph0 whose parent lies right of x = −10 and has an
        // enabled BoxCollider2D.
        return Runtime.AllObjects().Where(o => o.name == "glyph0" && o.transform.parent.position.x > -10
            && o.transform.parent.GetComponent<BoxCollider2D>().enabled).Select(o => o.GetComponent<SpriteRenderer>()).ToArray();
    }

    [Fact]
    public void Job30_ReadAlong_MarksLinesInTurn_TurnsPages_OpensACard()
    {
        using var g = new Game();
        SystemData.homeworkSystem = true;
        Homework("3671A28_3671");
        g.Open("A28_3671");
        var a = g.Get<A28_01Game>();
        Assert.True(Done("3671A28_3671"));
        var glyphs = Glyphs();
        // At 1.6 s the first six glyphs are red on page 1; 1.5 s later page 2 is shown and the
        // rest are red.
        g.Wait(1.6f);
        Assert.All(glyphs.Take(6), r => Assert.Equal(Color.red, r.color));
        Assert.Equal(1, a.showPageNumber[0].value);
        g.Wait(1.5f);
        Assert.Equal(2, a.showPageNumber[0].value);
        Assert.All(glyphs.Skip(6), r => Assert.Equal(Color.red, r.color));
        // Page 2 is the last page, so +1 leaves it there; −1 goes back to page 1 and every glyph
        // is black again.
        Call(g, "A28_01Game", "changePageButton 1");
        Assert.Equal(2, a.showPageNumber[0].value);
        Call(g, "A28_01Game", "changePageButton -1");
        Assert.Equal(1, a.showPageNumber[0].value);
        Assert.All(glyphs, r => Assert.Equal(Color.black, r.color));
        // The third glyph opens the card with bigSprite[8], and its voice bigClip[2] is loaded 1.1
        // s later.
        a.openBigText(glyphs[2]);
        Assert.True(a.bigTextAnimator.GetBool("isOpen") && a.bigTextSr.sprite.name == "bigSprite[8]");
        g.Wait(1.1f);
        Assert.Equal("bigClip[2]", a.AudioVoc.clip.name);
        Call(g, "braranoBlackImgae", "A28game01EndBlack");
        Assert.True(Left(g));   // homework mode: back to the lobby
    }

    [Fact]
    public void Job31_ZhuyinTiles_PadReplay_AndPlayAllLeavesNoTileShrunk()
    {
        using var g = new Game();
        HallTests.Catalogue();   // leaving lands on the unit list, which reads the catalogue
        void C(string r) => Call(g, "A28_02Game", r);
        g.Open("A28_3974");
        var a = g.Get<A28_02Game>();
        // objSr[3] opens the pad with bigSprite[3] and, after 1.1 s, voice textOs[3].
        C("objDown objSr[3]");
        Assert.True(a.padPanel.GetComponent<Animator>().GetBool("isOpen") && a.bigSr.sprite.name == "bigSprite[3]");
        g.Wait(1.1f);
        Assert.Equal("textOs[3]", a.AudioVoc.clip.name);
        C("rePlayButton objSr[0]");
        C("closePad");
        // Closing the pad turns off blackImg and stops the voice.
        Assert.False(a.blackImg.activeSelf || a.AudioVoc.isPlaying);
        a.playAll();
        g.Wait(60f);
        // At 60 s into play-all, the first tile still shrunk lies between index 15 and 25. At 125
        // s every tile is full size and bigSprite[36] is showing.
        Assert.InRange(a.objSr.FindIndex(r => r.transform.localScale.x < 1), 15, 25);
        g.Wait(65f);
        Assert.Equal("bigSprite[36]", a.bigSr.sprite.name);
        Assert.All(a.objSr, r => Assert.Equal(1f, r.transform.localScale.x));
        Call(g, "braranoBlackImgae", "A28_game02_back");
        Assert.True(g.Until(() => Runtime.ActiveScene == "Scenes_A28", 2f));
    }

    [Fact]
    public void Job32_TracingCards_PointsInOrder_WrongOrderIgnored_FinishedCharacter()
    {
        using var g = new Game();
        SystemData.homeworkSystem = true;
        Homework("3968A28_3968");
        g.Open("A28_3968");
        var m = g.Get<A28_Main3968>();
        g.Wait(1.2f);
        Assert.True(Done("3968A28_3968"));
        Call(g, "A28_Main3968", "Word_Click 2");
        g.Wait(3f);
        // With word 2 open, point_1 first is ignored and point_0 starts the tracing. point_2 out
        // of order is ignored again, then 1 and 2 finish the word with EndWordSr[2] and CorrectObj
        // shown.
        g.Do("touch MoveFinger point_1 enter");
        Assert.Equal("InitWordSr[2]", Spr(m.Word_Anim));
        g.Do("touch MoveFinger point_0 enter");
        Assert.Equal("WordSr[0]", Spr(m.Word_Anim));
        g.Do("touch MoveFinger point_2 enter");
        Assert.False(m.CorrectObj.activeSelf);
        g.Do("touch MoveFinger point_1 enter");
        g.Do("touch MoveFinger point_2 enter");
        Assert.True(Spr(m.Word_Anim) == "EndWordSr[2]" && m.CorrectObj.activeSelf);
        Call(g, "A28_Main3968", "ExitMain3968");
        Assert.True(Left(g));
    }

    [Fact]
    public void Job34_A28Video_PlaysThreeClipsInTurn_HomeworkDoneAtStart()
    {
        using var g = new Game();
        Homework("6001video");
        A28_VideoScene.playVideoID = "6001video"; A28_VideoScene.exitScenesID = "MainLobby";
        g.Open("Scenes_A28_Video");
        Assert.True(Done("6001video"));
        // The third clip's stream is awaited and the second is checked too, so the clips were
        // opened in turn.
        Assert.True(g.Until(() => Opened("stream.example/streams/6001_3.m3u8")));
        Assert.True(Opened("6001_2.m3u8"));
        Call(g, "A28_VideoScene", "MuteAudio true");
        Assert.True(VideoScene.mute);
        Call(g, "A28_VideoScene", "CallFadeOut");
        Assert.True(Left(g));
    }

    // ---- stroke-order pad (job 33) ----
    static StrokeTracer Pad(Game g) { g.Open("StrokeTracer"); g.Wait(2.1f); g.Do("mouse down 0 0"); return g.Get<StrokeTracer>(); }
    /// <summary>
    /// Each zone is entered by mouseObj in the given order.
    /// </summary>
    static void Pen(Game g, params string[] zones) { foreach (var z in zones) g.Do("touch mouseObj " + z + " enter"); }
    /// <summary>
    /// Counts exact matches, so each wrong-case line is checked on its own.
    /// </summary>
    static int Count(string line) { return Game.Lines.Count(l => l == line); }

    [Fact]
    public void Job33_StrokePad_RightStrokeIsPerfect_ResetAndReplay()
    {
        using var g = new Game();
        void C(string r) => Call(g, "StrokeTracer", r);
        var p = Pad(g);
        // Stroke 0 runs start, mid and pause, the pen is lifted and set down, and stroke 1 runs
        // start and end. Lifting then logs one perfect line and shows correctObj and resetObj.
        Pen(g, "s0_start", "s0_mid", "s0_pause");
        g.Do("mouse up 0 0");
        g.Do("mouse down 0 0");
        Pen(g, "s1_start", "s1_end");
        Assert.True(Game.Shown("ToggledObject"));
        g.Do("mouse up 0 0");
        Assert.True(Count("完美") == 1 && p.correctObj.activeSelf && p.resetObj.activeSelf);
        Assert.DoesNotContain(Game.Lines, l => l.StartsWith("錯誤"));
        C("padReset");
        // Reset puts step 0 back to abcWhiteSprite.
        Assert.Equal("abcWhiteSprite", p.PadSteps[0].Renderer.sprite.name);
        g.Do("mouse down 0 0");
        Assert.False(Game.Shown("ToggledObject"));
        Pen(g, "s0_start");
        // Leaving the bounds logs the out-of-bounds line once. Lifting after only a start logs the
        // wrong-stop line, while the perfect count stays at 1.
        g.Do("touch mouseObj bounds exit");
        Assert.Equal(1, Count("錯誤，出界"));
        Pen(g, "s0_start");
        g.Do("mouse up 0 0");
        Assert.True(Count("完美") == 1 && Count("錯誤，停筆處不對") == 1);
        C("padReplay letter0");
        // Replay shrinks letter0, runs step 0's animation and plays the voice. The animation is
        // off again after 1.1 s, and replayUp restores full scale.
        Assert.True(Game.Find("letter0").transform.localScale.x < 1 && p.PadSteps[0].Anim.enabled && p.VOC.isPlaying);
        g.Wait(1.1f);
        Assert.False(p.PadSteps[0].Anim.enabled);
        C("replayUp letter0");
        Assert.Equal(1f, Game.Find("letter0").transform.localScale.x);
    }

    [Fact]
    public void Job33_StrokePad_ClosedDuringReplay_StaysClosed()
    {
        using var g = new Game();
        var p = Pad(g);
        Call(g, "StrokeTracer", "padReplay letter0");
        Call(g, "StrokeTracer", "closePad");
        g.Wait(1.1f);
        Assert.True(p.PadSteps[0].Anim.enabled);   // the replay's end does not swap the closed pad's sprite
        g.Do("mouse move 3 3");
        g.Wait(0.1f);
        Assert.NotEqual(3f, p.mouseObj.transform.position.x);   // nor turn the pen back on
    }

    [Fact]
    public void Job33_StrokePad_EachWrongCase()
    {
        using var g = new Game();
        Pad(g);
        // Four wrong strokes are each logged once: starting at mid, entering mid twice, starting
        // stroke 1 before stroke 0, and lifting after mid.
        Pen(g, "s0_mid");
        Assert.Equal(1, Count("錯誤，下筆處錯"));
        Pen(g, "s0_start", "s0_mid", "s0_mid");
        Assert.Equal(1, Count("錯誤，畫錯邊"));
        Pen(g, "s1_start");
        Assert.Equal(1, Count("錯誤，筆畫不對"));
        Pen(g, "s0_start", "s0_mid");
        g.Do("mouse up 0 0");
        Assert.Equal(1, Count("錯誤，停筆處不對"));
        // From the second stroke on, lifting the pen mid-stroke is still wrong.
        g.Do("mouse down 0 0");
        Pen(g, "s0_start", "s0_mid", "s0_pause");
        g.Do("mouse up 0 0");
        g.Do("mouse down 0 0");
        Pen(g, "s1_start");
        g.Do("mouse up 0 0");
        Assert.Equal(2, Count("錯誤，停筆處不對"));
    }

    // ---- A33 step video (job 36) ----
    [Fact]
    public void Job36_ArtStepVideo_StepsContinueReplay_Leave()
    {
        using var g = new Game();
        HallTests.Catalogue();   // leaving lands on the A33 menu, which reads the catalogue
        void C(string r) => Call(g, "A33_VideoScene", r);
        // With 8 steps the buttons run 0 to 7, so StepBtn[8] stays hidden.
        A33_VideoScene.playVideoID = "7021"; A33_VideoScene.stepCount = 8;   // course 7021: 8 steps
        g.Open("A33_VideoScene");
        var v = g.Get<A33_VideoScene>();
        g.Wait(1f);
        Assert.True(Opened("stream.media.example/streams/7021_0.m3u8"));
        Assert.False(v.StepBtn[8].activeSelf);
        C("ClickContinueBtn");
        Assert.True(Opened("7021_1.m3u8"));
        C("ClickStepBtn 7");
        Assert.False(v.ContinueBtn.activeSelf);
        Assert.Equal("StepBtnSpr_Choose[7]", v.StepBtn[7].GetComponent<Image>().sprite.name);
        C("ClickReplayBtn");
        // Replay reopens step 7's stream, so its file is logged twice.
        Assert.Equal(2, Game.Lines.Count(l => l.EndsWith("7021_7.m3u8")));
        C("LeaveScenes");
        g.Wait(1f);
        Assert.True(g.Until(() => Game.Lines.Contains("scene Scenes_A33"), 2f));   // back on the art menu
    }

    // ---- A44 word cards and quiz (job 40) ----
    [Fact]
    public void Job40_WordCards_OpenCloseReplayPages_QuizOfThree_WrongRepeats()
    {
        using var g = new Game();
        void C(string r) => Call(g, "A44_TopicWord", r);
        MainLobby.HomeWorkFlag = true;
        Homework("8101A44a");
        g.Open("A44_8101");
        var w = g.Get<A44_TopicWord>();
        Assert.True(Done("8101A44a"));
        g.Wait(3f);
        C("Clik_Object 4");
        // Card 4 shows its second child at once and its voice AnsObjOS[4] after 2.1 s; closing
        // brings back ShineAnim[0].
        Assert.True(w.AnsObj[4].transform.GetChild(1).gameObject.activeSelf);
        g.Wait(2.1f);
        Assert.Equal("AnsObjOS[4]", w.VOC_Player.clip.name);
        C("Close_WordsFrame");
        Assert.True(w.ShineAnim[0].activeSelf);
        C("Clik_ReplayBtn");
        C("NextPage NextBtn");
        // On page 2, button 2 is hidden and button 0 shows AnsBtnSr[4].
        Assert.False(w.AnsButton[2].activeSelf);
        Assert.Equal("AnsBtnSr[4]", Spr(w.AnsButton[0]));
        g.Wait(1f);
        C("Clik_QuizBtn");
        Assert.True(w.m_Mode[1].activeSelf);
        for (int q = 0; q < 3; q++)
        {
            g.Wait(1.2f);
            Assert.Equal("TopicNumSr[" + q + "]", w.TopicNum.sprite.name);
            // k is the quiz entry whose picture is on show, and right is the answer slot whose
            // second child shows that entry's answer sprite.
            int k = w.QuizList.FindIndex(d => d.Obj == w.QuizObj.GetComponent<SpriteRenderer>().sprite);
            int right = w.AnswerObj.ToList().FindIndex(o => Spr(o.transform.GetChild(1)) == w.AnswerDataSr[k].name);
            if (q == 0)
            {
                // A wrong slot, (right + 1) % 4, gets CorrectSr[1] and the counter stays on
                // question 0, so the same question comes again.
                C("Clik_QuziAnswerBtn " + (right + 1) % 4);
                g.Wait(1.1f);
                Assert.Equal("CorrectSr[1]", Spr(w.AnswerObj[(right + 1) % 4].transform.GetChild(2)));
                g.Wait(1.1f);
                Assert.Equal("TopicNumSr[0]", w.TopicNum.sprite.name);
            }
            C("Clik_QuziAnswerBtn " + right);
            g.Wait(1.1f);
            Assert.Equal("CorrectSr[0]", Spr(w.AnswerObj[right].transform.GetChild(2)));
            g.Wait(2.1f);
        }
        // After three right answers the end voice plays; 1.1 s later mode 0 and the start logo are
        // back.
        Assert.Equal("QuizEndOS", w.VOC_Player.clip.name);
        g.Wait(1.1f);
        Assert.True(w.m_Mode[0].activeSelf && w.StartLogo.activeSelf);
        C("Exit_Menu");
        Assert.True(Left(g));
    }

    [Fact]
    public void Job40_WordCards_AutoPlayToTheLastCardOnPageTwo()
    {
        using var g = new Game();
        g.Open("A44_8101");
        var w = g.Get<A44_TopicWord>();
        g.Wait(3.5f);
        Call(g, "A44_TopicWord", "Clik_PlayBtn");
        // Auto play runs for up to 15 s until its animation object turns off. It leaves the play
        // button reset and button 1 on AnsBtnSr[6].
        Assert.True(g.Until(() => !w.AutoBtnAni.activeSelf, 15f));
        Assert.Equal(("PlayBtnSr[0]", "AnsBtnSr[6]"), (Spr(w.PlayBtn), Spr(w.AnsButton[1])));
    }

    // ---- A44 video with sub-clips (job 41) ----
    [Fact]
    public void Job41_EnglishVideo_SubClipButtonsAfterTheMainClip_HomeworkOnFirstFinish()
    {
        using var g = new Game();
        void C(string r) => Call(g, "A44_VideoScene", r);
        Homework("8111A44");
        A44_VideoScene.playVideoID = "8111A44"; A44_VideoScene.exitScenesID = "MainLobby";
        g.Open("Scenes_A44_Video");
        var v = g.Get<A44_VideoScene>();
        g.Wait(0.5f);
        Assert.True(Opened("media.example/streams/8111.m3u8"));
        // The sub-clip buttons stay hidden during the main clip. By 1.5 s the homework is marked
        // and three of the first ten buttons show.
        Assert.False(v.BtnGroup.activeSelf);
        C("MuteAudio true");
        Assert.True(VideoScene.mute && v.MuteBtn[1].activeSelf);
        g.Wait(1f);
        Assert.True(Done("8111A44"));
        Assert.True(v.BtnGroup.activeSelf);
        Assert.Equal(3, Enumerable.Range(0, 10).Count(i => v.BtnGroup.transform.GetChild(i).gameObject.activeSelf));
        C("PlayVideoClip 5");
        // Clip 5 opens nothing, since 8111_06 never appears. Clip 1 opens 8111_02, one number
        // higher and two digits wide.
        C("PlayVideoClip 1");
        Assert.True(Opened("8111_02.m3u8"));
        Assert.DoesNotContain(Game.Lines, l => l.EndsWith("8111_06.m3u8"));
        C("Test_Skip TestSkipBtn");
        // Test_Skip moves on to 8111_03 and disables its own button.
        Assert.True(Opened("8111_03.m3u8") && !Game.Find("TestSkipBtn").GetComponent<Button>().enabled);
        C("Test_SuperSkip TestSuperSkipBtn");
        Assert.Equal(Color.green, Game.Find("TestSuperSkipBtn").GetComponentInChildren<TMPro.TMP_Text>().color);
        g.Wait(1.5f);
        C("LeaveScenes");
        Assert.True(Left(g));
    }

    [Fact]
    public void Job41_EnglishVideo_SubClipThatNeverLoads_LeavesAfterFiveSeconds()
    {
        using var g = new Game();
        A44_VideoScene.playVideoID = "8111A44"; A44_VideoScene.exitScenesID = "MainLobby";
        g.Open("Scenes_A44_Video");
        var v = g.Get<A44_VideoScene>();
        g.Wait(1.5f);
        Call(g, "A44_VideoScene", "PlayVideoClip 1");
        // Points the player at a stream that does not load after clip 1 starts. The scene stays
        // for 4.5 s and is gone within the next 2 s.
        v.mediaPlayer.OpenMedia(new RenderHeads.Media.AVProVideo.MediaPath("https://media.invalid/8111_02.m3u8", RenderHeads.Media.AVProVideo.MediaPathType.AbsolutePathOrURL));   // the stream fails to load
        Assert.False(Left(g, 4.5f));
        Assert.True(Left(g, 2f));
    }

    // ---- A45 phonics lesson (job 44) ----
    [Fact]
    public void Job44_Phonics_TeachingClips_TitleSets_Card_HomeworkAfterFadeIn()
    {
        using var g = new Game();
        void C(string r) => Call(g, "A45_natureControl", r);
        MainLobby.HomeWorkFlag = true;
        Homework("8551A45");
        A45_natureMenu.A45_TitleName = "8551";   // the practice menu's first lesson: three sets
        g.Open("Scenes_A45_Control");
        var c = g.Get<A45_natureControl>();
        // Homework is not marked on opening, but it is by 0.7 s.
        Assert.False(Done("8551A45"));
        g.Wait(0.7f);
        Assert.True(Done("8551A45"));
        // Title set 2 swaps ExceptionBtn[2] to sprite 06.
        C("PushTitleBtn 2");
        Assert.Equal("06", c.ExceptionBtn[2].sprite.name);   // Addressables names an asset after its file
        C("PlayTeaching 1");
        // Teaching clip 1 loads video 8551_08 with voice 08, and the replay button shows after 1.1
        // s.
        Assert.Equal("8551_08", c.TopicVideo.clip.name);
        Assert.Equal("08", c.VOC_Player.clip.name);
        g.Wait(1.1f);
        Assert.True(c.ReplayBtn.activeSelf);
        C("BaseFrameOpen");
        C("Push_Replay");   // while the card is coming down
        g.Wait(1.1f);
        // That replay leaves voice 00 loaded within 1.1 s.
        Assert.Equal("00", c.VOC_Player.clip.name);
        C("BaseFramePlay");
        // BaseFramePlay triggers Play on the spawned jump_anim clone.
        Assert.Contains("animation jump_anim(Clone): trigger Play", Game.Lines);
        C("BaseFrameClose");
        C("Exit_Menu");
        Assert.True(Left(g));
    }

    // ---- paint test and homework probe (jobs 65, 66) ----
    [Fact]
    public void Job65_PaintTest_HeldMousePaintsWhiteDiscs()
    {
        using var g = new Game();
        g.Open("test1");
        var t = g.Get<test1>();
        g.Do("mouse down 1 1");
        g.Do("mouse move 2 1");
        g.Do("mouse up 2 1");
        // The drag runs from (1, 1) to (2, 1). At both points the pixel 29 to the right is white
        // and the one 30 to the right is still clear.
        foreach (var x in new[] { 1f, 2f })
        {
            var p = Camera.main.WorldToScreenPoint(new Vector3(x, 1, 0));
            Assert.Equal(Color.white, t.tt2d.GetPixel((int)p.x + 29, (int)p.y));
            Assert.Equal(Color.clear, t.tt2d.GetPixel((int)p.x + 30, (int)p.y));
        }
    }

    [Fact]
    public void Job66_HomeworkProbe_KeyFLogsTheFlagAndAnId()
    {
        using var g = new Game();
        Homework("8001");
        // Clearing the in-memory save makes the lesson load it from disk, where Homework stored
        // 8001.
        MainData.savedata = null;   // on disk only, as at a fresh start
        SystemData.homeworkSystem = true;
        g.Open("A28_3671");   // an A28 lesson: it loads the save
        g.Do("key F");
        // The F key logs a header line, then the homework flag and the id of the homework item.
        Assert.Equal(new[] { "讀功課表資料", "True", "8001" }, Game.Lines.SkipWhile(l => l != "讀功課表資料").Take(3));
    }
}
