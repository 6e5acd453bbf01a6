/*
 * Tells OrganMatchGame which numbered object it touches: names starting "01" to "05" report 0 to
 * 4, and any contact ending reports -1.
 */
using UnityEngine;
using UnityEngine.UI;

public class OrganMatchGameCollide : MonoBehaviour
{
    public OrganMatchGame maingame;

    void OnCollisionExit2D(Collision2D coll)
    {
        maingame.GetFillColor(-1);
    }

    void OnCollisionStay2D(Collision2D coll)
    {
        var TName = coll.gameObject.name.Substring(0, 2);
        for (int n = 0; n < 5; n++)
        {
            if (TName == "0" + (n + 1).ToString())
            {
                maingame.GetFillColor(n);
            }
        }
    }
}
