/*
 * A falling pickup that applies one of three effects to g240_GameLevel and removes itself when it
 * touches an object named Player. It also disappears when it hits an object named Buttom.
 */
using UnityEngine;

public class g240_SpecialItem : MonoBehaviour
{
    //宣告物件
    public g240_GameLevel g240_GameLevel;

    //開啟墜落
    public bool isFall;
    /// <summary>
    /// Falls at fallSpeed units per second, only while isFall is set.
    /// </summary>
    public float fallSpeed = 3f;

    //特殊道具可獲得圖片
    public Sprite[] ItemSpr;
    //分數效果
    public GameObject ScoreEffect;
    public enum Effect
    { 
        GetPoint,Lengthen,Split,
    }
    /// <summary>
    /// Hidden from the inspector; defaults to GetPoint, the enum's first value.
    /// </summary>
    [HideInInspector]public Effect effect;

    void Start()
    {
        
    }

    void Update()
    {
        if (isFall)
        {
            transform.position += (Vector3.down * Time.deltaTime * fallSpeed);
        }
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if (col.transform.name == "Player")
        {
            switch (effect)
            {
                case (Effect.GetPoint):
                    
                    // GetPoint adds 100 to the score and plays a score animation at the pickup's
                    // position.
                    g240_GameLevel.ScoreUI.ValuePlus(100);

                    GameObject Scoreeffect = Instantiate(ScoreEffect, transform.position, Quaternion.identity);
                    Scoreeffect.GetComponent<Animator>().Play("Act");

                    break;

                case (Effect.Lengthen):

                    g240_GameLevel.PlayerLengthen(true);

                    break;

                case (Effect.Split):

                    g240_GameLevel.BallSplit(true);

                    break;
            }

            Destroy(gameObject);
        }
    }

    void OnCollisionEnter2D(Collision2D col)
    {
        if (col.gameObject.name == "Buttom")
        {
            Destroy(gameObject);
        }
    }
}
