/*
 * Clicking opens the character select page with character 0 preselected in the page and in
 * mainData. It also spawns buttonClickSE at this button's position, calls setAwake(true) on the
 * page and hides the help page.
 */
using UnityEngine;

public class KP_StartSelect : MonoBehaviour
{
    public GameObject SelectPage;
    public GameObject helpPage;
    public GameObject buttonClickSE;
    public KP_MainData mainData;
    private void OnMouseDown()
    {
        SelectPage.SetActive(true);
        SelectPage.GetComponent<KP_SelectCharacterControl>().clickSelect(0);
        mainData.ChangePlayerCharactor(0);
        Instantiate(buttonClickSE,transform.position,Quaternion.identity);
        SelectPage.GetComponent<PageControl>().setAwake(true);
        helpPage.SetActive(false);
    }

    private void OnMouseUpAsButton()
    {

    }

}
