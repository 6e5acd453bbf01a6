using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 黑幕：StartFade 由黑淡入畫面；PlayFade 淡出成黑後呼叫 change.GoScene() 換場景。
/// </summary>
public class C_Fade : MonoBehaviour
{
    public Image blackImage;        //黑幕圖
    public float fadeTime = 1f;     //淡入淡出秒數
    public ChangeScenes change;     //淡出後要切換的場景

    //開場淡入
    public void StartFade()
    {
        StartCoroutine(FadeIn());
    }

    IEnumerator FadeIn()
    {
        blackImage.gameObject.SetActive(true);
        blackImage.color = new Color(0f, 0f, 0f, 1f);
        while (blackImage.color.a > 0f)
        {
            blackImage.color -= new Color(0f, 0f, 0f, 1f / fadeTime * Time.deltaTime);
            yield return null;
        }
        blackImage.gameObject.SetActive(false);
    }

    //淡出後換場景
    public void PlayFade()
    {
        StartCoroutine(FadeOut());
    }

    IEnumerator FadeOut()
    {
        blackImage.gameObject.SetActive(true);
        blackImage.color = new Color(0f, 0f, 0f, 0f);
        while (blackImage.color.a < 1f)
        {
            blackImage.color += new Color(0f, 0f, 0f, 1f / fadeTime * Time.deltaTime);
            yield return null;
        }
        change.GoScene();
    }
}
