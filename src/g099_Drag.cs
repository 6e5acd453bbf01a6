/*
 * Lets a piece be dragged with the pointer and dropped onto a per-level target, or, for an object
 * named "Bomb", released to fall and explode. Drag and Drop bracket a drag: Update moves the
 * rigidbody with the pointer in between, and Drop uses CheckPos to decide whether a piece snaps to
 * its target for ThreePigsGame.level and scores 300 or goes back to spawn. The bomb instead
 * becomes dynamic, explodes once it falls to local y -1.5, and returns after two seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class g099_Drag : MonoBehaviour
{
    private Vector2[] stage1TargetPos = new Vector2[3];
    private Vector2[] stage2TargetPos = new Vector2[4];
    private Vector2[] stage3TargetPos = new Vector2[5];
    /// <summary>
    /// Target positions per level, indexed by ThreePigsGame.level and then by the digit read from
    /// the object's name.
    /// </summary>
    private List<Vector2[]> stageTargetPoss = new List<Vector2[]>();


    private Rigidbody2D rb;
    private Collider2D col;
    private AudioSource audioSource;
    [SerializeField] private AudioClip bombClip, takeClip, putClip, wrongClip;

    private Vector2 offset;
    /// <summary>
    /// spawmPos is where missed pieces and the bomb return to.
    /// </summary>
    private Vector2 spawmPos, originPos, previousPosition;
    /// <summary>
    /// True after CheckPos found the piece within snapping range of its target.
    /// </summary>
    internal bool onHouse;
    private bool isDragging;

    void Start()
    {
        rb = GetComponent<Rigidbody2D>();
        col = GetComponent<Collider2D>();
        audioSource = GetComponent<AudioSource>();
        spawmPos = transform.position;
        previousPosition = spawmPos;

        #region stage1TargetPos

        stage1TargetPos[0] = new Vector2(-6.9f, -2.75f);
        stage1TargetPos[1] = new Vector2(-7.1f, 1.08f);
        stage1TargetPos[2] = new Vector2(-7.97f, -1.58f);

        #endregion
        #region stage2TargetPos

        stage2TargetPos[0] = new Vector2(-5.9f, 0.95f);
        stage2TargetPos[1] = new Vector2(-7.67f, 0.49f);
        stage2TargetPos[2] = new Vector2(-6.52f, -1.56f);
        stage2TargetPos[3] = new Vector2(-6.52f, -2.82f);

        #endregion
        #region stage3TargetPos

        stage3TargetPos[0] = new Vector2(-6.6f, -3.1f);
        stage3TargetPos[1] = new Vector2(-5.85f, -1.95f);
        stage3TargetPos[2] = new Vector2(-5.57f, 1.35f);
        stage3TargetPos[3] = new Vector2(-6.14f, 0.01f);
        stage3TargetPos[4] = new Vector2(-7.87f, 0.35f);

        #endregion
        stageTargetPoss.Add(stage1TargetPos);
        stageTargetPoss.Add(stage2TargetPos);
        stageTargetPoss.Add(stage3TargetPos);

        onHouse = false;
        isDragging = false;
    }

    void Update()
    {
        if (isDragging == true)
        {
            rb.constraints = RigidbodyConstraints2D.FreezeRotation;
            Vector2 target = Camera.main.ScreenToWorldPoint(Input.mousePosition); //screen pixel coords to a world pos
            // offset keeps the grab point under the pointer instead of jumping the object's centre
            // to it.
            rb.MovePosition(target + offset);
        }

        // Once the released bomb reaches local y -1.5 it plays its explosion, becomes kinematic
        // and is held in Y, so this runs once per drop.
        if (gameObject.name == "Bomb" && rb.isKinematic == false && gameObject.transform.localPosition.y <= -1.5f)
        {
            gameObject.GetComponent<Animator>().Play("02_bomb_go");
            audioSource.PlayOneShot(bombClip);
            rb.isKinematic = true;
            rb.constraints = RigidbodyConstraints2D.FreezePositionY;
        }
    }


    private void CheckPos()
    {
        if (this.gameObject.name != "Bomb")
        {
            // Reads the character eight places from the end of the name as a digit (char code
            // minus 48) to pick the target index.
            int i = this.gameObject.name[this.gameObject.name.Length - 8] - 48;
            // Snaps within 0.85 units, e.g. a drop 0.6 units away snaps and one 1.0 away does not.
            if (Vector2.Distance(transform.position, stageTargetPoss[ThreePigsGame.level][i]) <= 0.85f)
            {
                transform.position = stageTargetPoss[ThreePigsGame.level][i];
                onHouse = true;
            }
            else
            {
                onHouse = false;
            }
        }
    }


    public void Drag()
    {
        // No drag starts once ThreePigsGame.winStage is set.
        if (ThreePigsGame.winStage == false)
        {
            audioSource.PlayOneShot(takeClip);
            isDragging = true;
            offset = (Vector2)transform.position - (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition);
            originPos = transform.position;
            if (gameObject.name == "Bomb")
            {
                // Freed constraints let the bomb move in both axes while held.
                rb.constraints = RigidbodyConstraints2D.None;
            }
        }
    }

    public void Drop()
    {
        CheckPos();
        if (gameObject.name == "Bomb")
        {
            rb.isKinematic = false;
            StartCoroutine(BombBackToSpawnPos());
        }
        else
        {
            if (onHouse == true)
            {
                audioSource.PlayOneShot(putClip);
                ThreePigsGame.score += 300;
                int i = this.gameObject.name[this.gameObject.name.Length - 8] - 48;
                transform.position = stageTargetPoss[ThreePigsGame.level][i];
                // Turning off the collider stops the placed piece from being picked up again.
                col.enabled = false;
            }
            else
            {
                transform.position = spawmPos;
                audioSource.PlayOneShot(wrongClip);
            }
        }

        isDragging = false;
    }

    IEnumerator BombBackToSpawnPos()
    {
        // After two seconds the bomb's idle animation is restored and it goes back to spawn; it
        // stays kinematic until the next drop.
        yield return new WaitForSeconds(2f);
        this.gameObject.GetComponent<Animator>().Play("02_bomb");
        this.transform.position = spawmPos;
    }
}
