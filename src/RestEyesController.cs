using UnityEngine;

public class RestEyesController : MonoBehaviour
{
    AudioSource OS;
    // Start is called before the first frame update
    void Start()
    {
        // Looks up the narration source once by name; if no object named "OS" exists, Find returns
        // null and this line throws.
        OS = GameObject.Find("OS").gameObject.GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        RestEyesSystem();
    }

    void RestEyesSystem()
    {
        // Unity's overloaded bool test, so a destroyed or missing source skips the check.
        if (OS == false)
            return;

        // Checked every frame, so any narration started during an eye-rest break is cut off within
        // one frame.
        if (SystemData.eyeSystem == true && OS.isPlaying == true)
        {
            OS.Stop();
        }
    }
}
