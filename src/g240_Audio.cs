/*
 * Holds the dinosaur game's audio sources and clips. At Start it splits OS_DinosaurQuiz into six
 * groups of three consecutive clips, so that array needs at least 18 entries; group 2, for
 * example, holds entries 6, 7 and 8. RandomPlay plays a random clip from an array, and PlaySE
 * gives a sound effect to the first idle SE source, dropping it when every source is busy.
 */
using System.Collections.Generic;
using UnityEngine;

public class g240_Audio : MonoBehaviour 
{
    private DinosaurGame g240;
    
	[Header("[Audio]")]
	public AudioSource BGM;
	
	[Space (5)]
	public AudioSource OS;
	public AudioClip OS_Start;
	public AudioClip[] OS_DinosaurInfo;
	public AudioClip[] OS_DinosaurQuiz;
	public AudioClip[] OS_ChooseSuccess;
	public AudioClip[] OS_ChooseFail; 
	public List<List<AudioClip>> OS_DinosaurQuizGroup = new List<List<AudioClip>>();
	

	[Space (5)]
	public AudioSource[] SE;
	public AudioClip SE_Retuen;
	public AudioClip SE_Clear;
	public AudioClip SE_GameOver;
	public AudioClip SE_Block;
	public AudioClip SE_Player;
	public AudioClip SE_CardLevel;
	public AudioClip SE_Click;
	public AudioClip SE_Right;
	public AudioClip SE_Wrong;
    
    void Start()
    {
        g240 = GetComponent<DinosaurGame>();
		
		for (int i = 0; i < 6; i++)
		{
			List<AudioClip> clip = new List<AudioClip>();

			for (int j = 0; j < 3; j++)
			{
				clip.Add(OS_DinosaurQuiz[i * 3 + j]);
			}

			OS_DinosaurQuizGroup.Add(clip);
		}
    }
	
	public void RandomPlay(AudioSource audioSource, AudioClip[] audioClip)
    {
		audioSource.clip = audioClip[Random.Range(0, audioClip.Length)];
		audioSource.Play();
    }
	
	public void PlaySE(AudioClip SE_Clip)
    {
		for (int i = 0; i < SE.Length; i++)
        {
			if (!SE[i].isPlaying)
            {
				SE[i].clip = SE_Clip;
				SE[i].Play();
                break;
            }
        }
    }
}
