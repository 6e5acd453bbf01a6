/*
 * Serializable record of one player's past tests, each entry keeping the answers, option orders,
 * score, range and the questions themselves.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// 測驗結果存檔，每個玩家一份(SaveGame 鍵 "TestResult2405a"+玩家)，舊的在前。
/// </summary>
[Serializable]
public class SaveData_TestResult
{
    [Serializable]
    public class TestData
    {
        public int[] testReply;                         //每題的回答，-1 未作答
        public List<string> questRandomSort = new List<string>();   //每題選項的排列，例如 "2031"
        public int score;                               //分數 0~100
        public string range;                            //"科目 版本 學期 第1、2課"
        public string date;                             //測驗時間
        /// <summary>
        /// type and sub start at 0 here, while group codes such as "p2103" use 1-based subject and
        /// version.
        /// </summary>
        public int type;                                //版本 0~2
        public int sub;                                 //科目 0~4
        /// <summary>
        /// Counted from 0 here, while MainData's title lookups count semesters from 1.
        /// </summary>
        public int grade;                               //學期 0~11
        public List<string> questID = new List<string>();   //題號，檢視時從題庫找回題目
        /// <summary>
        /// Keeps the full question objects alongside their ids in questID.
        /// </summary>
        public List<BuildData_TestQuest.Quest> quests = new List<BuildData_TestQuest.Quest>();
    }

    public List<TestData> testdatas = new List<TestData>();
}
