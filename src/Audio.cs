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
    // The latest load of each source; the one before it is let go once a new one is asked for.
    AsyncOperationHandle<AudioClip> bgmHandle, voiceHandle, seHandle;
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

    void OnDestroy()
    {
        // The clips this scene's sources hold are let go with it.
        ReleaseLoaded(bgmHandle);
        ReleaseLoaded(voiceHandle);
        ReleaseLoaded(seHandle);
    }

    // A load is let go only once done; one overtaken while still under way is let go by its
    // Load handler when it ends.
    void ReleaseLoaded(AsyncOperationHandle<AudioClip> handle)
    {
        if (handle.IsValid() && handle.IsDone) Addressables.Release(handle);
    }

    public void PlayBGM(string Id, float V = 1f)
    {
        SourceBGM.Stop();
        // The clip loads asynchronously; the volume is set at once, and playback starts in
        // LoadBgm.
        var previous = bgmHandle;
        bgmHandle = Addressables.LoadAssetAsync<AudioClip>(Id);
        ReleaseLoaded(previous);
        bgmHandle.Completed += LoadBgm;
        BGMVol(V);
    }

    void LoadBgm(AsyncOperationHandle<AudioClip> asyncOperationHandle)
    {
        // A load that a later PlayBGM overtook is let go instead of played.
        if (!asyncOperationHandle.Equals(bgmHandle)) { Addressables.Release(asyncOperationHandle); return; }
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
        // Quick repeats can finish out of order; LoadVoice plays only the latest.
        var previous = voiceHandle;
        voiceHandle = Addressables.LoadAssetAsync<AudioClip>(Id);
        ReleaseLoaded(previous);
        voiceHandle.Completed += LoadVoice;
    }

    void LoadVoice(AsyncOperationHandle<AudioClip> asyncOperationHandle)
    {
        if (!asyncOperationHandle.Equals(voiceHandle)) { Addressables.Release(asyncOperationHandle); return; }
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
        // The new clip plays when its load completes.
        var previous = seHandle;
        seHandle = Addressables.LoadAssetAsync<AudioClip>(Id);
        ReleaseLoaded(previous);
        seHandle.Completed += LoadSE;
    }
    void LoadSE(AsyncOperationHandle<AudioClip> asyncOperationHandle)
    {
        if (!asyncOperationHandle.Equals(seHandle)) { Addressables.Release(asyncOperationHandle); return; }
        SourceSE.clip = asyncOperationHandle.Result;
        SourceSE.Play();
    }

    public void StopSE()
    {
        SourceSE.Stop();
    }
}
