/*
 * Each physics frame this object touches the object named g215_02_bg_cage, it calls the game's
 * SetGraspFox.
 */
using UnityEngine;

public class FoxCollisionHandler : MonoBehaviour
{
    public FoxPrisonGame maingame;

    private void OnCollisionStay2D(Collision2D coll)
    {
        //対象と接触した際に取った処理
        if (coll.gameObject.name == "g215_02_bg_cage")
        {
            maingame.SetGraspFox();
        }
    }
}
