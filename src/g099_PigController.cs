/*
 * Shows one of three child pigs per level and plays its animation from the shared ThreePigsGame
 * flags, setting the static gameOver when the losing animation finishes. It also restarts the wolf
 * at each new level and consumes ThreePigsGame.nextStage.
 */
using UnityEngine;

public class g099_PigController : MonoBehaviour
{
    private GameObject[] Pigs = new GameObject[3];
    [SerializeField] private GameObject wolf;
    public static bool gameOver;

    void Start()
    {
        for (int i = 0; i < 3; i++)
        {
            Pigs[i] = transform.GetChild(i).gameObject;
        }
        Pigs[0].SetActive(true);
        Pigs[1].SetActive(false);
        Pigs[2].SetActive(false);
        gameOver = false;
    }
    void Update()
    {
        if (ThreePigsGame.winStage == true)
        {
            Pigs[ThreePigsGame.level].GetComponent<Animator>().Play("pigWin");
        }

        if (ThreePigsGame.nextStage == true)
        {
            // Needs level already advanced to at least 1; clearing nextStage at the end makes this
            // swap and wolf restart happen once per level.
            int i = ThreePigsGame.level - 1;
            Pigs[i].SetActive(false);
            Pigs[ThreePigsGame.level].SetActive(true);
            Pigs[ThreePigsGame.level].GetComponent<Animator>().Play("pigIdle");
            wolf.transform.localPosition = new Vector2(8f, -1f);
            wolf.GetComponent<Animator>().Play("02_wolf_walk");
            ThreePigsGame.nextStage = false;
        }
        // -0.8 is the same x at which the wolf deactivates itself.
        if (wolf.transform.localPosition.x <= -0.8f)
        {
            Pigs[ThreePigsGame.level].GetComponent<Animator>().Play("pigLose");
        }
        // gameOver is set only after the losing animation has played to its end.
        if (Pigs[ThreePigsGame.level].GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("pigLose"))
        {
            if (Pigs[ThreePigsGame.level].GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).normalizedTime >= 1f)
            {
                gameOver = true;
            }
        }
    }

    public void PlayAgain()
    {
        Pigs[0].SetActive(true);
        Pigs[1].SetActive(false);
        Pigs[2].SetActive(false);
        gameOver = false;
        Pigs[ThreePigsGame.level].GetComponent<Animator>().Play("pigIdle");
    }
}
