/*
 * Swaps this object's sprite on mouse hover. The enter sprite shows while the pointer is over the
 * collider, and the exit sprite shows on enable, on exit, on press and when ResetImage is called.
 */
using UnityEngine;

public class ChangeImage : MonoBehaviour
{
    public Sprite imageMouseExit;
    public Sprite imageMouseEnter;

    SpriteRenderer sp;
    /// <summary>
    /// The renderer is cached here because Awake runs before OnEnable, which reads it.
    /// </summary>
    private void Awake()
    {
        sp = GetComponent<SpriteRenderer>();
    }

    private void OnEnable()
    {
        sp.sprite = imageMouseExit;
    }

    void OnMouseEnter()
    {
        sp.sprite = imageMouseEnter; 
    }
    void OnMouseExit()
    {
        
        sp.sprite = imageMouseExit;
    }
    void OnMouseDown()
    {
        sp.sprite = imageMouseExit;
    }
    void OnMouseUp()
    {

    }

    public void ResetImage()
    {
        sp.sprite = imageMouseExit;
    }
}
