/*
 * Sets CookieGame.CurrentCookie to this GameObject on mouse down before invoking MouseDown, so its
 * listeners can read it; mouse up only invokes MouseUp.
 */
using UnityEngine;
using UnityEngine.Events;

public class CookieDragObj : MonoBehaviour
{
    private void OnMouseDown()
    {
        CookieGame.CurrentCookie = base.gameObject;
        this.MouseDown.Invoke();
    }

    private void OnMouseUp()
    {
        this.MouseUp.Invoke();
    }

    [SerializeField]
    private UnityEvent MouseDown;

    [SerializeField]
    private UnityEvent MouseUp;
}
