/*
 * One selectable list entry: Change toggles its check icon, SetBox grays it out and disables its
 * collider, and clicks go by index to the main exam system, which decides the new state.
 */
using UnityEngine;
using TMPro;

public class A22_Select : MonoBehaviour
{
    public SpriteRenderer box;
    public GameObject gray;

    public BoxCollider2D boxCollider;

    public int index;
    public bool select;
    public GameObject selectIcon;
    public TextMeshPro title;

    public A22_ExamMainSystem main;

    public void Change(bool state)
    {
        select = state;
        selectIcon.SetActive(state);
    }

    public void ChangeTitle(string newname)
    {
        string shortName;

        if (newname.Length>14)
        {
            // Names over 14 characters keep the first 14 plus "...", so a 20-character name shows
            // 17 characters.
            shortName = newname.Substring(0, 14)+"...";
        }else
        {
            shortName = newname;
        }
        title.text = shortName;
    }

    public void SelectChange()
    {
        main.ChangeSelectState(index);
    }

    public void SetBox(bool chk)
    {
        if(chk)
        {
            boxCollider.enabled = true;
            gray.SetActive(false);
        }else
        {
            boxCollider.enabled = false;
            gray.SetActive(true);
        }
    }
}
