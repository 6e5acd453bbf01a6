/*
 * Tells ToyDeliveryGame about contact: every physics step with an ongoing collision reports 1, and
 * leaving a collision reports -1.
 */
using UnityEngine;

public class ToyDeliveryTrashcan : MonoBehaviour
{
    private void OnCollisionExit2D(Collision2D coll)
    {
        this.maingame.GetFillColor(-1);
    }

    private void OnCollisionStay2D(Collision2D coll)
    {
        Debug.Log("Name ======" + coll.gameObject.name);
        this.maingame.GetFillColor(1);
    }

    public ToyDeliveryGame maingame;
}
