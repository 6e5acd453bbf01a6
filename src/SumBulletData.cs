/*
 * Drives one moving number pad showing two digits whose sum is stored in myAnser. While the game
 * runs, top pads slide right and under pads slide left each physics step. On touching an end wall,
 * a pad jumps 40 units back and gets new digits. SumBulletGame supplies the speed, target and
 * digit sprites, and SumBulletFeet reads this pad's sum and bounds when the player lands on it.
 */
using UnityEngine;

public class SumBulletData : MonoBehaviour
{
    [HideInInspector]
    public SumBulletGame GameController;
    [HideInInspector]
    public Vector2 startVector = new Vector2(0, 0);
    public int myAnser;
    public bool isTop;
    public bool isUnder;

    public Transform mytransform;
    public SpriteRenderer[] myNumber;
    public BoxCollider2D myBox;
    public GameObject defaultAni;
    public GameObject correctAni;
    public GameObject wrongAni;
    public GameObject leftPos;
    public GameObject rightPos;

    // Start is called before the first frame update
    void Start()
    {
        startVector = transform.position;
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void FixedUpdate()
    {
        if (!GameController.isGameStart)
        {
            return;
        }

        if (isTop)
        {
            // Top pads move 0.005 units per step faster than under pads;
            // SumBulletFeet.moveWithFloor applies the same offsets to carry the player.
            mytransform.position = new Vector2(mytransform.position.x + GameController.bulletSpeed + 0.005f, mytransform.position.y);
        }
        if (isUnder)
        {
            mytransform.position = new Vector2(mytransform.position.x - GameController.bulletSpeed, mytransform.position.y);
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.name == "endWallTop")
        {
            mytransform.position = new Vector2(mytransform.position.x - 40, mytransform.position.y);
        }
        if (collision.name == "endWallUnder")
        {
            mytransform.position = new Vector2(mytransform.position.x + 40, mytransform.position.y);
        }

        // After wrapping, the pad gets its default look and a trigger collider back, and then,
        // with even odds, either a split of the target or two random digits.
        if (collision.name == "endWallUnder" || collision.name == "endWallTop")
        {
            myBox.isTrigger = true;
            defaultAni.SetActive(true);
            correctAni.SetActive(false);
            wrongAni.SetActive(false);
            myNumber[0].color = Color.white;
            myNumber[1].color = Color.white;

            if (Random.Range(0, 2) == 0)
            {
                creatAnserNumber(GameController.theAnser);
            }
            else
            {
                creatWrongNumber();
            }
        }
    }

    private void creatAnserNumber(int anserNumber)
    {
        // Random.Range's integer upper bound is exclusive, so for a target of 7 X runs from 1 to 6
        // and Y from 6 to 1.
        int X = Random.Range(1, anserNumber);
        int Y = anserNumber - X;

        myNumber[0].sprite = GameController.numberSprite[X];
        myNumber[1].sprite = GameController.numberSprite[Y];
        myAnser = X + Y;
    }

    private void creatWrongNumber()
    {
        // Sums run from 2 to 18, and one that happens to equal the target counts as correct in
        // SumBulletFeet.checkAnser.
        int X = Random.Range(1, 10);
        int Y = Random.Range(1, 10);

        myNumber[0].sprite = GameController.numberSprite[X];
        myNumber[1].sprite = GameController.numberSprite[Y];
        myAnser = X + Y;
    }

}
