/*
 * PlaySlip plays the audio and, if all three transforms are set, starts a two-second timer. Update
 * then moves the object toward t_break during the first half second, leaves it alone until the
 * last half second, and then moves it to t_end.
 */
using UnityEngine;

public class EffectController : MonoBehaviour
{
    public AudioSource audio;
    public Transform t_start; 
    public Transform t_break;
    public Transform t_end;

    private float Timer;

    public void PlaySlip()
    {
        if(audio != null)
        {
            audio.Play();
        }
        if (t_start != null && t_break != null && t_end != null)
        {
            Timer = 2;
        }
    }

    void Update()
    {
        if(Timer > 0)
        {
            Timer -= Time.deltaTime;

            if(Timer < 0) 
            {
                Timer = 0;
                transform.position = t_end.position;
            }

            if(Timer>= 1.5)
            {
                // The factor goes from 0 to 1 over this half second; at Timer 1.75 it is (2 -
                // 1.75) * 2 = 0.5.
                transform.position = Vector3.Lerp(t_start.position, t_break.position, (2 - Timer)*2);
            }
            if(Timer>0 &&Timer < 0.5)
            {
                transform.position = Vector3.Lerp(t_break.position, t_end.position, (0.5f - Timer) * 2);
            }

        }
    }
}
