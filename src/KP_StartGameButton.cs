/*
 * On a press, spawns the click sound object at the button, then hides SelectPage and shows
 * GamePlay to start the game.
 */
using UnityEngine;

public class KP_StartGameButton : MonoBehaviour
{
    public GameObject SelectPage;
    public GameObject GamePlay;
    public GameObject buttonClickSE;
    private void OnMouseDown()
    {
        Instantiate(buttonClickSE, transform.position, Quaternion.identity);
        SelectPage.SetActive(false);
        GamePlay.SetActive(true);
    }

    private void OnMouseUpAsButton()
    {

    }
}
