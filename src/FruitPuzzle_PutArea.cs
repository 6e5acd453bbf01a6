/*
 * Relays the cursor entering and leaving this object's collider to Inspector-set events, so a
 * listener can track which area is hovered.
 */
using UnityEngine;
using UnityEngine.Events;

public class FruitPuzzle_PutArea : MonoBehaviour
{
    //玩家移動物品時，要記錄現在碰觸到哪個塔區
    [SerializeField] UnityEvent MouseEnter;
    //離開碰撞，也要記錄現在碰觸到哪個塔區
    [SerializeField] UnityEvent MouseExit;

    private void OnMouseEnter()
    {
        MouseEnter.Invoke();
    }
    private void OnMouseExit()
    {
        MouseExit.Invoke();
    }
}
