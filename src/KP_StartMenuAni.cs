/*
 * Plays the start menu intro each time the menu is enabled. OnEnable starts the voice, puts
 * unitController's children on layer 7, places the frame, characters and buttons at their start
 * points, and shrinks the title to zero. It also requests ranking data and clears the current
 * entry and highlights. Update then runs a 1.5 s timeline by counting Timer down.
 */
using UnityEngine;
using TMPro;

public class KP_StartMenuAni : MonoBehaviour
{
    public AudioSource ac;
    public AudioClip startVoice;
    public GameObject o_frame;
    public Transform o_frame_start;
    public Transform o_frame_end;
    public GameObject o_charactors;
    public Transform o_charactors_start;
    public Transform o_charactors_end;
    public GameObject o_title;
    public GameObject o_btn1;
    public GameObject o_btn2;
    public Transform o_btn1_start;
    public Transform o_btn1_end;
    public Transform o_btn2_start;
    public Transform o_btn2_end;
    float Timer;
    public TMP_InputField tmp;
    public KP_MainData mainData;
    public GameObject unitController;
    void Start()
    {
    }

    private void OnEnable()
    {
        ac.clip = startVoice;
        ac.Play();
        Transform[] Children = unitController.GetComponentsInChildren<Transform>(true);
        foreach (Transform t in Children)
        {
            t.gameObject.layer = 7;
            unitController.layer = 0;
        }
        ac.Play();
        Timer = 1.5f;
        o_frame.transform.position = o_frame_start.position;
        o_charactors.transform.position = o_charactors_start.position;
        o_btn1.transform.position = o_btn1_start.position;
        o_btn2.transform.position = o_btn2_start.position;
        o_title.transform.localScale = new Vector3(0, 0, 1);
        // Asks for fresh ranking data, drops the previous player's entry and clears leftover
        // highlights.
        mainData.GetServerRankData();
        mainData.thisRankData = null;
        mainData.disableHighLight();
    }

    // Update is called once per frame
    void Update()
    {
        if(Timer > 0f)
        {
            Timer -= Time.deltaTime;
            if(Timer < 0f)
            {
                // Clamping to 0 lets the last frame run with every value at its end, after which
                // Update changes nothing.
                Timer = 0f;
            }
            if(Timer < 1.5f && Timer >= 1f)
            {
                // During the first half second progress runs from 0 to 1; at Timer 1.25 it is 0.5,
                // halfway.
                o_frame.transform.position = Vector3.Lerp(o_frame_start.position, o_frame_end.position, (1.5f-Timer)*2f);
                o_charactors.transform.position = Vector3.Lerp(o_charactors_start.position, o_charactors_end.position, (1.5f - Timer) * 2f);
            }
            else if(Timer < 1f && Timer >= 0.5f)
            {
                o_frame.transform.position = o_frame_end.position;
                o_charactors.transform.position = o_charactors_end.position;
                // The frame and characters are snapped to their ends in case a long frame skipped
                // the earlier phase. The buttons slide as Timer goes from 1 to 0.5.
                o_btn1.transform.position = Vector3.Lerp(o_btn1_start.position, o_btn1_end.position, 1f-(Timer - 0.5f) * 2f);
                o_btn2.transform.position = Vector3.Lerp(o_btn2_start.position, o_btn2_end.position, 1f-(Timer - 0.5f) * 2f);
            }
            else if (Timer < 0.5f)
            {
                // From Timer 0.5 everything is pinned at its end.
                o_frame.transform.position = o_frame_end.position;
                o_charactors.transform.position = o_charactors_end.position;
                o_btn1.transform.position = o_btn1_end.position;
                o_btn2.transform.position = o_btn2_end.position;
            }
            if(Timer < 0.4f)
            {
                // The scale is 0 at Timer 0.22 and reaches the 0.45 cap at 0.04, so the title pops
                // in over the last 0.18 s.
                float setTitleScale = 0.55f - Timer * 2.5f;
                if (setTitleScale < 0f)
                    setTitleScale = 0f;
                else if (setTitleScale > 0.45f)
                    setTitleScale = 0.45f;
                o_title.transform.localScale = new Vector3(setTitleScale, setTitleScale, 1);
            }
        }
    }
}
