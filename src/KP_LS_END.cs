/*
 * Ends the lucky spin on a press and hands control back to gameplay.
 */
using UnityEngine;

public class KP_LS_END : MonoBehaviour
{
    public KP_LuckySpinController controller;
    private void OnMouseDown()
    {
        controller.EndLuckySpin();
    }
}
