/*
 * Shows braranoPage2.playerPageSave + 1 through the ImageNumber on the same object, e.g. 0 shows
 * 1; when isTotalPage is set, a second ValueOverride replaces it with the current unit's totalPage
 * + 1.
 */
using UnityEngine;

public class braranoNuberStart : MonoBehaviour
{
    public bool isTotalPage;
    public braranoPage2 braranoPage2;

    void Start()
    {
        ImageNumber numberDisplay = this.GetComponent<ImageNumber>();
        numberDisplay.value = braranoPage2.playerPageSave + 1;
        numberDisplay.ValueOverride(numberDisplay.value);

        if (this.isTotalPage == true)
        {
            numberDisplay.ValueOverride((this.braranoPage2.units[braranoPage2.playerNowUnit].totalPage) + 1);
        }

    }
}
