/*
 * Highlights one button in a row by swapping its sprite and moving a shared arrow onto it.
 */
using UnityEngine;

public class A22_QuestButton : MonoBehaviour
{
    public SpriteRenderer[] buttons;
    public Sprite button_B;
    public Sprite button_R;
    public GameObject arrow;

    public void ChangeSelect(int index)
    {
        for (int i = 0; i < buttons.Length; i++)
        {
            // An index outside the array leaves every button plain and the arrow where it was.
            if (index==i)
            {
                buttons[i].sprite = button_R;
                arrow.transform.position = buttons[i].transform.position;
            }
            else
            {
                buttons[i].sprite = button_B;
            }
        }
    }

}
