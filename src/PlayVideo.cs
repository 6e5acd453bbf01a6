/*
 * Starts playback in a separate video scene. GoVideo picks the video ID and the scene to return
 * to, stores both on static VideoScene fields, instantiates the "A00_loading" prefab from
 * Resources, and then loads the Addressable "VideoScene" scene in a coroutine.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.AddressableAssets;
using System.Collections;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.ResourceManagement.ResourceProviders;
using UnityEngine.UI;

public class PlayVideo : MonoBehaviour
{
    public bool sameImageID;                //相同影片ID(貼圖名稱與ID相同)
    public string videoID;                  //影片ID

    public bool sameCurrentScene;           //出發場景名稱縮寫
    public string exitScenesID;             //點畫面切換場景(出發場景名稱縮寫)

    public void GoVideo()
    {
        // The sprite name becomes the ID; Image is checked after SpriteRenderer, so it wins when
        // both exist.
        if (sameImageID)
        {
            if (GetComponent<SpriteRenderer>())
            {
                videoID = GetComponent<SpriteRenderer>().sprite.name;
            }
            if (GetComponent<Image>())
            {
                videoID = GetComponent<Image>().sprite.name;
            }
        }

        VideoScene.playVideoID = videoID;   //紀錄影片ID



        if (sameCurrentScene) //相同場景
        {
            string currentSceneName = SceneManager.GetActiveScene().name;
            // Takes the first three characters of the active scene name, so a scene named
            // "A12_map" gives "Scenes_A12"; a name shorter than three characters makes Substring
            // throw.
            exitScenesID = "Scenes_" + currentSceneName.Substring(0, 3);  //影片場景(ID+場景名稱)
        }

        VideoScene.exitScenesID = exitScenesID; //紀錄離開場景名稱

        Instantiate(Resources.Load<GameObject>("A00_loading"));

        StartCoroutine(LoadScene());


        Debug.Log("切換場景");

    }


    IEnumerator LoadScene()
    {
        // Loads with priority 100 and activates on load. Status is checked once the load is done.
        var handle = Addressables.LoadSceneAsync("VideoScene", LoadSceneMode.Single, true, 100);
        while (!handle.IsDone)
        {
            yield return null;
        }
        if (handle.Status == AsyncOperationStatus.Failed)
        {
            Debug.LogError("場景加載異常: " + handle.OperationException);
            yield break;
        }
        Debug.Log("加載完畢;");

    }
}
