using UnityEngine;

/// <summary>
/// 魔法奇兵的圖示格：ChangeImage 換圖示(0 = 空白，1~9 = 圖示)，PlayEffect 開關答對特效。
/// </summary>
public class G167_Element : MonoBehaviour
{
    public SpriteRenderer icon;     //圖示
    public Sprite[] images;         //0 空白，1~9 圖示
    public GameObject effect;       //答對特效

    public void ChangeImage(int id)
    {
        // id must lie in 0..images.Length-1, or this throws.
        icon.sprite = images[id];
        // Changing the icon always hides the effect, so a reused cell does not keep the previous
        // hit.
        effect.SetActive(false);
    }

    public void PlayEffect(bool play)
    {
        effect.SetActive(play);
    }
}
