/*
 * Relays the Unity mouse press and release on this object's collider to the MouseDown and MouseUp
 * events set in the Inspector.
 */
using UnityEngine;
using UnityEngine.Events;

public class FruitPuzzle_DragObj : MonoBehaviour
{
    //設置物件接收滑鼠事件及要執行的方法
    [SerializeField] UnityEvent MouseDown;
    [SerializeField] UnityEvent MouseUp;
    private void OnMouseDown()
    {
        //在onMouseDown 呼叫
        MouseDown.Invoke();
    }

    private void OnMouseUp()
    {
        //在onMouseUp 呼叫
        MouseUp.Invoke();
    }
}
