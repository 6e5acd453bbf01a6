/*
 * On Start, sets the referenced CanvasScaler to a fixed 0.75 scale factor and activates every
 * object in ActiveObj.
 */
using UnityEngine;
using UnityEngine.UI;

public class CanvasScaleActivator : MonoBehaviour
{
    public CanvasScaler canvasScaler;
    public GameObject[] ActiveObj;
    void Start()
    {
        canvasScaler.scaleFactor = 0.75f;
        foreach (var var in ActiveObj)
        {
            var.SetActive(true);
        }
    }
}
