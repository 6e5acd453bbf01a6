using UnityEngine;
using UnityEngine.Video;
using TMPro;
using UnityEngine.UI;
using UnityEngine.ResourceManagement.AsyncOperations;
using UnityEngine.AddressableAssets;

/// <summary>
/// Start and Update are empty, so this component does nothing at run time.
/// </summary>
public class A17_CharacterStudySystem : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
    }

   

    // Update is called once per frame
    void Update()
    {
    }
}
