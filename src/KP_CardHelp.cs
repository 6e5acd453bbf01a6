/*
 * Plays a help voice on the main page's AudioSource and shows HelpWindow when clicked. Update
 * counts down the clip length and then closes both through ForceStop.
 */
using UnityEngine;

public class KP_CardHelp : MonoBehaviour
{
    public AudioSource MainPageVoicePlayer;
    public GameObject HelpWindow;
    public AudioClip HelpVoice;
    float Timer;
    public GameObject buttonSE;
    void Awake()
    {
        
    }

    // Update is called once per frame
    public void Update()
    {
        if(Timer > 0)
        {
            Timer -= Time.deltaTime;
            if(Timer <= 0)
            {
                ForceStop();
            }
        }
    }

    private void OnMouseDown()
    {
        CardHelpPlay();
    }

    private void OnMouseUpAsButton()
    {

    }

    public void CardHelpPlay()
    {
        if(buttonSE != null)
            Instantiate(buttonSE);
        // Stops whatever PageControl is playing before this component takes over the same
        // AudioSource.
        MainPageVoicePlayer.GetComponent<PageControl>().ForceStop();
        HelpWindow.SetActive(true);
        MainPageVoicePlayer.clip = HelpVoice;
        MainPageVoicePlayer.Play();
        // Adds a 0.4 s margin, so a 3 s clip closes the window at 3.4 s.
        Timer = HelpVoice.length + 0.4f;
    }

    public void ForceStop()
    {
        MainPageVoicePlayer.Stop();
        HelpWindow.SetActive(false);
        // Zeroing the timer keeps Update from calling ForceStop again.
        Timer = 0;
    }

}
