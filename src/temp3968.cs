using UnityEngine;

/// <summary>
/// Shows ToggledObject only while TargetRenderer displays ExpectedSprite, checked every frame.
/// </summary>
public class temp3968 : MonoBehaviour
{
    public SpriteRenderer TargetRenderer;
    public Sprite ExpectedSprite;
    public GameObject ToggledObject;
    // Start is called before the first frame update
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (TargetRenderer.sprite == ExpectedSprite)
        {
            ToggledObject.SetActive(true);
        }
        if (TargetRenderer.sprite != ExpectedSprite)
        {
            ToggledObject.SetActive(false);
        }
    }
}
