/*
 * Uses skill skillID on a press, but only when the gameplay controller allows a skill to be used.
 */
using UnityEngine;

public class KP_UseSkill : MonoBehaviour
{
    public int skillID;
    public KP_GamePlayController controller;
    private void OnMouseDown()
    {
        if (controller.CanUseSkill)
        {
            controller.UseSkill(skillID);
        }
    }

    private void OnMouseUpAsButton()
    {
        
    }
}
