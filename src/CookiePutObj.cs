/*
 * Sets CookieGame.CurrentPutArea to this GameObject on mouse enter before invoking MouseEnter;
 * mouse exit only invokes MouseExit and leaves that field as it is.
 */
using UnityEngine;
using UnityEngine.Events;

public class CookiePutObj : MonoBehaviour
{
    private void OnMouseEnter()
    {
        CookieGame.CurrentPutArea = base.gameObject;
        this.MouseEnter.Invoke();
    }

    private void OnMouseExit()
    {
        this.MouseExit.Invoke();
    }

    [SerializeField]
    private UnityEvent MouseEnter;

    [SerializeField]
    private UnityEvent MouseExit;
}
