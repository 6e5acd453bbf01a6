/*
 * Drives one entry in an opened character box: a pronunciation picture plus the character text.
 * The data is either given directly through SetInformation or loaded by SetItem, which runs as a
 * coroutine and fetches the BuildData_Character asset addressed by this object's name. A tap
 * reports the entry's index to the controller.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;

//點開的字大框中的照片框和文字框

public class A17Item_CharBox : MonoBehaviour
{
    public int index;
    public A17_Mandarin maincontroller;

    public TextMeshPro mainchar;//顯示漢字的地方
    private string id = ""; // 字粒识别符

    public BuildData_Character charinf;
    public SpriteRenderer pnimage;

    public void SetInformation(string mainbody, Sprite pr_img)
    {
        id = this.name;
        pnimage.sprite = pr_img;
        mainchar.text = mainbody;
    }

    IEnumerator SetItem()
    {
        // 加载指定课程资料

        AsyncOperationHandle<BuildData_Character> dl = Addressables.LoadAssetAsync<BuildData_Character>(this.name);
        // Waits for the asynchronous load to finish before Result is read.
        yield return dl;
        this.charinf = dl.Result;

        pnimage.sprite = charinf.characterData.pronouncing_img;
        mainchar.text = charinf.characterData.mainbody;
    }



    public void ShowCharacterWindow()
    {
        maincontroller.ShowCharacterWindow(index);// 觸發展示該字詞的詳細資料窗口
    }



}
