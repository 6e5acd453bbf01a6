using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Window component with no behaviour.
/// </summary>
public class KP_ExitWindow : MonoBehaviour
{
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
