/*
 * Calls the controller's Cheat on click, but only while CanAnswer is true.
 */
using UnityEngine;

public class KP_CheatButton : MonoBehaviour
{
    public KP_GamePlayController controller;
    private void OnMouseDown()
    {
        if (controller.CanAnswer)
        {
            controller.Cheat();
        }
    }

}
