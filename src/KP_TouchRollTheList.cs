/*
 * Scrolls the ranking list by drag and by mouse wheel. While the mouse is held after a press on
 * this object, each frame's vertical pointer movement sets a roll force. That force is clamped to
 * MaxRollForce, reduced by friction and passed to KP_Rank.roll. The wheel input is applied every
 * frame.
 */
using UnityEngine;


public class KP_TouchRollTheList : MonoBehaviour
{
    Vector2 lastTouchPos = Vector2.zero;
    Vector2 TouchPos = Vector2.zero;
    bool inTouch;
    public float MaxRollForce = 7.5f;
    float rollForce;
    public float friction = 0.01f;
    public KP_Rank MainRankData;
    private void Update()
    {
        if(inTouch)
        {
            TouchPos = Input.mousePosition;
            // Dividing by 60 turns a 30 pixel move into a force of 0.5.
            float touchV = (TouchPos.y - lastTouchPos.y) / 60;
            // When the pointer is still, the previous force is kept and only friction reduces it.
            if (TouchPos.y != lastTouchPos.y)
            {
                rollForce = touchV;
                if (rollForce > MaxRollForce)
                {
                    rollForce = MaxRollForce;
                }
                else if (rollForce < -MaxRollForce)
                {
                    rollForce = -MaxRollForce;
                }
            }
            // Friction is per second, so at 60 fps a friction of 0.01 removes about 0.00017 per
            // frame.
            if (Mathf.Abs(rollForce) <= friction * Time.deltaTime)
            {
                rollForce = 0;
            }
            else if (rollForce > friction * Time.deltaTime)
            {
                rollForce -= friction * Time.deltaTime;
            }
            else if (rollForce < -friction * Time.deltaTime)
            {
                rollForce += friction * Time.deltaTime;
            }
            if(rollForce != 0)
                MainRankData.roll(rollForce);
        }

        // The sign is reversed; a wheel value of 0.1 gives -0.693, about one row spacing.
        float scroll = Input.GetAxis("Mouse ScrollWheel")*-6.93f;
        MainRankData.roll(scroll);

        // Updating every frame means only the movement since the previous frame counts.
        lastTouchPos = TouchPos;
    }

    private void OnMouseDown()
    {
        inTouch = true;
        // Seeds the last position with the press point, so the first frame measures from there.
        lastTouchPos = Input.mousePosition;
    }

    private void OnMouseUp()
    {
        inTouch = false;
    }
}
