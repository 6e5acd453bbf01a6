/*
 * Loads the scene named by ScenesID through Addressables in single mode after showing a loading
 * prefab, so callers set ScenesID before GoScene. A coroutine polls the load each frame; on
 * failure it loads MainLobby with SceneManager and logs the exception.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;

public class ChangeScenes : MonoBehaviour
{
    public string ScenesID;

    public void GoScene()
    {
        
        GameObject loading = (GameObject)Resources.Load("A00_loading");
        GameObject LoadPrefab = (GameObject)Instantiate(loading);
        StartCoroutine(LoadScene());
    }

    IEnumerator LoadScene()
    {
       var handle = Addressables.LoadSceneAsync(ScenesID, UnityEngine.SceneManagement.LoadSceneMode.Single, true);

        // 等待場景加載完成
        while (!handle.IsDone)
        {
            yield return null;
        }

            // 檢查場景加載狀態
            if (handle.Status == AsyncOperationStatus.Failed)
        {
            SceneManager.LoadScene("MainLobby"); // 回退到標準加載方式

            Debug.LogError("場景加載異常: " + handle.OperationException);
        }
    }
}
