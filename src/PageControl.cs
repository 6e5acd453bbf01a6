using UnityEngine;

/// <summary>
/// Page voice: once the page is awake its voice plays on this object's AudioSource, after whatever
/// that source is playing now; ForceStop silences it.
/// </summary>
public class PageControl : MonoBehaviour
{
    public AudioClip pageVoice;
    AudioSource voicePlayer;
    bool awake;

    public void setAwake(bool value)
    {
        awake = value;
    }

    private void Update()
    {
        if (voicePlayer == null)
        {
            voicePlayer = GetComponent<AudioSource>();
        }
        if (awake && !voicePlayer.isPlaying)
        {
            awake = false;
            voicePlayer.clip = pageVoice;
            voicePlayer.Play();
        }
    }

    public void ForceStop()
    {
        awake = false;
        GetComponent<AudioSource>().Stop();
    }
}
