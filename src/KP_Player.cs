/*
 * Wraps the player character's Animator: it fires triggers by name, resets to the default pose
 * with white tint, moves the whole hierarchy between layers, and can destroy the object. The
 * Animator is looked up once in Awake from this same GameObject.
 */
using UnityEngine;

public class KP_Player : MonoBehaviour
{
    GameObject nowPlayer;
    Animator p_Animator;
    private void Awake()
    {
        nowPlayer = gameObject;
        p_Animator = GetComponent<Animator>();
    }

    public void SetPlayerAnimate(string flag)
    {
        p_Animator.SetTrigger(flag);
    }

    public void AniReset()
    {
        p_Animator.Rebind();
        p_Animator.Update(0f);
        SpriteRenderer[] Children = GetComponentsInChildren<SpriteRenderer>(true);
        foreach (SpriteRenderer t in Children)
        {
            // Opaque white restores every child sprite to its untinted colour.
            t.color = new Color32(255, 255, 255, 255);
        }
    }

    public void moveLayer(int la)
    {
        Transform[] Children = GetComponentsInChildren<Transform>(true);
        foreach (Transform t in Children)
        {
            t.gameObject.layer = la;
        }
    }

    public void DestroyMe()
    {
        Destroy(gameObject);
    }
}
