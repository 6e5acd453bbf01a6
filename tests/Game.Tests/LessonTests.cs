// Jobs 30-34, 36, 37, 40, 41, 44, 65, 66: the lesson players and videos, the A28 nursery games and
// tracing pads, the A33 step video, the A44 word cards and video, the A45 phonics lesson.
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.StandIn;
using Xunit;

public class LessonTests
{
    static void Homework(string id)
    {
        MainData.CreateHomework(id, "館", "課", "title");
        MainData.SaveAll();
    }
    static bool Done(string id) { return MainData.savedata.homeworkLists[MainData.usePlayer].items.Single(i => i.id == id).finish; }
    static bool Opened(string url) { return Game.Lines.Any(l => l.StartsWith("video ") && l.EndsWith(url)); }

    // ---- the video scene (job 37) ----
    static VideoScene Video(Game g, string id, string exit)
    {
        VideoScene.playVideoID = id; VideoScene.exitScenesID = exit;
        g.Open("VideoScene");
        return g.Get<VideoScene>();
    }

    [Fact]
    public void Job37_GenericVideo_PlaysWithControls_EndBoard_HomeworkDone_Returns()
    {
        using var g = new Game();
        Homework("8001");
        var v = Video(g, "8001", "MainLobby");
        g.Wait(0.2f);
        Assert.True(Opened("media.example/streams/8001.m3u8"));
        var b = v.ctrlBoard;
        Assert.Same(v.mediaPlayer, b.AVProPlayer);
        Pointer.Tap(b.ctrlBtn.PauseBtn.gameObject);
        double t = v.mediaPlayer.Control.GetCurrentTime();
        g.Wait(0.3f);
        Assert.Equal(t, v.mediaPlayer.Control.GetCurrentTime());
        Assert.True(b.ctrlBtn.PlayBtn.gameObject.activeSelf);
        Pointer.Tap(b.ctrlBtn.PlayBtn.gameObject);
        b.ClickMuteBtn(true);
        Assert.True(VideoScene.mute && v.mediaPlayer.AudioMuted && b.MuteBtn[1].activeSelf);
        Assert.False(b.EndBoard.activeSelf);
        g.Until(() => b.EndBoard.activeSelf);
        Assert.False(b.CtrlBtnGroup.activeSelf);
        Assert.True(Done("8001"));
        v.ReplayVideo();
        Assert.False(b.EndBoard.activeSelf);
        Assert.True(b.CtrlBtnGroup.activeSelf);
        v.LeaveScenes();
        Assert.True(g.Until(() => Game.Lines.Contains("scene MainLobby")));
    }

    [Fact]
    public void Job37_Homework_LocksSeeking_UnlessExhibitMode()
    {
        foreach (var exhibit in new[] { false, true })
        {
            using var g = new Game();
            MainLobby.HomeWorkFlag = true;
            SystemData.exhibitMode = exhibit;
            var v = Video(g, "8001", "MainLobby");
            g.Wait(0.2f);
            Pointer.Tap(v.ctrlBoard.ctrlBtn.TimeForwardBtn.gameObject);
            Assert.Equal(exhibit, v.mediaPlayer.Control.IsFinished());
        }
    }

    [Fact]
    public void Job37_BadIdOrNoVideo_LeavesToTheExit()
    {
        using var g = new Game();
        Video(g, "80x1", "MainLobby");
        Assert.True(g.Until(() => Game.Lines.Contains("scene MainLobby"), 1f));
    }
}
