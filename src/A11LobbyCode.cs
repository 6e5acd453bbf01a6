/*
 * Sets up a lobby scene. On Start it loads saved data, then fills each listed SpriteRenderer with
 * an Addressables sprite whose address is a folder, the renderer's GameObject name and a .png
 * extension. It then requests the song and story thumbnails named in the first two groups of
 * A_11LittlePicObjs. Two public entry points change scene through ChangeScenes or set the "black"
 * flag on an Animator.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.UI;
using Unity.VisualScripting;
public class A11LobbyCode : MonoBehaviour
{
    public braranoAssetLoad braranoAssetLoad;

    public ChangeScenes ChangeScenes;
    public List<SpriteRenderer> allStartSr;
    public List<SpriteRenderer> litteSr;
    public int nowUnit;

    [Serializable]
    public class A_11LittlePicObj
    {
        public List<GameObject> objName;
    }


    public List<A_11LittlePicObj> A_11LittlePicObjs;
    public Animator blackImage;

    void Start()
    {
        MainData.LoadAll();
        // Loads are asynchronous, so sprites appear in later frames and may finish in any order.
        foreach (var sr in allStartSr)
        {
            braranoAssetLoad.loadSpriteToSpriteRenderer(sr, $"Assets/Images/A11-EnglishStudies/1920x1200/", $".png");
        }

        loadAllLittlePic();
    }

    void loadAllLittlePic()
    {
        //歌曲
        string folderSide = $"Assets/Images/A11_EnglishStudies/1920x1200/songPic/";
        string fileType = ".png";
        // A_11LittlePicObjs needs at least two entries, with index 0 for songs and index 1 for
        // stories; fewer throws an out-of-range exception.
        foreach (var x in A_11LittlePicObjs[0].objName)
        {
            // Loaded sprites are only logged here, not assigned to anything, and then let go.
            Addressables.LoadAssetAsync<Sprite>
                      (folderSide + x.name + fileType).Completed += temp =>
                      {
                          Debug.Log(x + "讀取成功");
                          Addressables.Release(temp);
                      };



        }
        // The earlier callbacks never read folderSide, and each address was built when its load
        // began, so changing the path here does not affect them.
        folderSide = $"Assets/Images/A11_EnglishStudies/1920x1200/storyPic/";
        fileType = ".png";
        foreach (var x in A_11LittlePicObjs[1].objName)
        {
            Addressables.LoadAssetAsync<Sprite>
                      (folderSide + x.name + fileType).Completed += temp =>
                      {
                          Debug.Log(x + "讀取成功");
                          Addressables.Release(temp);
                      };



        }
    }


    public void goMainLobby()
    {
        ChangeScenes.GoScene();
    }
    public void goBlack()
    {
        // This only sets the bool; any fade or scene change depends on the Animator's own
        // transitions.
        blackImage.SetBool("black", true);
    }
}
