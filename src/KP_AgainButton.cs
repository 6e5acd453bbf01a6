/*
 * On press, leaves a finished game and returns to character selection. It shows the select page
 * with character 0 chosen in both the page and mainData, then hides the show window and gameplay.
 */
using UnityEngine;

public class KP_AgainButton : MonoBehaviour
{
    public GameObject MainMenu;
    public GameObject SelectPage;
    public GameObject ShowWindow;
    public GameObject GamePlay;
    public KP_MainData mainData;
    public GameObject unitController;
    private bool pushing;
    void OnMouseDown()
    {
        pushing = true;
        SelectPage.SetActive(true);
        SelectPage.GetComponent<KP_SelectCharacterControl>().clickSelect(0);
        mainData.ChangePlayerCharactor(0);
        ShowWindow.SetActive(false);
        GamePlay.SetActive(false);
        // GetComponentsInChildren includes unitController itself and any inactive children. Every
        // child ends up on layer 7, and the root is set back to layer 0 on each pass.
        foreach (Transform t in unitController.GetComponentsInChildren<Transform>(true))
        {
            t.gameObject.layer = 7;
            unitController.layer = 0;
        }
    }

    private void OnMouseUp()
    {
        pushing = false;
    }

    private void OnMouseExit()
    {
        pushing = false;
    }
}
