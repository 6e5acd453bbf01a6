/*
 * Shows an exam result: the score number, the title, bar masks raised in proportion to the score,
 * and one of five report lines with a matching voice clip.
 */
using UnityEngine;
using TMPro;

public class A22_Show : MonoBehaviour
{
    public TextMeshPro titleTxt;
    public ImageNumber showScore;
    public Transform[] bar;
    public GameObject[] barMask;
    public TextMeshPro reportTxt;
    public string[] reportStr=new string[]{ "●這樣不行唷，請多多複習！",
                                            "●熟能生巧，勤能補拙，再加油吧！",
                                            "●融會貫通，下次會更好！",
                                            "●表現不錯唷！",
                                            "●你真是太棒了！"};

    public AudioSource osPlayer;
    public AudioClip[] voiceClips;

    readonly float barHeight = 6.22f;

    public void ShowHandle(int score,string title)
    {
        showScore.ValueOverride(score);
        titleTxt.text = title;

        for(int i=0;i<bar.Length;i++)
        {
            // Each mask sits 6.22 × score / 100 above its bar, so a score of 50 lifts it 3.11
            // units.
            barMask[i].transform.position = bar[i].transform.position + new Vector3(0, barHeight * score / 100, 0);
        }

        // Subtracting 1 before dividing by 20 puts each boundary score in the lower band: 60 gives
        // 59 / 20 = 2, 61 gives 3, and 0 and 100 give 0 and 4.
        int ind = Mathf.Clamp((score-1) / 20, 0, 4);

        reportTxt.text = reportStr[ind];

        osPlayer.clip = voiceClips[ind];
        osPlayer.Play();
    }

}
