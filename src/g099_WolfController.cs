/*
 * Walks the wolf left while its walk animation plays, switches to its end animation on a stage
 * win, and deactivates it at local x -0.8, the point the pig controller treats as a loss. Contact
 * with an exploding bomb plays the death animation.
 */
using UnityEngine;

public class g099_WolfController : MonoBehaviour
{
    private Animator anim;
    private Collider2D col;
    private AudioSource audioSource;

    [SerializeField] private AudioClip[] wolfClips = new AudioClip[2];

    private Vector2 startPos;

    void Start()
    {
        anim = GetComponent<Animator>();
        col = GetComponent<Collider2D>();
        audioSource = GetComponent<AudioSource>();
        startPos = transform.position;
    }

    void Update()
    {
        if (anim.GetCurrentAnimatorStateInfo(0).IsName("02_wolf_walk"))
        {
            // Moves 0.5 units per second.
            transform.Translate(Vector2.left * 0.5f * Time.deltaTime);
        }

        if (ThreePigsGame.winStage == true)
        {
            anim.Play("02_wolf_end");
        }
        if (transform.localPosition.x <= -0.8f)
        {
            gameObject.SetActive(false);
        }
    }

    void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.gameObject.name == "Bomb")
        {
            if (collision.gameObject.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("02_bomb_go"))
            {
                // Sound and +200 happen only when no clip is playing, so contact scores once per
                // clip rather than every frame; Random.Range(0, 2) picks clip 0 or 1.
                if (audioSource.isPlaying == false)
                {
                    audioSource.PlayOneShot(wolfClips[Random.Range(0, 2)]);
                    ThreePigsGame.score += 200;
                }
                anim.Play("02_wolf_die");
            }
        }
    }
    /// <summary>
    /// Puts the wolf back at its start position, reactivates it and restarts the walk.
    /// </summary>
    public void PlayAgain()
    {
        transform.position = startPos;
        this.gameObject.SetActive(true);
        anim.Play("02_wolf_walk");
    }
}
