/*
 * Clicking a slot other than the currently selected one selects Index in the page controller and
 * in mainData, then spawns a copy of SE.
 */
using UnityEngine;

public class KP_SelectCharactor : MonoBehaviour
{
    public int Index;
    public KP_SelectCharacterControl MainController;
    public KP_MainData mainData;
    public GameObject SE;
    private void OnMouseDown()
    {
        // Clicking the slot that is already selected does nothing, so SE is not spawned again.
        if (MainController.nowselect != Index)
        {
            MainController.clickSelect(Index);
            mainData.ChangePlayerCharactor(Index);
            Instantiate(SE);
        }
        
    }
}
