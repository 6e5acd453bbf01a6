/*
 * Runs a lobby screen with an endlessly scrolling vertical list of lesson buttons. Start loads
 * player and system data, fills the header, builds the button list with extra cloned copies and
 * plays a random intro voice clip. Each frame a three-state machine first fades a curtain out. In
 * START it wraps the scroll position, snaps to the nearest item, bends buttons near the top and
 * bottom edges and updates the clock. It then fades back in and changes scene once. The static
 * classBtnStartMoveValues keeps the chosen button's list position so the list reopens at that
 * item.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;
public class A11_English : MonoBehaviour
{
    [Serializable]
    public class Audio
    {
        public AudioSource BGM;
        [Space(5)]
        public AudioSource OS;
        public AudioClip[] OS_Introduce;
        [Space(5)]
        public AudioSource[] SE;
        public AudioClip SE_Click;
    }
    [Space(5)]
    public Audio audio;
    enum GameStatus
    { 
        FADEIN, START, FADEOUT
    }
    /// <summary>
    /// Curtain alpha changes by deltaTime / fadeTime each frame, so a full 0-to-1 fade takes about
    /// 0.5 seconds.
    /// </summary>
    private float fadeTime = 0.5f;
    private void Start()
    {
        MainData.LoadAll();
        SystemData.LoadSystem();
        isUpdated = false;
        OldVelocity = Vector2.zero;
        DownVersion.text = SystemData.version;
        VersionObj.SetActive(false);
        Head.sprite = HeadSpr[MainData.usePlayer];
        UserName.text = MainData.savedata.usePlayerName[MainData.usePlayer];
        ResetClassBtn();
        // The int overload of Random.Range excludes its maximum, so any index from 0 to Length-1
        // can be picked; an empty array gives 0 and the indexing throws.
        audio.OS.clip = audio.OS_Introduce[UnityEngine.Random.Range(0, audio.OS_Introduce.Length)];
        audio.OS.Play();
    }
    private void Update()
    {
        GameLoop();
    }
    void GameLoop()
    {
        switch (status)
        {
            case GameStatus.FADEIN:
                // The curtain starts at whatever alpha the scene gives it; once it reaches zero it
                // is hidden and the per-frame list systems begin.
                if (Curtain.color.a > 0)
                {
                    Curtain.enabled = true;
                    Curtain.color -= new Color(0, 0, 0, Time.deltaTime / fadeTime);
                }
                else
                {
                    Curtain.enabled = false;
                    status = GameStatus.START;
                }
                break;
            case GameStatus.START:
                LoopSystem();
                SnapSystem();
                RadianSystem();
                TimeDisplay();
                break;
            case GameStatus.FADEOUT:
                Curtain.enabled = true;
                if (Curtain.color.a < 1)
                {
                    Curtain.color += new Color(0, 0, 0, Time.deltaTime / fadeTime);
                }
                else
                {
                    // FADEOUT keeps running every frame after alpha reaches 1, so isLeaving makes
                    // the scene change fire only once.
                    if (!isLeaving)
                    {
                        isLeaving = true;
                        audio.BGM.Stop();
                        audio.OS.Stop();
                        GetComponent<ChangeScenes>().GoScene();
                    }
                }
                break;
            default: break;
        }
    }
    public void LeaveScenes()
    {
        // A value of 1 makes the next visit start with the content offset at zero in
        // ResetClassBtn.
        classBtnStartMoveValues = 1;
        status = GameStatus.FADEOUT;
    }
    public void GoScene(int index)
    {
        // This stores the position of the pressed button's template in ItemList, not the scene
        // index; if ItemList[2] is named ClassBtn_5, pressing button 5 stores 2.
        classBtnStartMoveValues = MoveValuesTool(index);
        // index must be 0 to 9 to fall inside scenesList.
        GetComponent<ChangeScenes>().ScenesID = scenesList[index];
        status = GameStatus.FADEOUT;
    }
    int MoveValuesTool(int index)
    {
        for (int i = 0; i < ItemList.Length; i++)
        {
            if (ItemList[i].name == string.Format("ClassBtn_{0}", index))
            {
                return i;
            }
        }
        // A result of 0 is later replaced by ItemList.Length in ResetClassBtn.
        return 0;
    }

    //關卡按鈕
    [Header("關卡按鈕")]
    public List<GameObject> ClassBtn = new List<GameObject>();
    string[] scenesList = { "Scenes_A43", "Scenes_A44", "Scenes_A45", "Scenes_A46", "Scenes_A47", "Scenes_A48", "Scenes_A49", "Scenes_A50", "Scenes_A51", "Scenes_A52" };

    [Space(5)]
    public Image Curtain;
    [Header("UI物件")]
    public Image Head;
    public Sprite[] HeadSpr;
    public TMP_Text UserName;
    public TMP_Text DateTimeText;
    public TMP_Text DownVersion;
    public GameObject VersionObj;

    public Sprite[] ClassBtnSpr, ClassBtnSpr_Lock;
    /// <summary>
    /// This is indexed in step with the content's children and needs at least as many entries as
    /// there are children, as do both sprite arrays.
    /// </summary>
    public bool[] classBtnActive;
    //物件
    [Header("物件")] 
    public ScrollRect scrollRect;
    public RectTransform viewPortTransform, contentPanelTransform, sampleListItem;
    public VerticalLayoutGroup VLG;
    public RectTransform[] ItemList;

    Vector2 OldVelocity;
    bool isUpdated;
    bool isSnapped;
    float snapSpeed;
    public float snapForce;
    bool isLeaving;
    GameStatus status;

    void ResetClassBtn()
    {
        if (classBtnStartMoveValues == 0){ classBtnStartMoveValues = ItemList.Length; }
        // Only the original children pass through the styling loop below; the clones added
        // afterwards do not.
        for (int i = 0; i < contentPanelTransform.transform.childCount; i++)
        {
            ClassBtn.Add(contentPanelTransform.transform.GetChild(i).gameObject);
        }
        for (int i = 0; i < ClassBtn.Count; i++)
        {
            if (classBtnActive[i])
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
        // This is enough extra items to cover the viewport height; a 1200-high viewport with
        // 300-high items and spacing of 100 gives ceil(1200/400) = 3.
        int itemsToAdd = Mathf.CeilToInt(viewPortTransform.rect.height / (ItemList[0].rect.height + VLG.spacing));

        // Copies are appended in forward order, with indices wrapping by modulo.
        for (int i = 0; i < itemsToAdd; i++)
        {
            RectTransform RT = Instantiate(ItemList[i % ItemList.Length], contentPanelTransform);
            RT.SetAsLastSibling();
            ClassBtn.Add(RT.gameObject);
        }

        // Copies are then appended from the end backwards; with 5 templates this is indices 4, 3,
        // 2. The while loop wraps negative indices when itemsToAdd exceeds the list length.
        for (int i = 0; i < itemsToAdd; i++)
        {
            int MaxList = ItemList.Length - i - 1;
            while (MaxList < 0){ MaxList += ItemList.Length; }
            RectTransform RT = Instantiate(ItemList[MaxList], contentPanelTransform);
            RT.SetAsLastSibling();
            ClassBtn.Add(RT.gameObject);
        }
        // The starting offset is ContentSet × (classBtnStartMoveValues − 1); a stored value of 3
        // starts the content 674 units up.
        float ContentSet = 337;
        contentPanelTransform.localPosition = new Vector3(contentPanelTransform.localPosition.x,
        ContentSet * (classBtnStartMoveValues - 1), contentPanelTransform.localPosition.z);
    }
    void LoopSystem()
    {
        if (isUpdated)
        {
            isUpdated = false;
            scrollRect.velocity = OldVelocity;
        }
        // Once the content has scrolled past one full set of items, it jumps back by exactly that
        // length, so the duplicates sit where the originals were and scrolling seems endless. The
        // next check does the same for positions below zero.
        if (contentPanelTransform.localPosition.y > ItemList.Length * (ItemList[0].rect.height + VLG.spacing))
        {
            Canvas.ForceUpdateCanvases();
            // Moving localPosition disturbs the ScrollRect's inertia, so the velocity is saved
            // here and restored on the next frame by the isUpdated branch.
            OldVelocity = scrollRect.velocity;
            contentPanelTransform.localPosition -= new Vector3(0, ItemList.Length * (ItemList[0].rect.height + VLG.spacing), 0);
            isUpdated = true;
        }
        if (contentPanelTransform.localPosition.y < 0)
        {
            Canvas.ForceUpdateCanvases();
            OldVelocity = scrollRect.velocity;
            contentPanelTransform.localPosition += new Vector3(0, ItemList.Length * (ItemList[0].rect.height + VLG.spacing), 0);
            isUpdated = true;
        }
    }
    void SnapSystem()
    {
        // This finds the nearest item slot by dividing y by the item pitch and rounding; y = 820
        // with a pitch of 400 gives 2, so the target is 800.
        int MathfRound = Mathf.RoundToInt(contentPanelTransform.localPosition.y / (sampleListItem.rect.height + VLG.spacing));
        // Below a speed of 200 the inertia is cancelled and the content eases toward the slot.
        // snapSpeed grows by snapForce per second, so each step gets larger.
        if (scrollRect.velocity.magnitude < 200 && !isSnapped)
        {
            scrollRect.velocity = Vector2.zero;
            snapSpeed += snapForce * Time.deltaTime;

            contentPanelTransform.localPosition = new Vector3(contentPanelTransform.localPosition.x
            , Mathf.MoveTowards(contentPanelTransform.localPosition.y, MathfRound * (sampleListItem.rect.height + VLG.spacing), snapSpeed),
            contentPanelTransform.localPosition.z);
            // Exact equality works because MoveTowards returns the target value itself once the
            // target is within reach.
            if (contentPanelTransform.localPosition.y == MathfRound * (sampleListItem.rect.height + VLG.spacing))
            {
                isSnapped = true;
            }
        }
        // A fast flick re-arms snapping and resets its acceleration.
        if (scrollRect.velocity.magnitude > 200)
        {
            isSnapped = false;
            snapSpeed = 0;
        }
    }
    void RadianSystem()
    {
        for (int i = 0; i < ClassBtn.Count; i++)
        {
            float fsq;
            // Buttons with world y above 2.965 or below −3.775 get x shifted in proportion to the
            // overshoot. At y = 3.965 with radianValues 0.5, fsq = −0.5 and x = 3.25. Between the
            // limits x is held at 3.75.
            if (ClassBtn[i].transform.position.y * 100 > 296.5f)
            {
                fsq = -(ClassBtn[i].transform.position.y - 2.965f) * radianValues;
            }
            else if (ClassBtn[i].transform.position.y * 100 < -377.5f)
            {
                fsq = (ClassBtn[i].transform.position.y + 3.775f) * radianValues;
            }
            else
            {
                fsq = 0;
            }
            ClassBtn[i].transform.position = new Vector3(3.75f + fsq, ClassBtn[i].transform.position.y, ClassBtn[i].transform.position.z);
        }
    }
    //弧度
    [Header("弧度")] public bool radianEffect = true;
    public float radianValues = 0.5f;
    void TimeDisplay()
    {
        // The hour is unpadded and the minutes are padded, giving for example 9:05.
        DateTimeText.text = System.DateTime.Now.Hour.ToString() + ":" + System.DateTime.Now.Minute.ToString().PadLeft(2, '0');
    }
    public static int classBtnStartMoveValues = 1;

    public void PlaySE(AudioClip SE_Clip)
    {
        // The first idle AudioSource takes the clip; if every source is busy, the clip is not
        // played.
        for (int i = 0; i < audio.SE.Length; i++)
        {
            if (!audio.SE[i].isPlaying)
            {
                audio.SE[i].clip = SE_Clip;
                audio.SE[i].Play();
                return;
            }
        }
    }

}
