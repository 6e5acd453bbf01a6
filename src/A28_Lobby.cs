/*
 * On start, loads a sprite from the A28 image folder with a .png extension for each listed
 * renderer; changeToMainLobby hands off to the scene changer.
 */
using UnityEngine;
using System.Collections.Generic;

public class A28_Lobby : MonoBehaviour
{
    public ChangeScenes changeScenes;
    public braranoAssetLoad braranoAssetLoad;
    public List<SpriteRenderer> allStartSr;

    void Start()
    {
        foreach (var item in allStartSr)
        {
            braranoAssetLoad.loadSpriteToSpriteRenderer(item, "Assets/Images/A28_LanguagePengPengCar/", ".png");
        }
    }

    public void changeToMainLobby()
    {
        changeScenes.GoScene();
    }
}
