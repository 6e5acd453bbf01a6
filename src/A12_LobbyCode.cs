/*
 * Fades to black through the Animator's "black" flag, waits 0.55 seconds in a coroutine, then has
 * the given ChangeScenes load its scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class A12_LobbyCode : MonoBehaviour
{
    public Animator blackImage;

    public void exitScenes(ChangeScenes ChangeScenes)
    {
        blackImage.SetBool("black", true);
        StartCoroutine(exitScenes2(ChangeScenes));
    }
    IEnumerator exitScenes2(ChangeScenes ChangeScenes)
    {
        yield return new WaitForSeconds(0.55f);
        ChangeScenes.GoScene();
    }
}
