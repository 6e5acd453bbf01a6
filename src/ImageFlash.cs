/*
 * Makes the sprite pulse between white and grey by moving Timer back and forth between 0 and 95 at
 * 30 units per second.
 */
using UnityEngine;

public class ImageFlash : MonoBehaviour
{
    SpriteRenderer sp;
    float Timer;
    float plusValue = 1;
    void Start()
    {
        sp = GetComponent<SpriteRenderer>();
        Timer = 0;
        plusValue = 30;
    }

    void Update()
    {
        Timer += Time.deltaTime* plusValue;
        if (Timer<0)
        {
            Timer = 0;
            plusValue = 30;
        }
        else if(Timer>95)
        {
            Timer = 95;
            plusValue = -30;
        }
        // Each channel is 1 - Timer/255, so at Timer 95 it is about 0.63, and at Timer 0 it is
        // full white.
        sp.color = new Color(1-Timer/255, 1 - Timer / 255, 1 - Timer / 255,1);
    }
}
