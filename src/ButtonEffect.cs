/*
 * Gives a clicked object press feedback: while the mouse is held it shrinks to 0.9 scale and/or
 * tilts to -30 degrees on z, and release sets scale 1 and zero rotation. Only effect_touchZoom and
 * effect_Roll are read here.
 */
using UnityEngine;

public class ButtonEffect : MonoBehaviour
{
    public bool effect_se;//按下之後音效

    public bool effect_touchZoom;//按下的縮小效果

    public bool effect_enterZoom;//與碰到之後的放大效果

    public bool effect_changeImage;//按下之後改變圖片

    public bool effect_gray;//按下灰階

    public bool effect_Roll;//晃動效果

    private void OnMouseDown()
    {
        if(effect_touchZoom)
        {
            transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
        }
        if(effect_Roll)
        {
            transform.eulerAngles = new Vector3(0, 0, -30);
        }
    }

    private void OnMouseUp()
    {
        if(effect_touchZoom)
        {
            transform.localScale = new Vector3(1f, 1f, 1f);
        }
        if(effect_Roll)
        {
            transform.eulerAngles = new Vector3(0, 0, 0);
        }
    }

}
