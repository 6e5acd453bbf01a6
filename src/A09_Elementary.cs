/*
 * Drives a class-selection menu: a curtain fades in, then each frame a vertical list of class
 * buttons is wrapped into an endless loop, snapped to row positions, bent into a curve, and a
 * clock label is refreshed. Start loads saved data, fills the player header, builds the list and
 * plays a random narration clip. Button handlers pick a target scene and switch to the fade-out,
 * and once the curtain is opaque the audio stops and the ChangeScenes component on this object
 * loads the scene. The static classBtnStartMoveValues carries the chosen row across scene loads so
 * the list reopens scrolled to it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Events;

public class A09_Elementary : MonoBehaviour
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
    /// Read together with ClassBtnSpr and ClassBtnSpr_Lock by ClassBtn index during the lock pass,
    /// so each needs an entry for every row listed before cloning.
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
    /// Scroll velocity saved just before a wrap jump and written back on the next frame while
    /// isUpdated is set.
    /// </summary>
    private Vector2 OldVelocity;
    private bool isUpdated;

    private bool isSnapped = false;
    /// <summary>
    /// Grows by snapForce * deltaTime each snapping frame and caps how far MoveTowards may step;
    /// reset to 0 once the list moves fast again.
    /// </summary>
    private float snapSpeed;
    public float snapForce;

    private string[] scenesList = { "Scenes_A17", "Scenes_A18", "Scenes_A19", "Scenes_A20", "Scenes_A21", "Scenes_A22" };

    private bool isLeaving;

    /// <summary>
    /// Static, so it survives scene loads; 1 opens the list at y 0, and 0 is turned into
    /// ItemList.Length in ResetClassBtn.
    /// </summary>
    public static int classBtnStartMoveValues = 1; // 班級回復位置

    private GameStatus status = GameStatus.FADEIN;
    void Start()
    {
        // Saved data must load before MainData.usePlayer picks the header sprite and name below.
        MainData.LoadAll();
        SystemData.LoadSystem();

        isUpdated = false;
        OldVelocity = Vector2.zero;

        DownVersion.text = SystemData.version;
        VersionObj.SetActive(false);

        Head.sprite = HeadSpr[MainData.usePlayer];
        UserName.text = MainData.savedata.usePlayerName[MainData.usePlayer];
        ResetClassBtn();

        // Random.Range with ints excludes the upper bound, so any clip can be picked; an empty
        // array makes the index 0 lookup throw.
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
                    // Alpha drops by deltaTime / 0.5 each frame, so an opaque curtain clears in
                    // about half a second; the first frame at or below 0 disables it and starts
                    // play.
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
                    // The curtain stays opaque on every later frame, so isLeaving keeps the scene
                    // change from being requested again.
                    if(isLeaving == false)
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
        // Resetting to 1 makes the list reopen at y 0 when this scene is next loaded.
        classBtnStartMoveValues = 1;
        status = GameStatus.FADEOUT;
    }

    public void GoScene(int index)
    {
        classBtnStartMoveValues = index;
        // index picks both the scene and the row remembered for return: index 2 loads Scenes_A19
        // and later reopens at y 337 * (2 - 1) = 337.
        GetComponent<ChangeScenes>().ScenesID = scenesList[index];
        status = GameStatus.FADEOUT;
    }

    void ResetClassBtn()
    {
        if(classBtnStartMoveValues == 0)
        {
            classBtnStartMoveValues = ItemList.Length;
        }

        for (int i = 0; i < contentPanelTransform.transform.childCount; i++)
        {
            ClassBtn.Add(contentPanelTransform.transform.GetChild(i).gameObject);
        }

        for (int i = 0; i < ClassBtn.Count; i++)
        {
            if(classBtnActive[i] == true)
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

        // Rows needed to fill the viewport, rounded up: a 1000-high viewport with 300-high rows
        // and 37 spacing gives 1000 / 337 ≈ 2.97, so 3.
        int itemsToAdd = Mathf.CeilToInt(viewPortTransform.rect.height / (ItemList[0].rect.height + VLG.spacing));

        for (int i = 0; i < itemsToAdd; i++)
        {
            // i % ItemList.Length wraps when more clones are needed than there are rows.
            RectTransform RT = Instantiate(ItemList[i % ItemList.Length], contentPanelTransform);
            RT.SetAsLastSibling();
            // The clones are copies of rows already through the lock pass, so they carry the same
            // sprite and button state.
            ClassBtn.Add(RT.gameObject);
        }

        for (int i = 0; i < itemsToAdd; i++)
        {
            // The second batch walks backwards: with 6 rows and itemsToAdd 3 it clones rows 5, 4,
            // 3, and the while loop wraps indices below 0, so -2 becomes 4.
            int index = ItemList.Length - i - 1;
            while (index < 0) { index += ItemList.Length; }
            RectTransform RT = Instantiate(ItemList[index], contentPanelTransform);
            RT.SetAsLastSibling();
            ClassBtn.Add(RT.gameObject);
        }
        float itemPosY = 337f;
        // Offset uses a fixed 337 per row: a stored value of 3 puts the content at y 674, and a
        // stored 0 with 6 rows becomes 6, giving 1685.
        contentPanelTransform.localPosition = new Vector3(contentPanelTransform.localPosition.x, itemPosY * (classBtnStartMoveValues - 1), contentPanelTransform.localPosition.z);
    }

    // 長廊效果
    void LoopSystem()
    {
        // Runs the frame after a jump, putting back the velocity read before it so the wrap does
        // not alter the scroll momentum.
        if (isUpdated == true)
        {
            isUpdated = false;
            scrollRect.velocity = OldVelocity;
        }

        // Wrap distance is one full set of rows: 6 rows at 300 + 37 make 2022, so y 2050 jumps
        // back to 28.
        if (contentPanelTransform.localPosition.y > ItemList.Length * (ItemList[0].rect.height + VLG.spacing))
        {
            // Layout is brought up to date before the velocity is read and the content moved.
            Canvas.ForceUpdateCanvases();
            OldVelocity = scrollRect.velocity;
            contentPanelTransform.localPosition -= new Vector3(0f, ItemList.Length * (ItemList[0].rect.height + VLG.spacing), 0f);

            isUpdated = true;
        }

        // Scrolling above the first row jumps forward by the same distance, so y -10 becomes 2012
        // with 6 rows at 337.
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
        // Nearest row index: y 800 with rows of 337 gives 2.37, rounded to 2, so the target is
        // 674.
        int posTo = Mathf.RoundToInt(contentPanelTransform.localPosition.y / (sampleListItem.rect.height + VLG.spacing));
        // Snapping starts below speed 200 and stops the scroll; at exactly 200 neither branch runs
        // and state is kept.
        if (scrollRect.velocity.magnitude < 200f && isSnapped == false)
        {
            scrollRect.velocity = Vector2.zero;
            snapSpeed += snapForce * Time.deltaTime;
            contentPanelTransform.localPosition = new Vector3(contentPanelTransform.localPosition.x, Mathf.MoveTowards(contentPanelTransform.localPosition.y, posTo * (sampleListItem.rect.height + VLG.spacing), snapSpeed), contentPanelTransform.localPosition.z);
            // Exact equality holds because MoveTowards returns the target itself once it is within
            // one step.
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
        // Runs on every row, clones included, while radianEffect is on.
        if (radianEffect == false) return;
        for (int i = 0; i < ClassBtn.Count; i++)
        {
            float offset;

            // Thresholds are world y 2.965 and -3.775; with radianValues 0.5, a row at y 4 gets
            // offset -0.5175, so x 3.2325.
            if (ClassBtn[i].transform.position.y * 100f > 296.5f)
            {
                offset = -(ClassBtn[i].transform.position.y - 2.965f) * radianValues;
            }
            else if (ClassBtn[i].transform.position.y * 100f < -377.5f)
            {
                // Below the band the offset is also negative: y -5 gives (-5 + 3.775) * 0.5 =
                // -0.6125, so rows bend left at both ends.
                offset = (ClassBtn[i].transform.position.y + 3.775f) * radianValues;
            }
            else
            {
                offset = 0;
            }

            // World x is set outright each frame, so rows inside the band return to 3.75.
            ClassBtn[i].transform.position = new Vector3(3.75f + offset, ClassBtn[i].transform.position.y, ClassBtn[i].transform.position.z);
        }
    }

    // 時間顯示字串
    void TimeDisplay()
    {
        // Hour is not padded, minute is: 9 hours 5 minutes shows as 9:05.
        DateTimeText.text = System.DateTime.Now.Hour + ":" + System.DateTime.Now.Minute.ToString().PadLeft(2, '0');
    }

    // 角色語音
    public void PlaySE(AudioClip SE_Clip)
    {
        // Uses the first idle source; if every source is busy the clip is not played.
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
