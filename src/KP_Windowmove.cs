/*
 * Slides this transform from start to end over 0.5 s after MoveWindow is called. It snaps to end
 * once the timer passes zero.
 */
using UnityEngine;

public class KP_Windowmove : MonoBehaviour
{
    float Timer;
    Transform start;
    Transform end;
    // Update is called once per frame
    void Update()
    {
        if (Timer > 0)
        {
            Timer -= Time.deltaTime; ;
            // Progress is (0.5 − Timer) × 2, so at Timer 0.25 the window is halfway.
            transform.position = Vector3.Lerp(start.position, end.position, (0.5f - Timer) * 2f);
        }
        if (Timer < 0)
        {
            Timer = 0f;
            transform.position = end.position;
        }
    }

    public void MoveWindow(Transform S_start,Transform S_end)
    {
        start = S_start;
        end = S_end;
        Timer = 0.5f;
    }
}
