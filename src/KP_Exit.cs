/*
 * Works as a back-or-quit button. On the main menu it quits the application. Anywhere else it
 * hides every page in otherPage, shows the main menu again, replays its AudioSource and closes the
 * exit window and mask.
 */
using UnityEngine;

public class KP_Exit : MonoBehaviour
{
    public GameObject ExitWindow;
    public GameObject MainMask;
    public GameObject mainMenu;
    public GameObject[] otherPage;
    private void OnMouseDown()
    {
        CloseOtherPage();
    }

    public void CloseOtherPage()
    {
        if (mainMenu.activeSelf)
        {
            Application.Quit();
            return;
        }
        for (int i = 0; i < otherPage.Length; i++)
        {
            otherPage[i].SetActive(false);
        }
        mainMenu.SetActive(true);
        MainMask.SetActive(false);
        mainMenu.GetComponent<AudioSource>().Play();
        ExitWindow.SetActive(false);
    }
}
