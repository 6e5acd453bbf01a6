using UnityEngine;

public class G160_G2Player : MonoBehaviour
{
    //メインゲームの情報
    public G160_MainGame maingame;
    //アニメーター
    public Animator animator;
    //リジッドボディ2
    Rigidbody2D rb;

    //移動フラグ(0:上,1:下,２:左,３:右)
    public int move = -1;
    //移動速度
    public float speed = 3f;

    //足音再生用
    public AudioSource walkSE;

    // Start is called before the first frame update
    void Start()
    {
        //情報を格納
        rb = this.GetComponent<Rigidbody2D>();
    }

    /// <summary>
    /// Velocity is replaced each physics step, not added to, so the character moves speed units a
    /// second (3 by default).
    /// </summary>
    void FixedUpdate()
    {
        //移動フラグによって条件分岐
        switch (this.move)
        {
            //移動フラグの上
            case 0:
                //上に加速する
                rb.velocity = Vector3.up * speed;
                //歩くアニメーションを再生
                animator.SetBool("move", true);

                //足音を鳴らす
                walkSE.enabled = true;
                break;

            //移動フラグの下
            case 1:
                //下に加速する
                rb.velocity = Vector3.down * speed;
                //歩くアニメーションを再生
                animator.SetBool("move", true);

                //足音を鳴らす
                walkSE.enabled = true;
                break;

            //移動フラグの左
            case 2:
                //左に加速する
                rb.velocity = Vector3.left * speed;

                //歩くアニメーションを再生
                animator.SetBool("move", true);

                //足音を鳴らす
                walkSE.enabled = true;

                //Xに-1をかけて反転
                this.transform.localScale = new Vector3(-1, 1, 1);
                // This also resets Y and Z scale to 1. Up and down leave the scale as it is, so
                // the character keeps its last horizontal facing.
                break;

            //移動フラグの右
            case 3:
                //右に加速する
                rb.velocity = Vector3.right * speed;

                //歩くアニメーションを再生
                animator.SetBool("move", true);

                //足音を鳴らす
                walkSE.enabled = true;

                //反転を戻す
                this.transform.localScale = new Vector3(1, 1, 1);
                break;

            //移動フラグが未設定
            case -1:

                //歩くアニメーションを終了
                animator.SetBool("move", false);

                //リジッドボディの速度をゼロに
                rb.velocity = Vector3.zero;

                //足音をとめる
                walkSE.enabled = false;
                // A move value other than -1 to 3 matches no case, so velocity, animation and
                // sound stay as they were last set.
                break;
        }
    }
}
