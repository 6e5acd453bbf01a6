/*
 * Swaps this object's sprite to the types entry at a given index.
 */
using UnityEngine;

public class KP_QuestType : MonoBehaviour
{
    public Sprite[] types;
    SpriteRenderer sr;
    void Awake()
    {
        sr = GetComponent<SpriteRenderer>();
    }
    public void setTypeSprite(int type)
    {
        sr.sprite = types[type];
    }

}
