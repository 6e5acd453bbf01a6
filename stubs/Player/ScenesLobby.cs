// The host's scene table, lobby part (stand-in for the game's Unity scene "MainLobby"): the lobby with
// its homework panel, the audio service, the scene changer, the trial lock and the save check.
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static partial class SceneTable
{
    static readonly Dictionary<string, Action<SceneBuilder>> lobby = new Dictionary<string, Action<SceneBuilder>>
    {
        ["MainLobby"] = s =>
        {
            foreach (var f in new[] { "ThemeBtn", "Island", "Roles", "Works", "Names", "C_myText", "HeadImage", "RoleSr", "RoleGreySr", "IntoCon", "ManCon", "S_ManCon" })
                s.Length("MainLobby." + f, 6);   // six profile slots, six islands
            s.Length("MainLobby.GradeBtn", 16).Length("MainLobby.BookVerBtn", 5).Length("MainLobby.VerSionImage", 5)
             .Length("MainLobby.BookVerSr", 3).Length("MainLobby.Percentage", 2).Length("MainLobby.LoadingMovePos", 2);
            s.Add<Audio>();
            s.Add<ChangeScenes>();
            s.Add<CheckMainData>();
            s.Add<A36_RestEyes>(r =>
            {
                r.My_Canvas.AddComponent<CanvasScaler>();
                SceneBuilder.Hide(r.Deadline);
            });
            s.Add<MainLobby>(m =>
            {
                // The homework panel is the window that holds HomeWork.
                var hw = m.myHomeWork;
                m.HomeWorkObj = hw.gameObject;
                hw.Curtain.AddComponent<Image>();
                foreach (var st in hw.StampObj) st.AddComponent<Animator>();
                Children(m.ThemeBtn, "High", "Lock");
                foreach (var t in m.ThemeBtn) SceneBuilder.Hide(t.transform.GetChild(1));   // only the code locks an island
                Children(m.Works, "New");
                Children(m.Names, "Old", "New");
                Children(m.GradeBtn, "High");
                Children(m.BookVerBtn, "On");
                foreach (var g in m.Roles) g.AddComponent<Image>();
                foreach (var g in m.Island) g.AddComponent<Animator>();
                m.Head.AddComponent<Image>();
                m.IntoTheme.AddComponent<Animator>();
                m.DanceMan.AddComponent<Animator>();
                m.S_Role.AddComponent<Animator>();
                m.VerSionObj.AddComponent<TextMeshProUGUI>();
                SceneBuilder.Hide(m.Announce, m.Festival, m.UpdateNotify, m.ResourceUpdate, m.ResourceLoading, m.RoleChoose, m.RoleChooseExit,
                    m.RoleSetting, m.SetVerBoard, m.HomeWorkObj, m.BaseBoard, m.ButtonPage, m.MainBg, m.IslandBg, m.UIMask, m.IntoTheme, m.DanceMan,
                    m.SystemSeting, m.InputPassObj, m.PassError, m.ExitAppObj, m.LoadingResourceObj, m.TimeLimitObj, m.SpecialVer,
                    m.DateTimeText, m.LobbyFadeOut, hw.Curtain);
                SceneBuilder.Hide(hw.StampObj);
            });
        },

    };

    static void Children(GameObject[] objs, params string[] names)
    {
        foreach (var g in objs)
            foreach (var n in names)
                new GameObject(n).transform.SetParent(g.transform, false);
    }
}
