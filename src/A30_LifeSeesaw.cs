/*
 * Fills six scene objects, found by name, with sprites loaded through Addressables under keys
 * prefixed with A30_; for example, the object Logo gets A30_Logo.
 */
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;

public class A30_LifeSeesaw : MonoBehaviour
{
    private string projectID = "A30";

    private void Start()
    {
        LoadResource();
    }

    private void Update()
    {

    }

    void LoadResource()
    {
        LoadResourceTool("Logo");
        LoadResourceTool("BG");
        LoadResourceTool("Title_Ch");
        LoadResourceTool("Title_En");
        LoadResourceTool("Title_Info");
        LoadResourceTool("Close");
    }

    private void LoadResourceTool(string loadResourceString)
    {
        SpriteRenderer loadResourceSprRen = GameObject.Find(loadResourceString).GetComponent<SpriteRenderer>();
        // The renderer is looked up before loading, so each object named in LoadResource must
        // exist when Start runs; the sprite arrives later, in the Completed callback.
        Addressables.LoadAssetAsync<Sprite>(projectID + "_" + loadResourceString).Completed += (AsyncOperationHandle<Sprite> Spr) => { loadResourceSprRen.sprite = Spr.Result; };
    }
}
