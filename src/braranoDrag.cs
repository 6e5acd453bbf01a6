using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A part the child drags: it follows the pointer while held, tells CarPartGame through inspector
/// events on press (leftObjClick) and on release (leftObjUp), and keeps where it started.
/// </summary>
public class braranoDrag : MonoBehaviour
{
    public Vector3 startPosition;

    [SerializeField]
    private UnityEvent<SpriteRenderer> MouseDown;

    [SerializeField]
    private UnityEvent<braranoDrag> MouseUp;

    private Vector3 offset;

    void Awake()
    {
        startPosition = transform.position;
    }

    private void OnMouseDown()
    {
        // The offset keeps the part under the same spot of the pointer while it moves.
        offset = transform.position - PointerPosition();
        this.MouseDown.Invoke(GetComponent<SpriteRenderer>());
    }

    private void OnMouseDrag()
    {
        transform.position = PointerPosition() + offset;
    }

    private void OnMouseUp()
    {
        this.MouseUp.Invoke(this);
    }

    private Vector3 PointerPosition()
    {
        Vector3 p = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        p.z = transform.position.z;
        return p;
    }
}
