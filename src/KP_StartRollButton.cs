/*
 * Starts the roulette on a press. startRoulette ignores presses after a spin has begun.
 */
using UnityEngine;

public class KP_StartRollButton : MonoBehaviour
{
    public KP_LuckySpinController controller;
    bool pushing;
    private void OnMouseDown()
    {
        controller.startRoulette();
    }

    private void OnMouseUpAsButton()
    {
        
    }
}
