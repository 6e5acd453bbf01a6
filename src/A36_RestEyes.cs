/*
 * Enforces the app's use limits every frame and shows a deadline panel once one is reached. A demo
 * timeout flag ends use immediately. With no useLimit date, play minutes are counted only while
 * MainLobby.MainGameStart is true, saved each minute, and capped at 600. Otherwise today's date is
 * compared with useLimit. When a limit is hit, the message shows the demo name and phone.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class A36_RestEyes : MonoBehaviour
{
    private float MinuteTime = 60f;
    public GameObject Deadline;
    public GameObject My_Canvas;
    public TextMeshProUGUI Over_Message;
    int BallCount;
    float BallTime = 1f;
    private static float StartTime = 0.0f;
    private static float StudyTime = 0.0f;
    static System.DateTime systemStartTime = new System.DateTime(1999, 12, 31, 23, 59, 59);

    void Start()
    {
        SystemData.LoadSystem();
        SystemData.eyeSystem = false;
        // Shrinks this canvas's UI to three quarters of its scaled size.
        My_Canvas.GetComponent<CanvasScaler>().scaleFactor = 0.75f;

    }
    void Update()
    {
        // Each limit check returns early, so TimeOver runs again every frame while a limit holds.
        if (SystemData.demo_timeout) {
            Deadline.SetActive(true);
            TimeOver();
            return;
        }

        if (SystemData.useLimit == "")
        {
            // playtime goes up by one per 60 seconds of counted play, so 600 means 600 minutes.
            if (SystemData.playtime >= 600)
            {
                Deadline.SetActive(true);
                TimeOver();
                return;
            }
            if (MainLobby.MainGameStart) //設定一旦點擊第一個flash遊戲，遊戲過程計時開始，直到離開時停止計時
            {
                MinuteTime -= Time.deltaTime;
            }

            // Resets the countdown to 60, adds one minute, then saves it locally and to usage
            // history.
            if (MinuteTime <= 0f)       //若遊戲時間作用，每60s計時+1，並清除計時器。
            {
                MinuteTime = 60f;
                SystemData.playtime += 1;
                SystemData.SaveTime(SystemData.playtime);
                UpdateUsageHistory.UpdateTime(SystemData.playtime);
            }
        }
        else
        {
            // Forms an integer from the year followed by a two-digit month and day, so numeric
            // order matches calendar order; useLimit must parse as an integer in the same form.
            if (int.Parse(System.DateTime.Now.Year.ToString() + ((System.DateTime.Now.Month < 10) ? "0" + System.DateTime.Now.Month.ToString() : System.DateTime.Now.Month.ToString()) + ((System.DateTime.Now.Day < 10) ? "0" + System.DateTime.Now.Day.ToString() : System.DateTime.Now.Day.ToString())) > int.Parse(SystemData.useLimit))
            {
                Deadline.SetActive(true);
                TimeOver();
                return;
            }
        }

    }
    void TimeOver()
    {
        Over_Message.text = SystemData.demo_name + " " + SystemData.demo_phone;
    }

    public void ExitApp()
    {
        Debug.Log("ExitApp");
        // Ends the player application; in the editor this call does nothing.
        Application.Quit();
    }
}
