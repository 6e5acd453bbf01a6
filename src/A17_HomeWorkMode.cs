/*
 * Keeps the current homework sheet's ID in a static field. The value lasts across scene loads for
 * the life of the process, and SetID overwrites it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;
using UnityEngine.Networking;
using UnityEngine.UI;
using MainSpace;

public static class A17_HomeWorkMode
{
    /// <summary>
    /// 這個靜態類儲存了當前的作業單ID
    /// </summary>
    /// <param name="id"></param>
    public static void SetID(string id)
    {
        name = id;
    }
    public static string name = "";//作業編號

}
