/*
 * Runs a shape cookie game over several pages: a curtain blocks input until the intro video is
 * prepared, then a shuffled row of type buttons picks a cookie shape, the player drags pieces onto
 * matching slots, answers a two-variant quiz, and a completion page returns to type selection
 * until every type is done. Drag state is shared through the static CurrentCookie and
 * CurrentPutArea, which CookieDragObj and CookiePutObj set from mouse callbacks. ClickCookie and
 * PutCookie read CurrentCookie, so it must already be set when they run. Quiz and answer clicks
 * are ignored while VoiceSource is playing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.ResourceManagement.ResourceProviders;
using UnityEngine.Video;

public class CookieGame : MonoBehaviour
{
    [Header("聲音")]
    public AudioSource BackgroundMusicSource;
    [Space(5f)]
    public AudioSource SoundEffectSource;
    public AudioClip SelectSound;
    public AudioClip SE_get;
    public AudioClip SE_put;
    public AudioClip SE_back;
    public AudioClip SE_clear;
    public AudioClip SE_yes;
    public AudioClip NoSound;
    public AudioClip SE_GoodJob;
    [Space(5f)]
    public AudioSource VoiceSource;
    public AudioClip[] OS_clip;
    public AudioClip[] OS_Page2;
    public AudioClip OS_fb_yes;
    public AudioClip[] FeedbackNoClips;
    public AudioClip[] OS_shape;
    public AudioClip[] FeedbackClips;
    public AudioClip OS_GoodJob;
    [Header("Curtain")]
    public Image Curtain;
    public BoxCollider2D CurtainCollider;
    [Header("通用")]
    public GameObject[] Page;
    private int pageIndex;
    [Header("PAGE_0")]
    public VideoPlayer video;
    [Header("PAGE_1")]
    public GameObject[] TypeBtn;
    public Sprite[] TypeBtnSpr;
    public Sprite[] TypeBtnSpr_Done;
    private int typeIndex;
    [Header("PAGE_2")]
    public GameObject CookiesGroup;
    public GameObject PutAreaGroup;
    /// <summary>
    /// Static, so there is one value for every instance; PutCookie sets it back to null after each
    /// drop.
    /// </summary>
    public static GameObject CurrentCookie;
    public static GameObject CurrentPutArea;
    /// <summary>
    /// True from ClickCookie until PutCookie; MoveCookie only drags while it is set.
    /// </summary>
    private bool isClick;
    private int putObjCount;
    /// <summary>
    /// Number of slots under the chosen type's put area; reaching it ends the drag phase.
    /// </summary>
    private int putObjMaxCount;
    private int cookieDoneCount;
    [Space(5f)]
    public GameObject DoneImage;
    [Space(5f)]
    public GameObject QuizGroup;
    public GameObject QuestionBtn;
    public GameObject[] AnswerBtn;
    public Sprite[] AnswerBtnSpr;
    public Sprite[] AnswerBtnSpr_Choose;
    /// <summary>
    /// Quiz variant, 0 or 1, which selects the row of quizAnswer and the prompt clip.
    /// </summary>
    private int quitIndex;
    /// <summary>
    /// Answer button position that holds the correct answer.
    /// </summary>
    private int answerIndex;
    [Header("PAGE_3")]
    public GameObject Cookies_Done;
    public Sprite[] CookiesSpe_Done;
    public GameObject WellDone;
    public GameObject GameOver;

    /// <summary>
    /// Records usage, shows the curtain, arranges the type buttons and starts waiting for the
    /// video.
    /// </summary>
    private void Start()
    {
        UpdateUsageHistory.UpdateData(new string[] { "遊樂園", "形狀烤餅乾" });
        Curtain.enabled = true;
        ResetTypeBtn();
        StartCoroutine(CheckVideoPrepare());
    }

    private void Update()
    {
        MoveCookie();
    }

    /// <summary>
    /// Every page is hidden before the chosen one is shown, so exactly one stays active; the voice
    /// is stopped so a prompt does not run into the next page.
    /// </summary>
    public void ChangePage(int index)
    {
        pageIndex = index;
        for (int i = 0; i < Page.Length; i++)
        {
            Page[i].SetActive(false);
        }
        Page[pageIndex].SetActive(true);
        VoiceSource.Stop();
    }

    /// <summary>
    /// Fills typeList with 0 to TypeBtnSpr.Length - 1, swaps each position with a random one, then
    /// gives button k the sprite of type typeList[k]. If typeList became [2, 0, 1], button 0 would
    /// show type 2. TypeBtn must not be longer than TypeBtnSpr.
    /// </summary>
    private void ResetTypeBtn()
    {
        for (int i = 0; i < TypeBtnSpr.Length; i++)
        {
            typeList.Add(i);
        }
        for (int j = 0; j < typeList.Count; j++)
        {
            int swapIndex = UnityEngine.Random.Range(0, typeList.Count);
            int temp = typeList[swapIndex];
            typeList[swapIndex] = typeList[j];
            typeList[j] = temp;
        }
        for (int k = 0; k < TypeBtn.Length; k++)
        {
            TypeBtn[k].GetComponent<SpriteRenderer>().sprite = TypeBtnSpr[typeList[k]];
        }
    }

    /// <summary>
    /// The button position is turned into a type through typeList. The children of CookiesGroup and
    /// PutAreaGroup must be ordered by type index, because only the child at typeIndex stays active
    /// in each, and the slot count comes from that put-area child.
    /// </summary>
    public void ClickTypeBtn(int index)
    {
        ChangePage(2);
        typeIndex = typeList[index];
        putObjCount = 0;
        putObjMaxCount = PutAreaGroup.transform.GetChild(typeIndex).childCount;
        for (int i = 0; i < CookiesGroup.transform.childCount; i++)
        {
            CookiesGroup.transform.GetChild(i).gameObject.SetActive(false);
        }
        CookiesGroup.transform.GetChild(typeIndex).gameObject.SetActive(true);
        for (int j = 0; j < PutAreaGroup.transform.childCount; j++)
        {
            PutAreaGroup.transform.GetChild(j).gameObject.SetActive(false);
        }
        PutAreaGroup.transform.GetChild(typeIndex).gameObject.SetActive(true);
        SoundEffectSource.clip = SelectSound;
        SoundEffectSource.Play();
    }

    public void GetPutAreaIndex(int index)
    {
        putAreaIndex = index;
    }

    /// <summary>
    /// -1 marks no area, so a cookie released now returns unless its own index is also -1.
    /// </summary>
    public void ClearPutAreaIndex()
    {
        putAreaIndex = -1;
        CurrentPutArea = null;
    }

    /// <summary>
    /// Saves the start position for a failed drop and switches to the highlighted sprite at the
    /// same index in CookieSpr_Choose. CookieSpr and CookieSpr_Choose must be kept in the same
    /// order, and the current sprite must be in CookieSpr.
    /// </summary>
    public void ClickCookie(int index)
    {
        isClick = true;
        cookiesIndex = index;
        beforeMovePos = CurrentCookie.transform.position;
        SpriteRenderer component = CurrentCookie.GetComponent<SpriteRenderer>();
        component.sprite = CookieSpr_Choose[CookieSpr.IndexOf(component.sprite)];
        SoundEffectSource.clip = SE_get;
        SoundEffectSource.Play();
    }

    public void ClickCookieOS(int index)
    {
        VoiceSource.clip = OS_shape[index];
        VoiceSource.Play();
    }

    /// <summary>
    /// Converts the mouse to viewport space (0 to 1), centres it (-0.5 to 0.5) and scales it by
    /// 19.2 by 12; a viewport point (0.75, 0.25) gives (4.8, -3, -1). This matches the world point
    /// only if the view spans 19.2 by 12 units centred on the origin.
    /// </summary>
    private void MoveCookie()
    {
        if (isClick && CurrentCookie != null)
        {
            Vector2 vector = Camera.main.ScreenToViewportPoint(Input.mousePosition);
            Vector2 vector2 = new Vector2(vector.x - 0.5f, vector.y - 0.5f);
            Vector3 position = new Vector3(vector2.x * 19.2f, vector2.y * 12f, -1f);
            CurrentCookie.transform.position = position;
        }
    }

    /// <summary>
    /// Restores the normal sprite by reverse lookup, then accepts the drop only when the piece
    /// index equals the slot under the pointer; otherwise the piece returns to beforeMovePos.
    /// </summary>
    public void PutCookie()
    {
        isClick = false;
        SpriteRenderer component = CurrentCookie.GetComponent<SpriteRenderer>();
        component.sprite = CookieSpr[CookieSpr_Choose.IndexOf(component.sprite)];
        if (cookiesIndex == putAreaIndex)
        {
            // The piece snaps to the slot position, offset by 2 on z, and the slot is hidden so it
            // cannot be matched again.
            CurrentCookie.transform.position = CurrentPutArea.transform.position + new Vector3(0f, 0f, 2f);
            CurrentPutArea.SetActive(false);
            putAreaIndex = -1;
            putObjCount++;
            // Removing the drag component stops this piece from setting CurrentCookie again, so a
            // placed piece cannot be picked up.
            Destroy(CurrentCookie.GetComponent<CookieDragObj>());
            SoundEffectSource.clip = SE_put;
            SoundEffectSource.Play();
        }
        else
        {
            CurrentCookie.transform.position = beforeMovePos;
            SoundEffectSource.clip = SE_back;
            SoundEffectSource.Play();
        }
        CurrentCookie = null;
        beforeMovePos = Vector3.zero;
        if (putObjCount >= putObjMaxCount)
        {
            StartCoroutine(FinishiCookies());
            SoundEffectSource.clip = SE_clear;
            SoundEffectSource.Play();
        }
    }

    /// <summary>
    /// Shows DoneImage for two seconds, then opens the quiz. Range(0, 2) with ints yields 0 or 1.
    /// OS_Page2 holds two clips per type, so type 3 with variant 1 plays clip 7.
    /// </summary>
    private IEnumerator FinishiCookies()
    {
        DoneImage.SetActive(true);
        yield return new WaitForSeconds(2f);
        DoneImage.SetActive(false);
        QuizGroup.SetActive(true);
        quitIndex = UnityEngine.Random.Range(0, 2);
        ResetQuiz(quitIndex);
        VoiceSource.clip = OS_Page2[typeIndex * 2 + quitIndex];
        VoiceSource.Play();
        yield break;
    }

    /// <summary>
    /// Lists every answer sprite index, removes the correct one, shuffles, then writes the correct
    /// one over a random button slot, so it appears exactly once on the buttons. quizAnswer is
    /// 1-based, so a stored 6 means sprite 5. AnswerBtnSpr needs at least one more entry than
    /// AnswerBtn.
    /// </summary>
    private void ResetQuiz(int index)
    {
        answerIndexList.Clear();
        for (int i = 0; i < AnswerBtnSpr.Length; i++)
        {
            answerIndexList.Add(i);
        }
        answerIndexList.Remove(quizAnswer[index][typeIndex] - 1);
        for (int j = 0; j < answerIndexList.Count; j++)
        {
            int swapIndex = UnityEngine.Random.Range(0, answerIndexList.Count);
            int temp = answerIndexList[swapIndex];
            answerIndexList[swapIndex] = answerIndexList[j];
            answerIndexList[j] = temp;
        }
        answerIndex = UnityEngine.Random.Range(0, AnswerBtn.Length);
        answerIndexList[answerIndex] = quizAnswer[index][typeIndex] - 1;
        for (int k = 0; k < AnswerBtn.Length; k++)
        {
            AnswerBtn[k].GetComponent<SpriteRenderer>().sprite = AnswerBtnSpr[answerIndexList[k]];
        }
    }

    /// <summary>
    /// Replays the question prompt with a press animation, but only when no voice is playing.
    /// </summary>
    public void ClickQuestionBtn()
    {
        if (!VoiceSource.isPlaying)
        {
            StartCoroutine(ClickQuestionBtnEffect());
            VoiceSource.clip = OS_Page2[typeIndex * 2 + quitIndex];
            VoiceSource.Play();
        }
    }

    /// <summary>
    /// Shrinks by 2 units per second until x drops below 0.9, then grows until x passes 1, so it
    /// can end up to one frame's step above 1.
    /// </summary>
    private IEnumerator ClickQuestionBtnEffect()
    {
        while (QuestionBtn.transform.localScale.x >= 0.9f)
        {
            QuestionBtn.transform.localScale += -2f * Vector3.one * Time.deltaTime;
            yield return null;
        }
        while (QuestionBtn.transform.localScale.x <= 1f)
        {
            QuestionBtn.transform.localScale += 2f * Vector3.one * Time.deltaTime;
            yield return null;
        }
        yield break;
    }

    /// <summary>
    /// Shows the chosen sprite for the clicked slot; the answer is right only if the slot is
    /// answerIndex.
    /// </summary>
    public void ClickAnswerBtn(int index)
    {
        if (!VoiceSource.isPlaying)
        {
            AnswerBtn[index].GetComponent<SpriteRenderer>().sprite = AnswerBtnSpr_Choose[answerIndexList[index]];
            if (index == answerIndex)
            {
                StartCoroutine(TrueAnswerBtn());
                return;
            }
            StartCoroutine(WrongAnswerBtn());
        }
    }

    /// <summary>
    /// Waits for the praise voice to end, hides the quiz and this type's pieces and slots, then
    /// starts the completion page.
    /// </summary>
    private IEnumerator TrueAnswerBtn()
    {
        DoneImage.SetActive(true);
        SoundEffectSource.clip = SE_yes;
        SoundEffectSource.Play();
        VoiceSource.clip = OS_fb_yes;
        VoiceSource.Play();
        while (VoiceSource.isPlaying)
        {
            yield return null;
        }
        DoneImage.SetActive(false);
        QuizGroup.SetActive(false);
        CookiesGroup.transform.GetChild(typeIndex).gameObject.SetActive(false);
        PutAreaGroup.transform.GetChild(typeIndex).gameObject.SetActive(false);
        StartCoroutine(Page3());
        yield break;
    }

    /// <summary>
    /// After the feedback voice ends, every answer button gets its normal sprite back so the player
    /// can choose again.
    /// </summary>
    private IEnumerator WrongAnswerBtn()
    {
        SoundEffectSource.clip = NoSound;
        SoundEffectSource.Play();
        VoiceSource.clip = FeedbackNoClips[UnityEngine.Random.Range(0, FeedbackNoClips.Length)];
        VoiceSource.Play();
        while (VoiceSource.isPlaying)
        {
            yield return null;
        }
        for (int i = 0; i < AnswerBtn.Length; i++)
        {
            AnswerBtn[i].GetComponent<SpriteRenderer>().sprite = AnswerBtnSpr[answerIndexList[i]];
        }
        yield break;
    }

    /// <summary>
    /// Shows the finished cookie for the type, waits for the feedback voice plus one second, then
    /// returns to page 1. typeList.IndexOf finds the button showing this type, which is marked done
    /// and has its collider disabled. Once the done count equals the number of buttons, GameOver
    /// appears after both the effect and the voice end.
    /// </summary>
    private IEnumerator Page3()
    {
        ChangePage(3);
        Cookies_Done.GetComponent<SpriteRenderer>().sprite = CookiesSpe_Done[typeIndex];
        VoiceSource.clip = FeedbackClips[UnityEngine.Random.Range(0, FeedbackClips.Length)];
        VoiceSource.Play();
        while (VoiceSource.isPlaying)
        {
            yield return null;
        }
        yield return new WaitForSeconds(1f);
        ChangePage(1);
        TypeBtn[typeList.IndexOf(typeIndex)].GetComponent<SpriteRenderer>().sprite = TypeBtnSpr_Done[typeIndex];
        TypeBtn[typeList.IndexOf(typeIndex)].GetComponent<BoxCollider2D>().enabled = false;
        cookieDoneCount++;
        if (cookieDoneCount == TypeBtn.Length)
        {
            WellDone.SetActive(true);
            SoundEffectSource.clip = SE_GoodJob;
            SoundEffectSource.Play();
            VoiceSource.clip = OS_GoodJob;
            VoiceSource.Play();
            while (SoundEffectSource.isPlaying || VoiceSource.isPlaying)
            {
                yield return null;
            }
            GameOver.SetActive(true);
        }
        yield break;
    }

    /// <summary>
    /// The curtain collider blocks clicks until the video is prepared.
    /// </summary>
    private IEnumerator CheckVideoPrepare()
    {
        Curtain.enabled = true;
        CurtainCollider.enabled = true;
        while (!video.isPrepared)
        {
            yield return null;
        }
        StartCoroutine(FadeIn());
        yield break;
    }

    /// <summary>
    /// Alpha drops by deltaTime / fadeTime each frame, so the fade takes about fadeTime seconds
    /// (0.5 by default); the curtain and its collider are then disabled to allow input.
    /// </summary>
    private IEnumerator FadeIn()
    {
        while (!video.isPrepared)
        {
            yield return null;
        }
        while (Curtain.color.a > 0f)
        {
            Curtain.color -= new Color(0f, 0f, 0f, Time.deltaTime / fadeTime);
            yield return null;
        }
        Curtain.enabled = false;
        CurtainCollider.enabled = false;
        yield break;
    }

    /// <summary>
    /// Pauses media and fades to black before GoScene on a ChangeScenes component, which must be on
    /// this same GameObject.
    /// </summary>
    public void LeaveGame()
    {
        video.Pause();
        BackgroundMusicSource.Pause();
        VoiceSource.Pause();
        StartCoroutine(LeaveGameSystem());
    }

    private IEnumerator LeaveGameSystem()
    {
        Curtain.enabled = true;
        CurtainCollider.enabled = true;
        while (Curtain.color.a < 1f)
        {
            Curtain.color += new Color(0f, 0f, 0f, Time.deltaTime / fadeTime);
            yield return null;
        }
        GetComponent<ChangeScenes>().GoScene();
        yield break;
    }

    /// <summary>
    /// Fades to black, then reloads through Addressables with Single mode, which replaces the
    /// loaded scenes; a failed load is only logged.
    /// </summary>
    public void RePlayGame()
    {
        video.Pause();
        BackgroundMusicSource.Pause();
        VoiceSource.Pause();
        StartCoroutine(RePlayGameSystem());
    }

    private IEnumerator RePlayGameSystem()
    {
        Curtain.enabled = true;
        CurtainCollider.enabled = true;
        while (Curtain.color.a < 1f)
        {
            Curtain.color += new Color(0f, 0f, 0f, Time.deltaTime / fadeTime);
            yield return null;
        }
        AsyncOperationHandle<SceneInstance> asyncOperationHandle = Addressables.LoadSceneAsync("g261", LoadSceneMode.Single, true, 100);
        yield return asyncOperationHandle;
        if (asyncOperationHandle.Status == AsyncOperationStatus.Failed)
        {
            Debug.LogError("場景加載異常: " + asyncOperationHandle.OperationException.ToString());
        }
        yield break;
    }

    /// <summary>
    /// Hides the given object and marks the buttons for every typeList entry but the last as done.
    /// Page3 then marks the type at typeList[Length - 2] again and raises the count to Length - 1.
    /// With 10 buttons the count ends at 9 and only the last button stays playable.
    /// </summary>
    public void GoldFinger(GameObject gameobject)
    {
        gameobject.SetActive(false);
        for (int i = 0; i < TypeBtn.Length - 1; i++)
        {
            typeIndex = typeList[i];
            TypeBtn[typeList.IndexOf(typeIndex)].GetComponent<SpriteRenderer>().sprite = TypeBtnSpr_Done[typeIndex];
            TypeBtn[typeList.IndexOf(typeIndex)].GetComponent<BoxCollider2D>().enabled = false;
        }
        cookieDoneCount = TypeBtn.Length - 2;
        StartCoroutine(Page3());
    }

    /// <summary>
    /// Seconds for a full curtain fade; it is used as a divisor.
    /// </summary>
    public float fadeTime = 0.5f;

    /// <summary>
    /// Maps button position to type index.
    /// </summary>
    private List<int> typeList = new List<int>();

    /// <summary>
    /// Normal piece sprites, matched by index to CookieSpr_Choose.
    /// </summary>
    public List<Sprite> CookieSpr = new List<Sprite>();

    public List<Sprite> CookieSpr_Choose = new List<Sprite>();

    private Vector3 beforeMovePos = Vector3.zero;

    /// <summary>
    /// Index of the piece being dragged, compared with putAreaIndex on drop.
    /// </summary>
    private int cookiesIndex = -1;

    private int putAreaIndex = -1;

    /// <summary>
    /// Maps answer button position to answer sprite index.
    /// </summary>
    private List<int> answerIndexList = new List<int>();

    /// <summary>
    /// 1-based correct answer for each quiz variant (row) and type index (column).
    /// </summary>
    private int[][] quizAnswer = new int[][]
    {
        new int[] { 1, 3, 4, 4, 2, 7, 5, 2, 2, 1 },
        new int[] { 5, 3, 1, 6, 2, 3, 3, 7, 1, 9 }
    };
}
