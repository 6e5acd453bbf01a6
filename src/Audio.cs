using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;

/// <summary>
/// Audio service reached through the static MyAudio, which the last instance to wake sets.
/// </summary>
public class Audio : MonoBehaviour
{
    public AudioSource SourceBGM;
    public AudioSource SourceVoice;
    public AudioSource SourceSE;
    public static Audio MyAudio;
    void Awake()
    {
        MyAudio = this;
    }
    void Start()
    {
        

    }

    void Update()
    {

    }

    public void PlayBGM(string Id, float V = 1f)
    {
        SourceBGM.Stop();
        // The clip loads asynchronously; the volume is set at once, and playback starts in
        // LoadBgm.
        Addressables.LoadAssetAsync<AudioClip>(Id).Completed += LoadBgm;
        BGMVol(V);
    }

    void LoadBgm(AsyncOperationHandle<AudioClip> asyncOperationHandle)
    {
        SourceBGM.clip = asyncOperationHandle.Result;
        SourceBGM.Play();
    }

    void Addr_PlayBGM()
    {

    }

    public void AllVolume()
    {

    }

    public void BGMVol(float v)
    {
        SourceBGM.volume = v;
    }

    public void StopBGM()
    {
        SourceBGM.Stop();
    }

    public void PlayVoice(string Id)
    {
        SourceVoice.Stop();
        // A fresh Completed handler is added per call, so quick repeats can finish out of order.
        Addressables.LoadAssetAsync<AudioClip>(Id).Completed += LoadVoice;
    }

    void LoadVoice(AsyncOperationHandle<AudioClip> asyncOperationHandle)
    {
        SourceVoice.clip = asyncOperationHandle.Result;
        SourceVoice.Play();
    }

    public void StopVoice()
    {
        SourceVoice.Stop();
    }

    public void PlaySE(string Id)
    {
        SourceSE.Stop();
        Addressables.LoadAssetAsync<AudioClip>(Id).Completed += LoadSE;

        // Replays the previous clip at once; the new one plays when its load completes.
        SourceSE.Play();
    }
    void LoadSE(AsyncOperationHandle<AudioClip> asyncOperationHandle)
    {
        SourceSE.clip = asyncOperationHandle.Result;
        SourceSE.Play();
    }

    public void StopSE()
    {
        SourceSE.Stop();
    }
}
