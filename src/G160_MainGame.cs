using UnityEngine;

/// <summary>
/// G160 的遊戲主控：由它設定 G160_G2Player.move(0 上，1 下，2 左，3 右，-1 停)。
/// </summary>
public class G160_MainGame : MonoBehaviour
{
}
