/*
 * Shows one sprite from images on TargetRenderer, clamping any index past the end to the last
 * sprite.
 */
using UnityEngine;
using UnityEngine.UI;
public class ChangeImageWithIndex : MonoBehaviour
{
    public Sprite[] images;
    public SpriteRenderer TargetRenderer;
    public void changeImage(int index)
    {
        if (index >= images.Length) index = images.Length - 1;
        TargetRenderer.sprite = images[index];
    }
}
