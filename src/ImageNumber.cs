/*
 * Shows an integer with digit sprites, one SpriteRenderer per digit, where index 0 is the ones
 * place. ResetDisplay takes digits off with % 10 and / 10, so 307 on three renderers shows 7, 0
 * and 3, and digits beyond the renderer count are dropped. With center set, only as many renderers
 * as the number has digits are shown, spaced setWidth * 1.1 apart and centered on this transform.
 * Otherwise HideZero hides the unused higher renderers without moving any.
 */
using UnityEngine;
using UnityEngine.UI;


public class ImageNumber : MonoBehaviour
{
    public int value;

    [Header("放置0~9的數字圖片")]
    public Sprite[] numbers = new Sprite[10];

    [Header("放置顯示數字，位於前者為低位數")]
    public SpriteRenderer[] display;

    [Header("自動置中對齊功能")]
    public bool center;

    public readonly float orginSize = 1.1f;

    public float setWidth = 1;



    public Vector3 orgin;
    private int enableCount;

    private float imageWidth;

    [Header("自動刪除多餘位數功能")]
    public bool HideZero;

    void Awake()
    {
        orgin = transform.position;
    }
    // Start is called before the first frame update
    void Start()
    {

    }

    public void ResetValue()
    {
        value = 0;
        ResetDisplay();
    }

    public void ValuePlus(int p_value)
    {
        value += p_value;
        ResetDisplay();
    }

    public void ValueOverride(int o_value)
    {
        value = o_value;
        ResetDisplay();
    }

    public void ResetDisplay()
    {
        int temp = value;

        for (int i = 0; i < display.Length; i++)
        {
            display[i].sprite = numbers[temp % 10];
            temp /= 10;
        }
        if (center) GetCenter();
        else if (HideZero) GetHideZero();
    }

    public void GetCenter()
    {
        enableCount = value.ToString().Length;
        imageWidth = setWidth * orginSize;

        for (int i = 0; i < display.Length; i++)
        {
            if (enableCount > i)
            {
                display[i].gameObject.SetActive(true);
                // For example, with 3 digits and width 1.1, the ones digit sits at x + 1.1, the
                // tens at x and the hundreds at x - 1.1.
                display[i].transform.position =
                    new Vector3(transform.position.x + (enableCount - 1) * 0.5f * imageWidth - i * (imageWidth),
                    transform.position.y,
                    transform.position.z);

            }
            else display[i].gameObject.SetActive(false);
        }

    }

    public void GetHideZero()
    {
        enableCount = value.ToString().Length;
        for (int i = 0; i < display.Length; i++)
        {
            if (enableCount > i)
            {
                display[i].gameObject.SetActive(true);
            }
            else display[i].gameObject.SetActive(false);
        }

    }

}
