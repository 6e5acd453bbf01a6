/*
 * Makes an object pulse. deformation swings between -Max and Max at Speed per second, widening x
 * by half of it and narrowing y by two thirds of it around the starting scale. With Max 0.05 and
 * Speed 0.03, one swing takes about 3.3 seconds.
 */
using UnityEngine;

public class CharactorImage : MonoBehaviour
{
    private float deformation = 0;
    [SerializeField] public float Max = 0.05f;
    [SerializeField] public float Speed = 0.03f;
    private float ce;
    private float commonSizeX;
    private float commonSizeY;

    // Start is called before the first frame update
    void Start()
    {
        deformation = 0;
        ce = Speed;
        commonSizeX = transform.localScale.x;
        commonSizeY = transform.localScale.y;
    }

    void FixedUpdate()
    {
        if (deformation >= Max)
        {
            ce = -Speed;
        }
        else if (deformation <= -Max)
        {
            ce = Speed;
        }
        deformation += Time.fixedDeltaTime * ce;
        transform.localScale = new Vector2(commonSizeX + deformation / 2, commonSizeY - deformation / 1.5f);
    }
}
