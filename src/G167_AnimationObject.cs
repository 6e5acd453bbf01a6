using UnityEngine;

/// <summary>
/// 魔法奇兵的角色動畫：0 待機，1 進場/攻擊，2~3 攻擊，4 受傷，5 勝利/倒下，6 死亡/消失。
/// </summary>
public class G167_AnimationObject : MonoBehaviour
{
    public Animator animator;
    public int state;               //目前動畫狀態

    public void ChangeAnimation(int state)
    {
        this.state = state;
        animator.SetInteger("state", state);
    }
}
