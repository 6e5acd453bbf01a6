/*
 * Wraps Addressables sprite loads whose address is folder + name + extension, and delivers each
 * result either to a SpriteRenderer or into a list when the load completes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;

public class braranoAssetLoad : MonoBehaviour
{
    public void loadSpriteToSpriteRenderer(SpriteRenderer sr, string FoldrtSide, string fileType)
    {
        Addressables.LoadAssetAsync<Sprite>
            (FoldrtSide + sr.name + fileType).Completed += adklg =>
            {
                sr.sprite = adklg.Result;
            };
    }


    public void putSpriteToList(string name, List<Sprite> tragetList, string FoldrtSide, string fileType)
    {
        Addressables.LoadAssetAsync<Sprite>
            (FoldrtSide + name + fileType).Completed += ads =>
            {
                // Sprites are appended in completion order, which can differ from call order.
                tragetList.Add(ads.Result);

            };
    }
}
