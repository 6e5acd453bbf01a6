/*
 * Drives a full-screen black sprite's alpha over fadeTime seconds in a coroutine. StartFade runs
 * from opaque to clear and then hides this object; PlayFade runs from clear to opaque and then
 * asks change to load its scene.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 黑幕：進場時由黑轉透明（StartFade），離場時由透明轉黑，全黑後換到 change 指定的場景（PlayFade）。
/// </summary>
public class C_Fade : MonoBehaviour
{
    public SpriteRenderer blackImage; //黑幕圖
    public float fadeTime = 1f; //淡入淡出秒數
    public ChangeScenes change; //黑幕全黑後要去的場景

    public void StartFade() //開場：黑幕變透明後關閉
    {
        // Stopping first keeps only one fade running, so a late call replaces an earlier one.
        StopAllCoroutines();
        StartCoroutine(Fade(1f, 0f));
    }

    public void PlayFade() //離場：黑幕變黑後換場景
    {
        StopAllCoroutines();
        StartCoroutine(Fade(0f, 1f));
    }

    IEnumerator Fade(float from, float to)
    {
        Color c = blackImage.color;
        float t = 0;
        while (t < fadeTime)
        {
            // With fadeTime 1, half a second into PlayFade gives alpha 0.5; after the loop the
            // value is snapped to the target.
            c.a = Mathf.Lerp(from, to, t / fadeTime);
            blackImage.color = c;
            t += Time.deltaTime;
            yield return null;
        }
        c.a = to;
        blackImage.color = c;
        // Only PlayFade ends at a positive alpha, so the target tells which fade just finished.
        if (to > 0f)
        {
            change.GoScene();
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
