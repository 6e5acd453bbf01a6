/*
 * Plays voice-over and button clips on one AudioSource and background music on another. OS is
 * filled outside this class. The coroutine waits until OS holds a clip and plays OS[0] unless
 * braranoPage2 reports a return from video. It starts BGM once the voice source falls silent,
 * which is immediate when the voice-over was skipped.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;

public class braranoAudioControl : MonoBehaviour
{
    [HideInInspector]
    public List<AudioClip> OS = new List<AudioClip>();
    public AudioSource mainAudioPlayer;
    public AudioSource BGMplayer;
    [HideInInspector]
    public AudioClip btnClip;
    [HideInInspector]
    public AudioClip BGM;

    braranoStartLoad braranoStartLoad;//parent
    braranoPage2 braranoPage2;//多的載入物件
    void Start()
    {

        braranoStartLoad = GetComponent<braranoStartLoad>();
        braranoPage2 = GetComponent<braranoPage2>();
    }
    private void OSplay()
    {
        if (braranoPage2.isBackFromVideo)
        {
            return;
        }
        mainAudioPlayer.clip = OS[0];//把os放在[0]
        mainAudioPlayer.Play();
    }
    IEnumerator playBGMafterOsEnd()
    {
        yield return new WaitUntil(() => OS.Count > 0);
        OSplay();
        yield return new WaitUntil(() => !mainAudioPlayer.isPlaying);
        BGMplayer.clip = BGM;
        BGMplayer.Play();
    }

    void Update()
    {

    }

    public void playerBtnClip()
    {
        // PlayOneShot layers the click over the current clip instead of replacing it.
        mainAudioPlayer.PlayOneShot(btnClip);
    }
    public void playUnitOs(int x)
    {
        // This replaces whatever is playing, and x must be a valid index into OS.
        mainAudioPlayer.clip = OS[x];
        mainAudioPlayer.Play();
    }



}
