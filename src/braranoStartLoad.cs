/*
 * Loads save data and the scene's audio at start. Background music, the click sound and numbered
 * voice clips are fetched from Addressables by keys built from sceneCode and stored into the
 * braranoAudioControl on the same object. isLoadCompleted turns true once every voice clip has
 * arrived, or at once when OsList is empty. While SystemData.eyeSystem is set, Update stops voice
 * every frame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;

public class braranoStartLoad : MonoBehaviour
{
	private braranoAudioControl braranoAudioControl;

	public Audio AudioScript;

	public string sceneCode;

	[HideInInspector]
	public bool isLoadCompleted;

	public List<SpriteRenderer> startLoadSr;

	public List<RuntimeAnimatorController> startLoadAni;

	public List<AudioClip> OsList;

	private void Start()
	{
		MainData.LoadAll();
		braranoAudioControl = GetComponent<braranoAudioControl>();
		BGMload();
		btnLoad();
		OSload();
		AudioScript.PlayBGM("BGM_" + sceneCode, 1f);
		if (!SystemData.homeworkSystem)
		{
			AudioScript.PlayVoice(sceneCode + "OS01");
		}
		foreach (RuntimeAnimatorController ani in startLoadAni)
		{
			// Each controller is loaded by its asset name and the result is discarded.
			Addressables.LoadAssetAsync<RuntimeAnimatorController>(ani.name).Completed += delegate
			{
			};
		}
	}

	private void Update()
	{
		if (SystemData.eyeSystem)
		{
			AudioScript.StopVoice();
		}
	}

	private void BGMload()
	{
		Addressables.LoadAssetAsync<AudioClip>("BGM_" + sceneCode).Completed += delegate(AsyncOperationHandle<AudioClip> asd)
		{
			braranoAudioControl.BGM = asd.Result;
		};
	}

	private void btnLoad()
	{
		Addressables.LoadAssetAsync<AudioClip>("SE_Click").Completed += delegate(AsyncOperationHandle<AudioClip> asd)
		{
			braranoAudioControl.btnClip = asd.Result;
		};
	}

	private void OSload()
	{
		if (OsList.Count == 0)
		{
			isLoadCompleted = true;
		}
		int count = OsList.Count;
		// OS is padded with nulls first, so completions, which may arrive in any order, write into
		// slots that already exist.
		for (int i = 0; i < count; i++)
		{
			braranoAudioControl.OS.Add(null);
		}
		int tempC = 0;
		// Keys are two-digit numbers from 1: i = 3 gives "OS03" and i = 12 gives "OS12". OsList
		// only sets how many clips to load; its clips are not read.
		for (int i = 1; i < count + 1; i++)
		{
			string text = null;
			if (i < 10)
			{
				text = "0" + i;
			}
			else
			{
				text = i.ToString();
			}
			int slot = i - 1;
			Addressables.LoadAssetAsync<AudioClip>(sceneCode + "OS" + text).Completed += delegate(AsyncOperationHandle<AudioClip> asd)
			{
				// Each clip goes to the slot of its number; tempC counts completions.
				braranoAudioControl.OS[slot] = asd.Result;
				tempC++;
				if (tempC == count)
				{
					isLoadCompleted = true;
				}
			};
		}
	}
}
