/*
 * Drives a paged thumbnail menu grouped into units. At Start each unit receives its list of course
 * codes and has them split into pages of littlePicCount. showPage fills the on-screen slots with
 * sprites loaded through Addressables by code, plus a homework marker looked up in MainData. The
 * current unit and saved page live in static fields that outlive the scene. braranoBlackImgae
 * calls saveStaticData before leaving for a video or game, Start restores the state, and
 * clearStaticData resets it on a normal exit. Units A28a to A28d build homework keys differently,
 * and homeworkSave writes the same keys that showPage reads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class braranoPage2 : MonoBehaviour
{
	[Serializable]
	public class unit
	{
		[HideInInspector]
		public List<string> videoCodes = new List<string>();

		public string dataCode;

		public string unitChineseName;

		public SpriteRenderer unitButtonSR;

		public Sprite unitButtonSROn;

		public Sprite unitButtonSROff;

		public SpriteRenderer unitTitleSR;

		public Sprite unitTitle;

		[HideInInspector]
		public int totalPage;

		[HideInInspector]
		public int lastPageLittlePicCount;

		public int littlePicCount;

		[HideInInspector]
		public int playerNowPage;
	}

	/// <summary>
	/// Static, so the value carries into the next load of this scene and must stay a valid index
	/// into that scene's units list.
	/// </summary>
	[HideInInspector]
	public static int playerNowUnit;

	/// <summary>
	/// The current unit's page, copied by saveStaticData and written back by loadStaticData.
	/// </summary>
	public static int playerPageSave;

	private braranoStartLoad braranoStartLoad;

	[HideInInspector]
	public static bool isBackFromVideo;

	[HideInInspector]
	public static string braranoClassId;

	public Audio AudioScript;

	public List<unit> units = new List<unit>();

	public string chineseName;

	public Sprite homeworkOff;

	public Sprite homeworkOn;

	public Sprite defaultSprite;

	public GameObject[] ButMask;

	public List<SpriteRenderer> showSr;

	private void Start()
	{
		braranoStartLoad = GetComponent<braranoStartLoad>();
		// Restoring the page before the unit data loads is harmless, since it only sets
		// playerNowPage.
		loadStaticData();
		unitsDataStartLoad();
		if (isBackFromVideo)
		{
			backFromVideo();
		}
		else
		{
			showPage(units[playerNowUnit].playerNowPage);
		}
	}

	private void backFromVideo()
	{
		foreach (unit unit in units)
		{
			unit.unitButtonSR.sprite = unit.unitButtonSROff;
		}
		units[playerNowUnit].unitButtonSR.sprite = units[playerNowUnit].unitButtonSROn;
		if (units[playerNowUnit].unitTitleSR != null)
		{
			units[playerNowUnit].unitTitleSR.sprite = units[playerNowUnit].unitTitle;
		}
		showPage(units[playerNowUnit].playerNowPage);
		Debug.Log("切換成功");
	}

	private void unitsDataStartLoad()
	{
		foreach (unit u in units)
		{
			if (u.dataCode == "A28a")
			{
				A28_unitsDataStartLoad(u);
				continue;
			}
			List<string> courseGroup = MainData.GetCourseGroup(u.dataCode);
			if (courseGroup == null)
			{
				Debug.Log("沒有資料，終止");
				// A unit with no course group keeps no codes and a page count of 0; loading goes on
				// with the later units.
				continue;
			}
			Debug.Log("讀取:" + u.dataCode);
			Debug.Log("有:" + courseGroup.Count + "筆資料");
			foreach (string item in courseGroup)
			{
				u.videoCodes.Add(item);
			}
			foreach (string videoCode in u.videoCodes)
			{
				Data_ClassContent courseContent = MainData.GetCourseContent(videoCode);
				if (courseContent == null)
				{
					Debug.Log("沒有資料，終止");
					// A missing course ends the check of this unit's codes; its page count and the
					// later units still load.
					break;
				}
				if (courseContent.noContent)
				{
					Debug.Log(videoCode + "沒有影片!");
				}
			}
			// Example with littlePicCount 4: 10 codes give totalPage 2 and a last page of 2
			// thumbnails. 8 codes give 2 with remainder 0, so totalPage drops to 1, meaning pages
			// 0 and 1 are both full.
			u.totalPage = u.videoCodes.Count / u.littlePicCount;
			u.lastPageLittlePicCount = u.videoCodes.Count % u.littlePicCount;
			if (u.lastPageLittlePicCount == 0)
			{
				u.totalPage--;
			}
		}
	}

	/// <summary>
	/// A28a takes this fixed list of twelve codes instead of MainData's course group. With four per
	/// page that makes 12 / 4 = 3 and remainder 0, so totalPage is 2.
	/// </summary>
	private void A28_unitsDataStartLoad(unit x)
	{
		List<int> list = new List<int>
		{
			3968, 3974, 3416, 3671, 4056, 3976, 4054, 4057, 4058, 4059,
			4089, 4090
		};
		List<string> list2 = new List<string>();
		foreach (int item in list)
		{
			list2.Add(item.ToString());
		}
		Debug.Log("讀取:" + x.dataCode);
		foreach (string item2 in list2)
		{
			x.videoCodes.Add(item2);
		}
		x.totalPage = x.videoCodes.Count / x.littlePicCount;
		x.lastPageLittlePicCount = x.videoCodes.Count % x.littlePicCount;
		if (x.lastPageLittlePicCount == 0)
		{
			x.totalPage--;
		}
	}

	private void showPage(int whichPage)
	{
		units[playerNowUnit].playerNowPage = whichPage;
		int num;
		// A last page with a remainder shows only that many thumbnails, and a unit with no codes
		// shows every slot blank. The four-slot loop assumes littlePicCount is 4 and that ButMask
		// and showSr each hold at least four entries.
		if (whichPage == units[playerNowUnit].totalPage && (units[playerNowUnit].lastPageLittlePicCount != 0 || units[playerNowUnit].videoCodes.Count == 0))
		{
			num = units[playerNowUnit].lastPageLittlePicCount;
			for (int i = 0; i < 4; i++)
			{
				if (i < num)
				{
					ButMask[i].SetActive(value: true);
				}
				else
				{
					ButMask[i].SetActive(value: false);
				}
			}
			{
				foreach (SpriteRenderer x in showSr)
				{
					BoxCollider2D component = x.transform.GetComponent<BoxCollider2D>();
					component.enabled = true;
					SpriteRenderer component2 = x.transform.GetChild(0).GetComponent<SpriteRenderer>();
					if (x.transform.childCount > 1)
					{
						x.transform.GetChild(1).GetComponent<SpriteRenderer>().enabled = false;
					}
					component2.sprite = homeworkOff;
					if (num == 0)
					{
						x.sprite = null;
						component2.sprite = null;
						component.enabled = false;
						continue;
					}
					// Slots count down from the end: with 10 codes and num 2, the first slot shows
					// videoCodes[8] and the second videoCodes[9]. When num reaches 0, the
					// remaining slots are blanked and their colliders turned off.
					string text = units[playerNowUnit].videoCodes[units[playerNowUnit].videoCodes.Count - num];
					// The sprite is assigned only when the asynchronous load completes, so a slot
					// keeps its previous sprite until then.
					Addressables.LoadAssetAsync<Sprite>(text).Completed += delegate(AsyncOperationHandle<Sprite> asd)
					{
						x.sprite = asd.Result;
					};
					if (x.transform.childCount > 1)
					{
						x.transform.GetChild(1).GetComponent<SpriteRenderer>().enabled = true;
					}
					string text2 = text;
					if (units[playerNowUnit].dataCode == "A28a")
					{
						// Homework key: A28a uses code + "A28_" + code, for example
						// "3968A28_3968"; A28b to A28d append "video"; other units use the plain
						// code.
						text2 = text2 + "A28_" + text2;
					}
					if (units[playerNowUnit].dataCode == "A28b")
					{
						text2 += "video";
					}
					if (units[playerNowUnit].dataCode == "A28c")
					{
						text2 += "video";
					}
					if (units[playerNowUnit].dataCode == "A28d")
					{
						text2 += "video";
					}
					Debug.Log("功課表確認:" + text2);
					if (MainData.SearchHomework(text2))
					{
						component2.sprite = homeworkOn;
					}
					num--;
				}
				return;
			}
		}
		num = 0;
		// Full-page branch. ButMask entries are hidden on page 0 and shown on later pages. Slot
		// num shows videoCodes[littlePicCount * whichPage + num], so page 1 with four per page
		// covers indices 4 to 7.
		foreach (SpriteRenderer x2 in showSr)
		{
			if (whichPage == 0)
			{
				ButMask[num].SetActive(value: false);
			}
			else
			{
				ButMask[num].SetActive(value: true);
			}
			x2.transform.GetComponent<BoxCollider2D>().enabled = true;
			SpriteRenderer component3 = x2.transform.GetChild(0).GetComponent<SpriteRenderer>();
			if (x2.transform.childCount > 1)
			{
				x2.transform.GetChild(1).GetComponent<SpriteRenderer>().enabled = true;
			}
			component3.sprite = homeworkOff;
			Addressables.LoadAssetAsync<Sprite>(units[playerNowUnit].videoCodes[units[playerNowUnit].littlePicCount * whichPage + num]).Completed += delegate(AsyncOperationHandle<Sprite> asd)
			{
				x2.sprite = asd.Result;
			};
			string text3 = units[playerNowUnit].videoCodes[units[playerNowUnit].littlePicCount * whichPage + num];
			if (units[playerNowUnit].dataCode == "A28a")
			{
				text3 = text3 + "A28_" + text3;
			}
			if (units[playerNowUnit].dataCode == "A28b")
			{
				text3 += "video";
			}
			if (units[playerNowUnit].dataCode == "A28c")
			{
				text3 += "video";
			}
			if (units[playerNowUnit].dataCode == "A28d")
			{
				text3 += "video";
			}
			if (MainData.SearchHomework(text3))
			{
				component3.sprite = homeworkOn;
			}
			num++;
		}
	}

	/// <summary>
	/// The page index is stored zero-based, so the display adds 1. Total shows totalPage + 1 for
	/// the same reason.
	/// </summary>
	public void pageNumberShow(ImageNumber numberDisplay)
	{
		numberDisplay.ValueOverride(units[playerNowUnit].playerNowPage + 1);
	}

	public void pageNumberShowTotal(ImageNumber numberDisplay)
	{
		numberDisplay.ValueOverride(units[playerNowUnit].totalPage + 1);
	}

	/// <summary>
	/// x is a page step. The guards stop stepping past either end, with 99 also blocked on the last
	/// page. 0 jumps to the first page and 99 to the last; after the += these overwrite
	/// playerNowPage with the actual target.
	/// </summary>
	public void nextPage(int x)
	{
		if (x > 0 && units[playerNowUnit].playerNowPage == units[playerNowUnit].totalPage)
		{
			return;
		}
		if (x < 0 && units[playerNowUnit].playerNowPage == 0)
		{
			return;
		}
		AudioScript.PlaySE("SE_Click");
		units[playerNowUnit].playerNowPage += x;
		if (x == 0)
		{
			showPage(0);
			units[playerNowUnit].playerNowPage = 0;
		}
		else if (x == 99)
		{
			showPage(units[playerNowUnit].totalPage);
			units[playerNowUnit].playerNowPage = units[playerNowUnit].totalPage;
		}
		else
		{
			showPage(units[playerNowUnit].playerNowPage);
		}
	}

	/// <summary>
	/// The voice key is sceneCode + "OS0" + (x + 2), so unit 1 plays "OS03". It plays before the
	/// same-unit check, so clicking the current unit still speaks. After returning from a video the
	/// same unit is redrawn from page 0. The unit being left is reset to page 0.
	/// </summary>
	public void changeUnit(int x)
	{
		AudioScript.PlaySE("SE_Click");
		AudioScript.PlayVoice(braranoStartLoad.sceneCode + "OS0" + (x + 2));
		if (playerNowUnit == x && !isBackFromVideo)
		{
			return;
		}
		Debug.Log(braranoStartLoad.sceneCode + "OS0" + (x + 2));
		units[playerNowUnit].playerNowPage = 0;
		units[playerNowUnit].unitButtonSR.sprite = units[playerNowUnit].unitButtonSROff;
		playerNowUnit = x;
		units[playerNowUnit].unitButtonSR.sprite = units[playerNowUnit].unitButtonSROn;
		if (units[playerNowUnit].unitTitleSR != null)
		{
			units[playerNowUnit].unitTitleSR.sprite = units[playerNowUnit].unitTitle;
		}
		showPage(0);
		Debug.Log("切換成功");
	}

	/// <summary>
	/// x is the homework marker and its parent's sprite name is the course code. A null marker
	/// means a blank slot and is ignored. The toggle is chosen by comparing sprite names with
	/// homeworkOff. Creation passes a course title only for A28 units. Deletion rebuilds the same
	/// key that showPage checks.
	/// </summary>
	public void homeworkSave(SpriteRenderer x)
	{
		if (!(x.sprite == null))
		{
			AudioScript.PlaySE("SE_Click");
			string text = x.transform.parent.GetComponent<SpriteRenderer>().sprite.name;
			if (x.sprite.name == homeworkOff.name)
			{
				if (units[playerNowUnit].dataCode == "A28a")
				{
					Debug.Log("是A28a");
					Debug.Log("標題:" + MainData.GetCourseContent(text)?.title);
					x.sprite = homeworkOn;
					MainData.CreateHomework(text + "A28_" + text, chineseName, units[playerNowUnit].unitChineseName, MainData.GetCourseContent(text)?.title);
					MainData.SaveAll();
				}
				else if (units[playerNowUnit].dataCode == "A28b")
				{
					Debug.Log("是A28b");
					x.sprite = homeworkOn;
					MainData.CreateHomework(text + "video", chineseName, units[playerNowUnit].unitChineseName, MainData.GetCourseContent(text)?.title);
					MainData.SaveAll();
				}
				else if (units[playerNowUnit].dataCode == "A28c")
				{
					Debug.Log("是A28c");
					x.sprite = homeworkOn;
					MainData.CreateHomework(text + "video", chineseName, units[playerNowUnit].unitChineseName, MainData.GetCourseContent(text)?.title);
					MainData.SaveAll();
				}
				else if (units[playerNowUnit].dataCode == "A28d")
				{
					Debug.Log("是A28d");
					x.sprite = homeworkOn;
					MainData.CreateHomework(text + "video", chineseName, units[playerNowUnit].unitChineseName, MainData.GetCourseContent(text)?.title);
					MainData.SaveAll();
				}
				else
				{
					x.sprite = homeworkOn;
					MainData.CreateHomework(text, chineseName, units[playerNowUnit].unitChineseName);
					MainData.SaveAll();
				}
				return;
			}
			x.sprite = homeworkOff;
			string text2 = text;
			if (units[playerNowUnit].dataCode == "A28a")
			{
				text2 = text2 + "A28_" + text2;
			}
			if (units[playerNowUnit].dataCode == "A28b")
			{
				text2 += "video";
			}
			if (units[playerNowUnit].dataCode == "A28c")
			{
				text2 += "video";
			}
			if (units[playerNowUnit].dataCode == "A28d")
			{
				text2 += "video";
			}
			MainData.DeleteHomework(MainData.usePlayer, text2);
			MainData.SaveAll();
		}
	}

	/// <summary>
	/// Called just before leaving for a video or game; Start later uses isBackFromVideo to restore
	/// the unit buttons and page.
	/// </summary>
	public void saveStaticData()
	{
		playerPageSave = units[playerNowUnit].playerNowPage;
		isBackFromVideo = true;
	}

	private void loadStaticData()
	{
		units[playerNowUnit].playerNowPage = playerPageSave;
	}

	/// <summary>
	/// Returns the menu to unit 0, page 0 for the next visit and drops the return-from-video state.
	/// </summary>
	public void clearStaticData()
	{
		playerNowUnit = 0;
		playerPageSave = 0;
		isBackFromVideo = false;
	}
}
