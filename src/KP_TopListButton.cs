/*
 * A clickable component that carries an integer value and a link to a KP_Rank list.
 */
using UnityEngine;

public class KP_TopListButton : MonoBehaviour
{
    public int value;
    public KP_Rank list;
    private void OnMouseDown()
    {

    }

    private void OnMouseUpAsButton()
    {
        
    }
}
