/*
 * Fades a full-screen UI image out when the scene opens, and back to opaque before any scene
 * change or video launch, so every transition happens behind black. Start caches the page
 * components from codeObj and runs startShow. startShow waits for the video player, if one is
 * assigned, to be prepared, then lowers alpha. Only after that does isWaitSec let the public entry
 * points act. Each entry point sets isChangeing, so later clicks are ignored. It then starts a
 * coroutine that raises alpha to 1 before recording usage, saving braranoPage2's static page
 * state, and handing off to ChangeScenes.GoScene or PlayVideo.GoVideo.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class braranoBlackImgae : MonoBehaviour
{
	private braranoPage2 braranoPage2;

	private braranoStartLoad braranoStartLoad;

	private braranoTextPage braranoTextPage;

	public Image blackImage;

	public GameObject codeObj;

	public UnityEngine.Video.VideoPlayer gameVideoPlayer;

	/// <summary>
	/// Length of one full fade in seconds. Each frame moves alpha by deltaTime / blackingTime: at
	/// 0.5 s and 60 fps that is about 0.033 per frame, so a fade takes about 30 frames.
	/// </summary>
	private float blackingTime = 0.5f;

	/// <summary>
	/// Set when a transition starts and never cleared in this class, so after the first accepted
	/// call every entry point does nothing until the scene reloads.
	/// </summary>
	private bool isChangeing;

	/// <summary>
	/// Becomes true only when the opening fade has finished, so input that arrives during the
	/// fade-in is dropped.
	/// </summary>
	private bool isWaitSec;

	private void Start()
	{
		braranoStartLoad = codeObj.GetComponent<braranoStartLoad>();
		braranoPage2 = codeObj.GetComponent<braranoPage2>();
		braranoTextPage = codeObj.GetComponent<braranoTextPage>();
		StartCoroutine(startShow());
	}

	private IEnumerator startShow()
	{
		// The Unity object bool conversion treats an unassigned or destroyed player as false, so
		// scenes without video begin fading in at once.
		if ((bool)gameVideoPlayer)
		{
			while (!gameVideoPlayer.isPrepared)
			{
				yield return 0;
			}
		}
		// The loop subtracts a whole step each frame, so alpha can end slightly below 0, because
		// Color components are not clamped.
		while (blackImage.color.a > 0f)
		{
			blackImage.color -= new Color(0f, 0f, 0f, 1f / blackingTime * Time.deltaTime);
			yield return 0;
		}
		isWaitSec = true;
	}

	/// <summary>
	/// Clears the text page's return flag and last code, and resets braranoPage2's static unit and
	/// page to 0, before fading. The next visit therefore starts fresh instead of restoring a saved
	/// position.
	/// </summary>
	public void endBlack(ChangeScenes ChangeScenes)
	{
		if (isWaitSec && !isChangeing)
		{
			isChangeing = true;
			if (braranoTextPage != null)
			{
				braranoTextPage.isComeBackFromVideo = false;
				braranoTextPage.lastDataCode = null;
			}
			if (braranoPage2 != null)
			{
				braranoPage2.clearStaticData();
			}
			StartCoroutine(endBlack2(ChangeScenes));
		}
	}

	private IEnumerator endBlack2(ChangeScenes ChangeScenes)
	{
		while (blackImage.color.a < 1f)
		{
			blackImage.color += new Color(0f, 0f, 0f, 1f / blackingTime * Time.deltaTime);
			yield return 0;
		}
		Debug.Log("完全變黑");
		ChangeScenes.GoScene();
	}

	/// <summary>
	/// Picks the route from the current unit's dataCode. For A28a, sprite "3974" goes to scene
	/// A28_3974 and any other sprite goes to "A28_" plus its name. A28b, A28c and A28d set
	/// A28_VideoScene's static ids and use the thumbnail's own ChangeScenes. Every other code fades
	/// and calls PlayVideo.GoVideo.
	/// </summary>
	public void endBlackGoVideo(PlayVideo playVideo)
	{
		if (!isWaitSec)
		{
			return;
		}
		if (isChangeing)
		{
			return;
		}
		isChangeing = true;
		Debug.Log(braranoPage2.units[braranoPage2.playerNowUnit].dataCode);
		// The thumbnail's sprite name is used as the course code. The title passed on below is
		// null when MainData has no course for it.
		Data_ClassContent courseContent = MainData.GetCourseContent(playVideo.GetComponent<SpriteRenderer>().sprite.name);
		if (braranoPage2.units[braranoPage2.playerNowUnit].dataCode == "A28a")
		{
			string name = playVideo.GetComponent<SpriteRenderer>().sprite.name;
			if (name == "3974")
			{
				string[] info = new string[3] { "幼兒園", "語文碰碰車", "注音唸謠" };
				UpdateUsageHistory.UpdateData(info);
				StartCoroutine(A28_game02_go());
			}
			else
			{
				string[] info2 = new string[3] { "幼兒園", "語文碰碰車", courseContent?.title };
				UpdateUsageHistory.UpdateData(info2);
				StartCoroutine(A28game01LoadBlack(playVideo.GetComponent<SpriteRenderer>().sprite.name));
			}
		}
		else
		{
			// For units other than A28a, usage is recorded with this page's chineseName and the
			// unit's name.
			string[] info3 = new string[3] { braranoPage2.chineseName, braranoPage2.units[braranoPage2.playerNowUnit].unitChineseName, courseContent?.title };
			UpdateUsageHistory.UpdateData(info3);
			if (braranoPage2.units[braranoPage2.playerNowUnit].dataCode == "A28b")
			{
				// Video id example: sprite "4056" gives "4056A28". The exit scene is fixed to
				// Scenes_A28.
				A28_VideoScene.playVideoID = playVideo.GetComponent<SpriteRenderer>().sprite.name + "A28";
				A28_VideoScene.exitScenesID = "Scenes_A28";
				StartCoroutine(A28goVideo(playVideo));
			}
			else if (braranoPage2.units[braranoPage2.playerNowUnit].dataCode == "A28c")
			{
				A28_VideoScene.playVideoID = playVideo.GetComponent<SpriteRenderer>().sprite.name + "A28";
				A28_VideoScene.exitScenesID = "Scenes_A28";
				StartCoroutine(A28goVideo(playVideo));
			}
			else if (braranoPage2.units[braranoPage2.playerNowUnit].dataCode == "A28d")
			{
				A28_VideoScene.playVideoID = playVideo.GetComponent<SpriteRenderer>().sprite.name + "A28";
				A28_VideoScene.exitScenesID = "Scenes_A28";
				StartCoroutine(A28goVideo(playVideo));
			}
			else
			{
				StartCoroutine(endBlackGoVideo2(playVideo));
			}
		}
	}

	private IEnumerator endBlackGoVideo2(PlayVideo playVideo)
	{
		while (blackImage.color.a < 1f)
		{
			blackImage.color += new Color(0f, 0f, 0f, 1f / blackingTime * Time.deltaTime);
			yield return 0;
		}
		Debug.Log("完全變黑");
		Data_ClassContent courseContent = MainData.GetCourseContent(playVideo.GetComponent<SpriteRenderer>().sprite.name);
		string[] infoSave = new string[3] { "幼兒園", braranoPage2.units[braranoPage2.playerNowUnit].unitChineseName, courseContent?.title };
		UpdateUsageHistory.UpdateData(infoSave);
		// Saving the page and setting isBackFromVideo before GoVideo lets braranoPage2.Start
		// reopen this unit on the same page when the scene loads again.
		braranoPage2.saveStaticData();
		playVideo.GoVideo();
	}

	/// <summary>
	/// The target scene is "A28_" plus the course code, for example "A28_3968" for sprite "3968".
	/// </summary>
	private IEnumerator A28game01LoadBlack(string classCode)
	{
		while (blackImage.color.a < 1f)
		{
			blackImage.color += new Color(0f, 0f, 0f, 1f / blackingTime * Time.deltaTime);
			yield return 0;
		}
		ChangeScenes component = GetComponent<ChangeScenes>();
		component.ScenesID = "A28_" + classCode;
		braranoPage2.saveStaticData();
		component.GoScene();
	}

	/// <summary>
	/// In homework mode the ChangeScenes on this object keeps its configured ScenesID. Otherwise
	/// the target is set to Scenes_A28. A28_game02_back2 follows the same rule.
	/// </summary>
	public void A28game01EndBlack()
	{
		if (isWaitSec && !isChangeing)
		{
			isChangeing = true;
			StartCoroutine(A28game01EndBlack2());
		}
	}

	private IEnumerator A28game01EndBlack2()
	{
		while (blackImage.color.a < 1f)
		{
			blackImage.color += new Color(0f, 0f, 0f, 1f / blackingTime * Time.deltaTime);
			yield return 0;
		}
		Debug.Log("完全變黑");
		ChangeScenes component = GetComponent<ChangeScenes>();
		if (SystemData.homeworkSystem)
		{
			component.GoScene();
			yield break;
		}
		component.ScenesID = "Scenes_A28";
		component.GoScene();
	}

	private IEnumerator A28_game02_go()
	{
		while (blackImage.color.a < 1f)
		{
			blackImage.color += new Color(0f, 0f, 0f, 1f / blackingTime * Time.deltaTime);
			yield return 0;
		}
		ChangeScenes component = GetComponent<ChangeScenes>();
		component.ScenesID = "A28_3974";
		braranoPage2.saveStaticData();
		component.GoScene();
	}

	public void A28_game02_back()
	{
		if (isWaitSec && !isChangeing)
		{
			isChangeing = true;
			StartCoroutine(A28_game02_back2());
		}
	}

	private IEnumerator A28_game02_back2()
	{
		while (blackImage.color.a < 1f)
		{
			blackImage.color += new Color(0f, 0f, 0f, 1f / blackingTime * Time.deltaTime);
			yield return 0;
		}
		ChangeScenes component = GetComponent<ChangeScenes>();
		if (SystemData.homeworkSystem)
		{
			component.GoScene();
			yield break;
		}
		component.ScenesID = "Scenes_A28";
		component.GoScene();
	}

	/// <summary>
	/// Uses the ChangeScenes on the clicked thumbnail, whose target is not set here, rather than
	/// the one on this object.
	/// </summary>
	private IEnumerator A28goVideo(PlayVideo playVideo)
	{
		while (blackImage.color.a < 1f)
		{
			blackImage.color += new Color(0f, 0f, 0f, 1f / blackingTime * Time.deltaTime);
			yield return 0;
		}
		braranoPage2.saveStaticData();
		codeObj.GetComponent<A28_02Game>();
		playVideo.GetComponent<ChangeScenes>().GoScene();
	}

	/// <summary>
	/// Same guard as the other entry points. The video code comes from braranoTextPage rather than
	/// from a sprite name.
	/// </summary>
	public void endBlackGoVideoUseText(PlayVideo playVideo)
	{
		if (isWaitSec && !isChangeing)
		{
			isChangeing = true;
			StartCoroutine(endBlackGoVideo2UseText(playVideo));
		}
	}

	private IEnumerator endBlackGoVideo2UseText(PlayVideo playVideo)
	{
		while (blackImage.color.a < 1f)
		{
			blackImage.color += new Color(0f, 0f, 0f, 1f / blackingTime * Time.deltaTime);
			yield return 0;
		}
		Debug.Log("完全變黑");
		string n = playVideo.GetComponent<Transform>().name;
		// The PlayVideo object's name must be an integer index. int.Parse throws on any other
		// name, which ends the coroutine with the screen already black.
		string str = braranoTextPage.getVidoeCode(int.Parse(n));
		playVideo.videoID = str;
		Debug.Log(playVideo.videoID);
		// Marks the text page as returning from a video. endBlack clears this flag again.
		braranoTextPage.isComeBackFromVideo = true;
		playVideo.GoVideo();
	}
}
