/*
 * Forwards a mouse click on this preset to the main exam system by index; ChangeHandle only shows
 * or hides the check mark.
 */
using UnityEngine;

public class A22_SelectPreset : MonoBehaviour
{
    public int index;

    public GameObject check;
    public A22_ExamMainSystem mainSystem;

    private void OnMouseDown()
    {
        ChangeState();
    }

    public void ChangeState()
    {
        mainSystem.SelectPreset(index);
    }

    public void ChangeHandle(bool state)
    {
        check.SetActive(state);
    }
}
