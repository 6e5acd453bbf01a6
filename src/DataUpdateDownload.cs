/*
 * Talks to a ranking server over HTTP. RankDataUpdate posts one RankData entry as form fields to
 * the set endpoint. RankDataDownload fetches the list from the get endpoint and hands the raw text
 * to KP_MainData.postRankData on this same GameObject. Both run as coroutines started from this
 * component. A failed download shows ErrorWindow; a failed upload is only logged.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

public class DataUpdateDownload : MonoBehaviour
{
    readonly string url = "http://ranking.example/UKEG2403";
    /// <summary>
    /// Holds the text of the last successful download; it stays empty until one arrives.
    /// </summary>
    string downloadData = "";

    public GameObject ErrorWindow;

    public void RankDataUpdate(RankData rd)
    {
        StartCoroutine(Upload(rd));
    }

    public void RankDataDownload()
    {
        StartCoroutine(GetText());
    }

    IEnumerator GetText()
    {
        // The product and unit codes in this query match the fields that Upload posts, so reads
        // and writes go to the same board.
        string url_d = url + "/get.asp?naproduct=ukeg2403&unit=001";
        UnityWebRequest www = UnityWebRequest.Get(url_d);
        yield return www.SendWebRequest();
        Debug.Log(url_d);
        if (www.result != UnityWebRequest.Result.Success)
        {
            Debug.Log(www.error);
            ErrorWindow.gameObject.SetActive(true);
        }
        else
        {
            downloadData = www.downloadHandler.text;
            byte[] results = www.downloadHandler.data;
            // Needs a KP_MainData component on this GameObject to receive the response text.
            GetComponent<KP_MainData>().postRankData(downloadData);
        }
    }

    IEnumerator Upload(RankData rd)
    {
        var formdata = new System.Collections.Generic.List<IMultipartFormSection>();
        WWWForm form = new WWWForm();
        form.AddField("naproduct", "ukeg2403");
        form.AddField("unit", "001");
        // Every number is sent as its decimal text. "role" is the character index and "no" is the
        // quest count.
        form.AddField("role", rd.useCharactor.ToString());
        form.AddField("na", rd.name);
        form.AddField("no", rd.questCount.ToString());
        form.AddField("score", rd.score.ToString());

        // This local hides the field of the same name; the field gives the base address.
        string url = this.url + "/set.asp";
        UnityWebRequest www = UnityWebRequest.Post(url, form);
        yield return www.SendWebRequest();

        if (www.result != UnityWebRequest.Result.Success)
        {
            Debug.Log(www.error);
        }
        else
        {
            Debug.Log("Form upload complete!");
        }

        
    }
}

public class RankFormData
{
    public string product;
    public string unit;
    public string role;
    public string name;
    public string no;
    public string score;
}
