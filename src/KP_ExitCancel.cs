/*
 * Clicking closes the exit window and its mask. CloseWIndow can also be called from other code.
 */
using UnityEngine;

public class KP_ExitCancel : MonoBehaviour
{
    public GameObject ExitWindow;
    public GameObject MainMask;

    private void OnMouseDown()
    {
        CloseWIndow();

    }

    public void CloseWIndow()
    {
        ExitWindow.SetActive(false);
        MainMask.SetActive(false);
    }

}
