using System.Collections;
using UnityEngine;

/// <summary>
/// 黑幕：StartFade 開場時黑幕漸漸變透明後關閉；PlayFade 黑幕漸漸蓋上，再由 change 換場景。
/// </summary>
public class C_Fade : MonoBehaviour
{
    public SpriteRenderer black;        //黑幕
    public float fadeTime = 1f;         //淡入淡出秒數
    public ChangeScenes change;         //PlayFade 結束後要換的場景

    public void StartFade()
    {
        StartCoroutine(Fade(1f, 0f));
    }

    public void PlayFade()
    {
        StartCoroutine(Fade(0f, 1f));
    }

    IEnumerator Fade(float from, float to)
    {
        for (float t = 0; t < fadeTime; t += Time.deltaTime)
        {
            black.color = new Color(0, 0, 0, Mathf.Lerp(from, to, t / fadeTime));
            yield return null;
        }

        black.color = new Color(0, 0, 0, to);

        if (to > 0)
        {
            change.GoScene();
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
