/*
 * Switches to the ranking page on a mouse press by activating RankPage before deactivating
 * thisPage.
 */
using UnityEngine;

public class KP_GotoRank : MonoBehaviour
{
    public GameObject thisPage;
    public GameObject RankPage;
    public AudioSource BGS;
    public AudioClip voice;

    private void OnMouseDown()
    {
        RankPage.SetActive(true);
        thisPage.SetActive(false);
    }

    private void OnMouseUpAsButton()
    {
    }

    private void OnMouseEnter()
    {
        
    }
}
