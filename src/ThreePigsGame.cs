/*
 * Runs a three-stage drag puzzle scene: an intro video fades in, page02 holds the play stages, and
 * page03 the ending video. Update checks the page state every frame. It spawns each stage's
 * prefabs when the static level changes and marks the stage won once every spawned object reports
 * onHouse. After the stage voice finishes, it moves to the next level. score, level, winStage and
 * nextStage are public statics that other scripts can change, and g099_PigController.gameOver
 * starts the game-over sequence. Initialize resets all this state and is run by Start and
 * PlayAgain.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public class ThreePigsGame : MonoBehaviour
{
    [SerializeField]
    private VideoPlayer videoPlayer;
    [SerializeField]
    private VideoPlayer page03VideoPlayer;

    [Header("GameObjects")]
    [SerializeField]
    private CanvasScaler canvasScaler;
    [SerializeField]
    private Image Curtain;
    [SerializeField]
    private SpriteRenderer bg;
    [SerializeField]
    private SpriteRenderer objectGroup;
    [SerializeField]
    private GameObject ObjectSpawnPos;
    [SerializeField]
    private SpriteRenderer UIStageRenderer;
    [SerializeField]
    private Sprite[] bgs = new Sprite[3];
    [SerializeField]
    private Sprite[] objectGroups = new Sprite[3];
    [SerializeField]
    private GameObject[] stage1Prefabs = new GameObject[3];
    [SerializeField]
    private GameObject[] stage2Prefabs = new GameObject[4];
    [SerializeField]
    private GameObject[] stage3Prefabs = new GameObject[5];
    [SerializeField]
    private Sprite[] UIStages = new Sprite[3];
    [SerializeField]
    private SpriteRenderer[] scores = new SpriteRenderer[6];
    [SerializeField]
    private Sprite[] numbers = new Sprite[10];
    [SerializeField]
    private AudioClip[] stageClips = new AudioClip[3];
    [SerializeField]
    private Sprite[] stages = new Sprite[3];
    /// <summary>
    /// Start fills this with the three per-stage arrays in order, so the list index equals level.
    /// </summary>
    private List<GameObject[]> stagePrefabs = new List<GameObject[]>();
    /// <summary>
    /// The spawn positions sit 2.45 units apart in one row. A stage's j-th prefab goes to
    /// instanPos[j], so a stage can have at most five prefabs.
    /// </summary>
    private Vector2[] instanPos = { new Vector2(-8.3f, -4.9f), new Vector2(-5.85f, -4.9f), new Vector2(-3.4f, -4.9f), new Vector2(-0.95f, -4.9f), new Vector2(1.5f, -4.9f) };

    [Header("Audio Players")]
    [SerializeField]
    private AudioSource BGMPlayer;
    [SerializeField]
    private AudioSource SEPlayer;
    [SerializeField]
    private AudioSource Voice;
    [SerializeField]
    private AudioClip exitSE;
    [SerializeField]
    private AudioClip page01Bgm;
    [SerializeField]
    private AudioClip page01Voice;
    [SerializeField]
    private AudioClip page02Bgm;
    [SerializeField]
    private AudioClip gameOverClip;
    [SerializeField]
    private AudioClip winBGM;

    [Header("Pages")]
    [SerializeField]
    private GameObject page02;
    [SerializeField]
    private GameObject page03;
    [SerializeField]
    private GameObject GameOver;

    [Header("Animator")]
    [SerializeField]
    private Animator stageAnim;
    [SerializeField]
    private SpriteRenderer stageRenderer;
    [SerializeField]
    private Animator gameOverAnim;

    public ChangeScenes ChangeS;
    /// <summary>
    /// Each frame the curtain alpha moves by deltaTime divided by these values, so a full fade in
    /// takes about 1 second and a full fade out about 0.5.
    /// </summary>
    private float fadeInTime = 1.0f;
    private float fadeOutTime = 0.5f;
    private bool FadeInFlag;
    private bool FadeOutFlag;
    private bool isPage2BgmHasPlayed;
    private bool stageVoiceHasPlayed;
    private bool stageHasPlayed;
    private bool gameOverSEHasPlayed;

    public static bool winStage;
    public static bool nextStage;
    public static int level;
    public static int score;
    private int previousScore;
    /// <summary>
    /// Holds the level last drawn. Initialize sets it to -1, so level 0 is spawned on the first
    /// frame page02 is active.
    /// </summary>
    private int previousLevel;

    void Start()
    {
        UpdateUsageHistory.UpdateData(new string[] { "遊樂園", "三隻小豬" });
        BGMPlayer.clip = page01Bgm;
        BGMPlayer.Play();
        Voice.clip = page01Voice;
        Voice.Play();
        stagePrefabs.Add(stage1Prefabs);
        stagePrefabs.Add(stage2Prefabs);
        stagePrefabs.Add(stage3Prefabs);
        StartCoroutine(PlayVideo());
        Initialize();

        // Windows player and editor use 0.75 and Android uses 1; other platforms keep the scaler's
        // own value.
        if (Application.platform == RuntimePlatform.WindowsPlayer)
        {
            canvasScaler.scaleFactor = 0.75f;
        }else if(Application.platform == RuntimePlatform.WindowsEditor)
        {
            canvasScaler.scaleFactor = 0.75f;
        }else if(Application.platform == RuntimePlatform.Android)
        {
            canvasScaler.scaleFactor = 1f;
        }
    }

    void Update()
    {
        if (FadeInFlag)
        {
            if (Curtain.color.a > 0)
            {
                Curtain.color -= new Color(0, 0, 0, Time.deltaTime / fadeInTime);
            }
            else
            {
                Curtain.enabled = false;
                FadeInFlag = false;
            }
        }

        if (FadeOutFlag)
        {
            if (Curtain.color.a < 1)
            {
                Curtain.color += new Color(0, 0, 0, Time.deltaTime / fadeOutTime);
            }
            else
            {
                FadeOutFlag = false;
                // The scene changes only once the curtain is fully opaque.
                ChangeS.GoScene();
            }
        }

        if (page02.activeInHierarchy)
        {
            if (isPage2BgmHasPlayed == false)
            {
                Voice.Stop();
                BGMPlayer.clip = page02Bgm;
                BGMPlayer.Play();
                isPage2BgmHasPlayed = true;
            }

            if (stageHasPlayed == false)
            {
                stageAnim.Play("stage1");
                stageHasPlayed = true;
            }

            // On a level change, swaps the background, object group and stage art, then spawns one
            // prefab per entry. Clearing stageHasPlayed makes the next frame play the stage1
            // animation again.
            if (previousLevel != level)
            {
                bg.sprite = bgs[level];
                objectGroup.sprite = objectGroups[level];
                stageRenderer.sprite = stages[level];
                UIStageRenderer.sprite = UIStages[level];
                int j = 0;
                foreach (GameObject obj in stagePrefabs[level])
                {
                    Instantiate(obj, instanPos[j], Quaternion.identity, ObjectSpawnPos.transform);
                    j++;
                }
                stageHasPlayed = false;
                previousLevel = level;
            }

            // winStage ends true only when every child reports onHouse. With no children the loop
            // never runs, and winStage keeps its earlier value. Each child must carry a g099_Drag
            // component.
            for (int i = 0; i < ObjectSpawnPos.transform.childCount; i++)
            {
                if (ObjectSpawnPos.transform.GetChild(i).GetComponent<g099_Drag>().onHouse == false)
                {
                    winStage = false;
                    break;
                }
                else
                {
                    winStage = true;
                }
            }

            // Each digit is picked by integer division and modulo 10; 1234, for example, shows as
            // 0,0,1,2,3,4. Scores above 999999 show only their lowest six digits.
            if (previousScore != score)
            {
                //draw actural number 0~5
                scores[0].sprite = numbers[(score / 100000) % 10];
                scores[1].sprite = numbers[(score / 10000) % 10];
                scores[2].sprite = numbers[(score / 1000) % 10];
                scores[3].sprite = numbers[(score / 100) % 10];
                scores[4].sprite = numbers[(score / 10) % 10];
                scores[5].sprite = numbers[score % 10];
                previousScore = score;
            }

            // The stage voice plays once, and the stage advances only on a later frame, after
            // Voice reports it has finished.
            if (winStage)
            {
                if (stageVoiceHasPlayed == false)
                {
                    Voice.PlayOneShot(stageClips[level]);
                    stageVoiceHasPlayed = true;
                }

                if (stageVoiceHasPlayed && !Voice.isPlaying)
                {
                    nextStage = true;
                    winStage = false;
                    stageVoiceHasPlayed = false;
                }
            }

            // Destroy takes effect at the end of the frame, so childCount does not drop during the
            // loop. After the third stage, page02 closes and the win music and ending video start.
            if (nextStage)
            {
                for (int i = 0; i < ObjectSpawnPos.transform.childCount; i++)
                {
                    Destroy(ObjectSpawnPos.transform.GetChild(i).gameObject);
                }
                level++;
                if (level >= 3)
                {
                    page02.SetActive(false);
                    BGMPlayer.clip = null;
                    BGMPlayer.PlayOneShot(winBGM);
                    page03VideoPlayer.Play();
                }
            }

            if (g099_PigController.gameOver)
            {
                gameOverAnim.Play("03_game_over");

                if (!SEPlayer.isPlaying && gameOverSEHasPlayed == false)
                {
                    SEPlayer.PlayOneShot(gameOverClip);
                    gameOverSEHasPlayed = true;
                }

                // The switch to the game-over page waits until that animation state has played
                // through once, when normalizedTime reaches 1.
                if (gameOverAnim.GetCurrentAnimatorStateInfo(0).IsName("03_game_over") && gameOverAnim.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1.0f)
                {
                    BGMPlayer.Stop();
                    GameOver.SetActive(true);
                    page02.SetActive(false);
                }
            }
        }
        else if (page03.activeInHierarchy)
        {
            // The ending page moves on to the game-over page once BGMPlayer reports it is not
            // playing.
            if (!BGMPlayer.isPlaying)
            {
                page03.SetActive(false);
                GameOver.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Resets the flags and statics, hides the game-over page, redraws the level 0 art and a zero
    /// score, and removes spawned objects left from an earlier round.
    /// </summary>
    private void Initialize()
    {
        FadeInFlag = false;
        FadeOutFlag = false;
        stageHasPlayed = false;
        isPage2BgmHasPlayed = false;
        winStage = false;
        nextStage = false;
        stageVoiceHasPlayed = false;
        gameOverSEHasPlayed = false;

        GameOver.SetActive(false);
        level = 0;
        score = 0;
        previousScore = 0;
        previousLevel = -1;

        stageRenderer.sprite = stages[level];
        bg.sprite = bgs[level];
        objectGroup.sprite = objectGroups[level];

        //把星星分數歸零
        scores[0].sprite = numbers[(score / 100000) % 10];
        scores[1].sprite = numbers[(score / 10000) % 10];
        scores[2].sprite = numbers[(score / 1000) % 10];
        scores[3].sprite = numbers[(score / 100) % 10];
        scores[4].sprite = numbers[(score / 10) % 10];
        scores[5].sprite = numbers[score % 10];

        for (int i = 0; i < ObjectSpawnPos.transform.childCount; i++)
        {
            Destroy(ObjectSpawnPos.transform.GetChild(i).gameObject);
        }

        page03VideoPlayer.Pause();
    }

    /// <summary>
    /// Passing true for mute disables the object's Collider2D, and false enables it.
    /// </summary>
    private void DisableCollider(GameObject gameObject, bool mute) { gameObject.GetComponent<Collider2D>().enabled = !mute; }

    /// <summary>
    /// Waits frame by frame until the video is prepared, then plays it. The curtain fade-in starts
    /// only if the player reports playing right after Play.
    /// </summary>
    private IEnumerator PlayVideo()
    {
        videoPlayer.Prepare();
        while (!videoPlayer.isPrepared)
        {
            yield return null;
        }
        videoPlayer.Play();
        if (videoPlayer.isPlaying)
        {
            FadeInFlag = true;
        }
    }

    ///Make sure all element in the list are unique without overlap each others.
    private List<int> GenerateUniqueRandomNumbers(int min, int max, int count)
    {
        // The int overload of Random.Range excludes its upper bound, which is why max + 1 is used.
        // count must not exceed max - min + 1, or the loop never ends.
        List<int> uniqueNumbers = new List<int>();

        while (uniqueNumbers.Count < count)
        {
            int randomNumber = Random.Range(min, max + 1);
            if (!uniqueNumbers.Contains(randomNumber))
            {
                uniqueNumbers.Add(randomNumber);
            }
        }

        return uniqueNumbers;
    }

    /// <summary>
    /// Reactivates both pages. Update checks page02 first, so play resumes there while Initialize
    /// pauses the ending video.
    /// </summary>
    public void PlayAgain()
    {
        SEPlayer.PlayOneShot(exitSE);
        BGMPlayer.Play();
        page02.SetActive(true);
        page03.SetActive(true);
        Initialize();
    }

    /// <summary>
    /// Starts the curtain fade-out; Update calls ChangeS.GoScene once the curtain is opaque.
    /// </summary>
    public void ExitGame()
    {
        SEPlayer.PlayOneShot(exitSE);
        BGMPlayer.Stop();
        Voice.Stop();
        FadeOutFlag = true;
        Curtain.enabled = true;
    }
}
