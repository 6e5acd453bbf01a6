/*
 * Runs a class-selection menu: a curtain fades in, then every frame a vertical list of class
 * buttons is looped endlessly, snapped to row positions, curved and given a live clock. Start
 * loads saved data, sets the player header, builds the list with clones on both ends and starts a
 * random narration clip. GoScene and LeaveScenes switch to the fade-out, and once the curtain is
 * opaque the audio stops and the sibling ChangeScenes component loads the scene. The static
 * classBtnStartMoveValues keeps the chosen row between scene loads so the list reopens at it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Events;

public class A10_NurserySchool : MonoBehaviour
{
    private enum GameStatus { FADEIN, START, FADEOUT }

    [Header("關卡按鈕")]
    public List<GameObject> ClassBtn = new List<GameObject>();

    [Header("弧度")]
    public bool radianEffect = true;
    public float radianValues = 0.5f;

    [Space(5)]
    public Audio audio;
    [System.Serializable]
    public class Audio
    {
        public AudioSource BGM;
        [Space(5)]
        public AudioSource Narrator;
        public AudioClip[] OS_Introduce;
        [Space(5)]
        public AudioSource[] SoundEffects;
        public AudioClip SE_Click;
    }
    [Space(5)]
    public Image Curtain;
    [Header("UI物件")]
    public Image Head;
    public Sprite[] HeadSpr;
    public TMP_Text UserName;
    public TMP_Text DateTimeText;
    public TMP_Text DownVersion;
    public GameObject VersionObj;
    public Sprite[] ClassBtnSpr;
    public Sprite[] ClassBtnSpr_Lock;
    /// <summary>
    /// Indexed in step with ClassBtnSpr and ClassBtnSpr_Lock by ClassBtn position during the lock
    /// pass, so each needs one entry per row present before cloning.
    /// </summary>
    public bool[] classBtnActive;

    [Header("物件")]
    public ScrollRect scrollRect;
    public RectTransform viewPortTransform;
    public RectTransform contentPanelTransform;
    public RectTransform sampleListItem;
    public VerticalLayoutGroup VLG;
    public RectTransform[] ItemList;

    private float fadeTime = 0.5f;
    /// <summary>
    /// Velocity captured before a wrap jump and restored on the following frame while isUpdated is
    /// true.
    /// </summary>
    private Vector2 OldVelocity;
    private bool isUpdated;

    private bool isSnapped = false;
    /// <summary>
    /// Accumulates snapForce * deltaTime while snapping and limits each MoveTowards step; cleared
    /// when speed rises above 200.
    /// </summary>
    private float snapSpeed;
    public float snapForce;

    private string[] scenesList = { "Scenes_A28", "Scenes_A29", "Scenes_A30", "Scenes_A31", "Scenes_A32", "Scenes_A33" };

    private bool isLeaving;

    /// <summary>
    /// Static so it persists across scene loads; 1 means y 0, and 0 is replaced by ItemList.Length
    /// when the list is built.
    /// </summary>
    public static int classBtnStartMoveValues = 1; // 班級回復位置

    private GameStatus status = GameStatus.FADEIN;
    void Start()
    {
        // Data must be loaded before MainData.usePlayer chooses the header sprite and name.
        MainData.LoadAll();
        SystemData.LoadSystem();

        isUpdated = false;
        OldVelocity = Vector2.zero;

        DownVersion.text = SystemData.version;
        VersionObj.SetActive(false);

        Head.sprite = HeadSpr[MainData.usePlayer];
        UserName.text = MainData.savedata.usePlayerName[MainData.usePlayer];
        ResetClassBtn();

        // The integer Random.Range never returns its upper bound, so every clip can be chosen; an
        // empty array makes the index 0 lookup throw.
        audio.Narrator.clip = audio.OS_Introduce[Random.Range(0, audio.OS_Introduce.Length)];
        audio.Narrator.Play();
    }

    // Update is called once per frame
    void Update()
    {
        GameLoop();
    }

    void GameLoop()
    {
        switch (status)
        {
            // 淡入
            case GameStatus.FADEIN:
                if (Curtain.color.a > 0)
                {
                    Curtain.enabled = true;
                    // Subtracts deltaTime / 0.5 from alpha per frame, about half a second from
                    // opaque; reaching 0 or below hides the curtain and enters START.
                    Curtain.color -= new Color(0f, 0f, 0f, Time.deltaTime / fadeTime);
                }
                else
                {
                    Curtain.enabled = false;
                    status = GameStatus.START;
                }
                break;

            // 遊戲中
            case GameStatus.START:
                LoopSystem();
                SnapSystem();
                RadianSystem();
                TimeDisplay();
                break;

            // 淡出
            case GameStatus.FADEOUT:
                Curtain.enabled = true;
                if (Curtain.color.a < 1f)
                {
                    Curtain.color += new Color(0f, 0f, 0f, Time.deltaTime / fadeTime);
                }
                else
                {
                    // Later frames keep finding the curtain opaque, so isLeaving limits the scene
                    // change to one request.
                    if (isLeaving == false)
                    {
                        isLeaving = true;
                        audio.BGM.Stop();
                        audio.Narrator.Stop();
                        GetComponent<ChangeScenes>().GoScene();
                    }
                }
                break;
        }
    }

    public void LeaveScenes()
    {
        // Value 1 makes the list open at y 0 on the next visit.
        classBtnStartMoveValues = 1;
        status = GameStatus.FADEOUT;
    }

    public void GoScene(int index)
    {
        classBtnStartMoveValues = index;
        // Index 1 loads Scenes_A29 and stores 1, so the list later reopens at y 337 * (1 - 1) = 0.
        GetComponent<ChangeScenes>().ScenesID = scenesList[index];
        status = GameStatus.FADEOUT;
    }

    void ResetClassBtn()
    {
        if (classBtnStartMoveValues == 0)
        {
            classBtnStartMoveValues = ItemList.Length;
        }

        for (int i = 0; i < contentPanelTransform.transform.childCount; i++)
        {
            ClassBtn.Add(contentPanelTransform.transform.GetChild(i).gameObject);
        }

        for (int i = 0; i < ClassBtn.Count; i++)
        {
            if (classBtnActive[i] == true)
            {
                ClassBtn[i].GetComponent<Image>().sprite = ClassBtnSpr[i];
                ClassBtn[i].GetComponent<Button>().enabled = true;
            }
            else
            {
                ClassBtn[i].GetComponent<Image>().sprite = ClassBtnSpr_Lock[i];
                ClassBtn[i].GetComponent<Button>().enabled = false;
            }
        }

        // Rows that fit the viewport, rounded up: height 1000 over 300 + 37 gives about 2.97, so 3
        // clones per batch.
        int itemsToAdd = Mathf.CeilToInt(viewPortTransform.rect.height / (ItemList[0].rect.height + VLG.spacing));

        for (int i = 0; i < itemsToAdd; i++)
        {
            // Clones made after the lock pass copy the sprite and button state their source rows
            // already have.
            RectTransform RT = Instantiate(ItemList[i % ItemList.Length], contentPanelTransform);
            RT.SetAsLastSibling();
            ClassBtn.Add(RT.gameObject);
        }

        for (int i = 0; i < itemsToAdd; i++)
        {
            // Reverse order: 6 rows and 3 clones give rows 5, 4, 3; the while loop wraps
            // negatives, so -1 becomes 5.
            int index = ItemList.Length - i - 1;
            while (index < 0) { index += ItemList.Length; }
            RectTransform RT = Instantiate(ItemList[index], contentPanelTransform);
            RT.SetAsLastSibling();
            ClassBtn.Add(RT.gameObject);
        }
        float itemPosY = 337f;
        // A fixed 337 per row: stored value 4 puts the content at y 1011, and stored 0 with 6 rows
        // gives 1685.
        contentPanelTransform.localPosition = new Vector3(contentPanelTransform.localPosition.x, itemPosY * (classBtnStartMoveValues - 1), contentPanelTransform.localPosition.z);
    }

    // 長廊效果
    void LoopSystem()
    {
        // The frame after a jump, the saved velocity is written back so the wrap keeps the scroll
        // momentum.
        if (isUpdated == true)
        {
            isUpdated = false;
            scrollRect.velocity = OldVelocity;
        }

        // Past one full set of rows the content moves back by that height: 6 rows at 337 means y
        // 2100 becomes 78.
        if (contentPanelTransform.localPosition.y > ItemList.Length * (ItemList[0].rect.height + VLG.spacing))
        {
            // Layout is refreshed first so the velocity and position read here are current.
            Canvas.ForceUpdateCanvases();
            OldVelocity = scrollRect.velocity;
            contentPanelTransform.localPosition -= new Vector3(0f, ItemList.Length * (ItemList[0].rect.height + VLG.spacing), 0f);

            isUpdated = true;
        }

        // Below 0 the content moves forward by the same height, so y -20 becomes 2002 with 6 rows
        // at 337.
        if (contentPanelTransform.localPosition.y < 0f)
        {
            Canvas.ForceUpdateCanvases();
            OldVelocity = scrollRect.velocity;
            contentPanelTransform.localPosition += new Vector3(0f, ItemList.Length * (ItemList[0].rect.height + VLG.spacing), 0f);

            isUpdated = true;
        }
    }

    // 對齊裝置
    void SnapSystem()
    {
        // Row to snap to: y 500 over a 337 step gives 1.48, rounded to 1, so the target is 337.
        int posTo = Mathf.RoundToInt(contentPanelTransform.localPosition.y / (sampleListItem.rect.height + VLG.spacing));
        // Snapping begins under speed 200 and halts the scroll; at exactly 200 neither branch
        // changes anything.
        if (scrollRect.velocity.magnitude < 200f && isSnapped == false)
        {
            scrollRect.velocity = Vector2.zero;
            snapSpeed += snapForce * Time.deltaTime;
            contentPanelTransform.localPosition = new Vector3(contentPanelTransform.localPosition.x, Mathf.MoveTowards(contentPanelTransform.localPosition.y, posTo * (sampleListItem.rect.height + VLG.spacing), snapSpeed), contentPanelTransform.localPosition.z);
            // MoveTowards lands exactly on the target once within one step, so the equality test
            // ends the snap.
            if (contentPanelTransform.localPosition.y == posTo * (sampleListItem.rect.height + VLG.spacing))
            {
                isSnapped = true;
            }
        }
        if (scrollRect.velocity.magnitude > 200f)
        {
            isSnapped = false;
            snapSpeed = 0;
        }
    }

    // 弧度
    void RadianSystem()
    {
        // Applies the curve to every row each frame in START; radianEffect is not read here.
        for (int i = 0; i < ClassBtn.Count; i++)
        {
            float offset;

            if (ClassBtn[i].transform.position.y * 100f > 296.5f)
            {
                // Above world y 2.965 rows bend left: y 3.5 with radianValues 0.5 gives offset
                // -0.2675, so x 3.4825.
                offset = -(ClassBtn[i].transform.position.y - 2.965f) * radianValues;
            }
            else if (ClassBtn[i].transform.position.y * 100f < -377.5f)
            {
                // Below world y -3.775 the offset is negative too: y -4.5 gives -0.3625, so x
                // 3.3875.
                offset = (ClassBtn[i].transform.position.y + 3.775f) * radianValues;
            }
            else
            {
                offset = 0;
            }

            // World x is assigned directly every frame, so rows inside the band sit at 3.75.
            ClassBtn[i].transform.position = new Vector3(3.75f + offset, ClassBtn[i].transform.position.y, ClassBtn[i].transform.position.z);
        }
    }

    // 時間顯示字串
    void TimeDisplay()
    {
        // Only the minute is zero-padded: 14 hours 7 minutes reads 14:07.
        DateTimeText.text = System.DateTime.Now.Hour + ":" + System.DateTime.Now.Minute.ToString().PadLeft(2, '0');
    }

    // 角色語音
    public void PlaySE(AudioClip SE_Clip)
    {
        // Plays on the first idle source; with all sources busy the clip is skipped.
        for (int i = 0; i < audio.SoundEffects.Length; i++)
        {
            if (audio.SoundEffects[i].isPlaying == false)
            {
                audio.SoundEffects[i].clip = SE_Clip;
                audio.SoundEffects[i].Play();
                break;
            }
        }
    }
}
