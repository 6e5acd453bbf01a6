using UnityEngine;


/// <summary>
/// Debug helper: pressing F logs the homework system and the first homework item ID.
/// </summary>
public class A28_test : MonoBehaviour
{
    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown("f"))
        {
            Debug.Log("讀功課表資料");
            Debug.Log(SystemData.homeworkSystem);
            // The player index picks the list; the first item's ID is logged.
            Debug.Log(MainData.savedata.homeworkLists[MainData.usePlayer].items[0].id);
        }
    }
}
