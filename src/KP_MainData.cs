/*
 * Holds the player's setup and the rank list. ChangePlayerCharactor pushes the chosen character's
 * answer time, controller, voices, skill cards and score factor into the game controller.
 * GetServerRankData requests the ranking through DataUpdateDownload. postRankData rebuilds
 * RankDatas from a CSV reply, highlights this run's record and refreshes the rank page.
 */
using System.Collections.Generic;
using UnityEngine;

public class KP_MainData : MonoBehaviour
{
    /// <summary>
    /// 玩家使用角色編號
    /// </summary>
    public int PlayerType;
    /// <summary>
    /// 設定資料
    /// </summary>
    public string playerName = "";
    /// <summary>
    /// 每題秒數
    /// </summary>
    public int p_sec = 15;
    /// <summary>
    /// 暫時為使用道具
    /// </summary>
    public int[] p_item = new int[3];

    public KP_GamePlayController mainGame;
    public KP_Rank rankpage;

    public charactors CharactorList;
    public List<RankData> RankDatas;
    public RankData thisRankData;


    /// <summary>
    /// Builds the rank list display when this object wakes.
    /// </summary>
    private void Awake()
    {
        rankpage.SpawnRankList();
    }




    /// <summary>
    /// Requires a valid character index, because every value is read from
    /// CharactorList.charactor[type].
    /// </summary>
    public void ChangePlayerCharactor(int type)
    {
        p_sec = CharactorList.charactor[type].Time;
        PlayerType = type;
        mainGame.PlayerController = CharactorList.charactor[type].Base.GetComponent<KP_Player>();
        mainGame.SetCharactorVoice(CharactorList.charactor[type]);
        mainGame.scoreFix= CharactorList.charactor[type].scoreFix;
    }

    public void changePlayerName(string name)
    {
        playerName = name;
    }
    #region 存資料相關
    /// <summary>
    /// 不讓highligt繼續顯示
    /// </summary>
    public void disableHighLight()
    {
        for (int i = 0; i < RankDatas.Count; i++)
        {
            RankDatas[i].highlight = false;
        }
    }
    #endregion

    public void GetServerRankData()
    {
        gameObject.GetComponent<DataUpdateDownload>().RankDataDownload();
    }


    /// <summary>
    /// Each line holds character, name, question count and score, split on commas; e.g.
    /// "2,abc,15,21000" gives character 2, name abc, 15 questions and score 21000.
    /// </summary>
    public void postRankData(string data)
    {
        RankDatas.Clear();
        string[] dataStrings = new string[4];
        int action = 0;
        int len = 0;
        for (int i = 0; i < data.Length; i++)
        {
            if (data[i] == ',')
            {
                dataStrings[action] = data.Substring(i - len, len);
                len = 0;
                action++;
            }
            else if (data[i] == '\n' || i == (data.Length - 1))
            {
                // A final line without a newline includes its last character, hence len + 1.
                if (i == (data.Length - 1))
                {
                    dataStrings[action] = data.Substring(i - len, len + 1);
                }
                else
                {
                    dataStrings[action] = data.Substring(i - len, len);
                }
                var insert = new RankData();
                insert.questCount = int.Parse(dataStrings[2]);
                insert.score = int.Parse(dataStrings[3]);
                insert.name = dataStrings[1];
                insert.useCharactor = int.Parse(dataStrings[0]);
                RankDatas.Add(insert);
                len = 0;
                action = 0;
            }
            else
            {
                len++;
            }
        }
        if (thisRankData != null)
        {
            // Searches from the end for the record that matches this run on all four fields,
            // highlights only that one and clears thisRankData so a later refresh does not
            // highlight it again.
            for (int i = RankDatas.Count - 1; i >= 0; i--)
            {
                if (RankDatas[i].name == thisRankData.name && RankDatas[i].score == thisRankData.score
                    && RankDatas[i].questCount == thisRankData.questCount&& thisRankData.useCharactor==RankDatas[i].useCharactor)
                {
                    RankDatas[i].highlight = true;
                    thisRankData = null;
                    break;
                }
            }
        }
        rankpage.Ranking();
    }

    [System.Serializable]
    public class charactors
    {
        public List<charactor> charactor = new List<charactor>();
    }
    [System.Serializable]
    public class charactor
    {
        public GameObject Base;
        public int Time;
        public AudioClip ac_hited;
        public AudioClip ac_lose;
        public AudioClip[] ac_win;
        /// <summary>
        /// Starting counts for the three cards, copied into the game's SkillCard by
        /// SetCharactorVoice.
        /// </summary>
        public int[] skillCard = new int[3];
        public AudioClip[] ac_attack = new AudioClip[3];
        public float scoreFix = 1;
    }

}
