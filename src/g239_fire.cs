/*
 * Moves a fireball down its local y axis by 0.1 each physics step and destroys its father object
 * when it touches any trigger other than the two arrow buttons, when the game clears the screen,
 * or when it falls below local y 0 or off the bottom of the camera view.
 */
using UnityEngine;

public class g239_fire : MonoBehaviour
{
    public ArrowGame Game;
    public GameObject father;
    private void Update()
    {
        // A father at z -2 freezes all of this script's logic.
        if (father.transform.position.z == -2)
        {
            return;
        }
        // 如果要消除就觸發
        if (Game.isDeleteAll)
        {
            killMySelf();
        }

        if (transform.localPosition.y < 0)
        {
            Destroy(this.father);
        }

        if (Camera.main.WorldToScreenPoint(transform.position).y < 0)
        {
            Destroy(this.father);
        }
    }

    private void FixedUpdate()
    {
        if (father.transform.position.z == -2)
        {
            return;
        }
        transform.localPosition = new Vector2(transform.localPosition.x, transform.localPosition.y - 0.1f);
        
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.name == "btn_left") 
        {
            return;
        }
        if (collision.name == "btn_right")
        {
            return;
        }
        Destroy(father);
    }

    private void killMySelf()
    {
        Destroy(father);
    }
}
