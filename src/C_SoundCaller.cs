using UnityEngine;

/// <summary>
/// 音效呼叫：SoundPlay 播放第 index 個音效。
/// </summary>
public class C_SoundCaller : MonoBehaviour
{
    public AudioSource source;
    public AudioClip[] clips;

    public void SoundPlay(int index)
    {
        source.PlayOneShot(clips[index]);
    }
}
