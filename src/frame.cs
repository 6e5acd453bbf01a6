/*
 * Every flashRange seconds (0.5 by default), the object's scale flips between 1 and 1.1, and its z
 * position is held at -1 every frame.
 */
using UnityEngine;

public class frame : MonoBehaviour
{
    public float flashRange = 0.5f;
    private float Timer;

    private void Update()
    {
        Timer += Time.deltaTime;
        if (Timer > flashRange)
        {
            Timer = 0;
            // Any x scale other than exactly 1.1, including its starting value, goes to 1.1 first.
            if (transform.localScale.x != 1.1f)
            {
                // 放大
                transform.localScale = new Vector2(1.1f, 1.1f);
            }
            else
            {
                //縮小
                transform.localScale = new Vector2(1f, 1f);
            }

        }
        transform.position = new Vector3(transform.position.x, transform.position.y, -1);
    }
}
