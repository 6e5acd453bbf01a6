/*
 * Pages through course bars filtered by the selected type and grade. Both values are 1-based and
 * also pick the highlighted type sprite and the grade sprite. Start chooses the initial type and
 * grade, then LoadCourseData collects the matching courses and their titles. ReloadCoursePage
 * shows four courses per page, and ChangePage moves through the pages with clamping. Changing the
 * grade or the type reloads the list from page 0.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using MainSpace;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System;

public class A17_Demo : MonoBehaviour
{
    void Start()
    {
        fade.gameObject.SetActive(true);
        fade.StartFade();

        // With no grade set, the view starts at grade 1, type 1. Otherwise the type comes from the
        // first digit of the current player's saved teaching type plus one; for example, "0…"
        // gives type 1.
        if (grade <= 0)
        {
            grade = 1;
            type = 1;

        }
        else
        {
            type = int.Parse(MainData.savedata.useTeachingType[MainData.usePlayer].Substring(0, 1)) + 1;
        }
        startos.Play();
        barcount = classBars.Length;


        for (int i = 0; i < typeDisplay.Length; i++)
        {
            // typeImages holds pairs for each type: even indices are the normal sprites and odd
            // indices are the highlighted ones. Everything is reset first, then only the selected
            // type is highlighted.
            typeDisplay[i].sprite = typeImages[i * 2];
        }
        typeDisplay[type - 1].sprite = typeImages[(type - 1) * 2 + 1];

        gradeDisplay.sprite = gradeImages[grade - 1];
        LoadCourseData();
    }

    #region 資料存取

    public List<string> titlelist = new List<string>();
    List<Data_ClassCharacter> datas = new List<Data_ClassCharacter>();

    public void LoadCourseData()
    {
        // The key is the type digit followed by the two-digit grade. For example, type 1 and grade
        // 3 give "103", which is matched against the first three characters of each classID.
        string searchindex = type.ToString() + grade.ToString().PadLeft(2, '0');
        datas.Clear();
        for (int i = 0; i < classCharacters.data_ClassCharacters.Count; i++)
        {
            if (classCharacters.data_ClassCharacters[i].classID.Substring(0, 3) == searchindex)
            {
                datas.Add(classCharacters.data_ClassCharacters[i]);
            }
        }
        // Ceiling of count / 4, with a minimum of one page. For example, 9 courses give 8 / 4 + 1
        // = 3 pages, and 0 courses give -1 / 4 = 0 (C# truncates toward zero), so 1 page.
        maxpage = (datas.Count - 1) / 4 + 1;
        nowpage = 0;
        // Titles are read by the same index as datas, so this list must follow the same order and
        // be at least as long.
        titlelist = MainData.GetTitleList(1, type, grade);
        ReloadCoursePage();
    }

    #endregion

    #region 課程瀏覽區



    int nowpage;
    int maxpage;
    int barcount;

    public A17Item_ClassBar[] classBars;

    public void ReloadCoursePage()
    {
        OnoffBars();
        for (int i = 0; i < barcount; i++)
        {
            if (nowpage * 4 + i >= datas.Count)
            {
                break;
            }
            // Bar i on page p shows course p*4+i. Its index and classID are set before
            // SetInformation, which uses classID.
            classBars[i].index = nowpage * 4 + i;
            classBars[i].classID = datas[nowpage * 4 + i].classID;
            classBars[i].SetInformation(titlelist[nowpage * 4 + i]);
        }
    }
    public void OnoffBars()
    {
        for (int i = 0; i < barcount; i++)
        {
            if (nowpage * 4 + i >= datas.Count)
            {
                classBars[i].gameObject.SetActive(false);
                continue;
            }
            classBars[i].gameObject.SetActive(true);
        }
    }

    public void ChangePage(int p)
    {
        // p is a relative step. The result is clamped to the range 0 through maxpage-1, so
        // repeated taps at either end change nothing.
        nowpage += p;
        if (nowpage > maxpage - 1)
        {
            nowpage = maxpage - 1;
        }
        else if (nowpage < 0)
        {
            nowpage = 0;
        }
        ReloadCoursePage();
    }

    #endregion

    #region UI切換

    public SpriteRenderer gradeDisplay;
    public Sprite[] gradeImages;

    public SpriteRenderer[] typeDisplay;
    public Sprite[] typeImages;

    #endregion UI切換

    #region 基本設定參數
    public int grade;
    public int type;
    public AudioSource startos;// 開場語音OS

    public AudioSource voicePlayer;
    public C_Fade fade;
    #endregion

    public BuildData_ClassCharacter classCharacters;
    public void ChangeSelect(int year)
    {
        grade = year;
        // year is 1-based, so grade 1 uses gradeImages[0].
        gradeDisplay.sprite = gradeImages[year - 1];
        LoadCourseData();
    }
    public void ChangeSelectType(int t)
    {
        type = t;
        for (int i = 0; i < typeDisplay.Length; i++)
        {
            typeDisplay[i].sprite = typeImages[i * 2];
        }
        typeDisplay[t - 1].sprite = typeImages[(t - 1) * 2 + 1];
        LoadCourseData();
    }

    public void PlayVoice(AudioClip clip)
    {
        voicePlayer.clip = clip;
        voicePlayer.Play();
    }


}
