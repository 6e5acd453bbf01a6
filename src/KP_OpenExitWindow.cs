/*
 * Clicking shows the exit window and mask, unless the object in exitWindow is already active.
 */
using UnityEngine;

public class KP_OpenExitWindow : MonoBehaviour
{
    public GameObject ExitWindow;
    public GameObject MainMask;
    public GameObject exitWindow;

    private void OnMouseDown()
    {
        // exitWindow is a separate field from ExitWindow, so both need to be assigned.
        if (exitWindow.activeSelf)
        {
            return;
        }
        ExitWindow.SetActive(true);
        MainMask.SetActive(true);
    }
}
