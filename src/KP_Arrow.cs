/*
 * Spins its transform clockwise around Z while roll is set, speeding up to rollSpeedMax. Once roll
 * is cleared it coasts down to a stop.
 */
using UnityEngine;

public class KP_Arrow : MonoBehaviour
{

    public bool roll;
    public float rollSpeed;
    public float rollSpeedMax = 1800f;
    private void Update()
    {
        if (roll)
        {
            if(rollSpeed < rollSpeedMax)
            {
                // Speed grows by 900 degrees per second each second, so from rest it reaches 1800
                // after two seconds. An overshoot is clamped on the next frame.
                rollSpeed += Time.deltaTime * 900f;
            }
            else if(rollSpeed > rollSpeedMax)
            {
                rollSpeed = rollSpeedMax;
            }
            transform.Rotate(0f, 0f, -rollSpeed * Time.deltaTime);
        }
        else
        {
            if (rollSpeed != 0)
            {
                if (rollSpeed > 0)
                {
                    // From 1800 the coast takes four seconds. A last step below zero is reset to 0
                    // on the following frame.
                    rollSpeed -= Time.deltaTime * 450f;
                }
                else if (rollSpeed < 0)
                {
                    rollSpeed = 0f;
                }
                transform.Rotate(0f, 0f, -rollSpeed * Time.deltaTime);
            }
        }
    }
}
