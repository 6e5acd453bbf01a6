/*
 * Cancels the card help on a press: the voice stops and the help window hides.
 */
using UnityEngine;

public class KP_HelpCancel : MonoBehaviour
{
    public KP_CardHelp Main;
    private void OnMouseDown()
    {
        Main.ForceStop();
    }
}
