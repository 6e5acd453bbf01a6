/*
 * Shows up to 100 ranking rows and scrolls them. SpawnRankList must run once to create the rows
 * below RankTopPoint as children of this object. Ranking fills the rows from mainData.RankDatas.
 * roll moves the whole list vertically, clamped between TopPoint and the last row's travel.
 * OnEnable resets the scroll and puts unitController's children on layer 7.
 */
using System.Collections.Generic;
using UnityEngine;

public class KP_Rank : MonoBehaviour
{
    public KP_MainData mainData;
    public KP_RankList listPrefab;
    /// <summary>
    /// Ranking loops over these 100 slots, so entries beyond 100 are not drawn.
    /// </summary>
    public KP_RankList[] list = new KP_RankList[100];
    public List<RankData> rankData;
    public GameObject TopIcon;
    public GameObject BestIcon;
    public Transform TopPoint;
    public Transform RankTopPoint;
    /// <summary>
    /// The vertical spacing between rows in world units, used for both placement and scroll limits.
    /// </summary>
    private readonly float rankLineRange = 0.6925f;
    int nowPage;
    public GameObject unitController;
    private void Awake()
    {
    }

    public void SpawnRankList()
    {
        for(int i = 0;i < list.Length; i++)
        {
            list[i] = Instantiate(listPrefab, new Vector3(RankTopPoint.position.x, RankTopPoint.position.y - i * rankLineRange, RankTopPoint.position.z), Quaternion.identity);
            // Parenting makes the rows move with this object when roll translates it.
            list[i].transform.parent = transform;
            list[i].gameObject.SetActive(false);
        }
        
    }

    private void OnEnable()
    {
        transform.position = TopPoint.position;
        Transform[] Children = unitController.GetComponentsInChildren<Transform>(true);
        foreach (Transform t in Children)
        {
            t.gameObject.layer = 7;
            unitController.layer = 0;
        }
    }

    public void Ranking()
    {
        for (int i = 0; i < list.Length; i++)
        {
            if (i + 1 > mainData.RankDatas.Count)
            {
                list[i].gameObject.SetActive(false);
            }
            else
            {
                list[i].gameObject.SetActive(true);
                list[i].Ranking(i + 1, mainData.RankDatas[i].name, mainData.RankDatas[i].questCount, mainData.RankDatas[i].score, mainData.RankDatas[i].useCharactor, mainData.RankDatas[i].highlight);
                if (mainData.RankDatas[i].highlight)
                {
                    // Clearing the flag after drawing means a highlight shows once.
                    mainData.RankDatas[i].highlight = false;
                }
            }
        }

    }

    public void roll(float move)
    {
        // With ten or fewer entries the list does not scroll.
        if (mainData.RankDatas.Count > 10)
        {
            transform.Translate(0f, move, 0f);
            // With 25 entries this gives 15 rows of travel, so the list may rise at most 15 ×
            // 0.6925 = 10.3875 above TopPoint. The cap of 90 matches the 100 rows that exist.
            int rankSum = mainData.RankDatas.Count - 10;
            if (rankSum > 100 - 10)
                rankSum = 100 - 10;
            if (transform.position.y < TopPoint.position.y)
            {
                transform.position = TopPoint.position;
            }
            else if (transform.position.y > TopPoint.position.y + rankSum * rankLineRange)
            {
                transform.position = new Vector3(transform.position.x, TopPoint.position.y + rankSum * rankLineRange, transform.position.z);
            }
        }
    }
}
