/*
 * Holds text and fraction slots for an item; SetContent resets both counters to zero.
 */
using UnityEngine;
using TMPro;

public class A22_ChooseItem : MonoBehaviour
{
    public Transform startPoint;
    public TextMeshPro[] texts;
    public A22_Fraction[] fractions;
    int i_txt = 0;
    int i_fra = 0;

    public void SetContent(string[] contents)
    {
        i_txt = 0;
        i_fra = 0;
    }
}
