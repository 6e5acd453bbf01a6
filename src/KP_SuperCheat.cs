/*
 * On click, passes ctt to the controller's SuperCheat while CanAnswer is true. ctt is 1 by default
 * and can be changed in the Inspector.
 */
using UnityEngine;

public class KP_SuperCheat : MonoBehaviour
{
    public int ctt = 1;
    public KP_GamePlayController controller;
    private void OnMouseDown()
    {
        if (controller.CanAnswer)
        {
            controller.SuperCheat(ctt);
        }
    }
}
