/*
 * Relays three calls to FoxPrisonGame, ResetCage, GraspFoxEnd and DoorOpenSub, and keeps no state
 * itself.
 */
using UnityEngine;

public class g215Cage : MonoBehaviour
{
    public FoxPrisonGame maingame;

    public void CageAniEnd()
    {
        maingame.ResetCage();
    }

    public void CageDown()
    {
        maingame.GraspFoxEnd();
    }

    public void CheckDoorOpen()
    {
        maingame.DoorOpenSub();
    }
}
