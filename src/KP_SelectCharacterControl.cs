/*
 * Drives a character-selection screen: clickSelect takes an index into characters, shows that
 * entry's portrait and state sprites, activates only the matching showScaleCharactor object, moves
 * frame onto the character's transform and plays its voice clip. The AudioSource is fetched in
 * Start and fetched again on a click if it is still missing.
 */
using UnityEngine;
using System.Collections.Generic;

public class KP_SelectCharacterControl : MonoBehaviour
{
    [System.Serializable]
    public class Character
    {
        public Sprite chara, State;
        public AudioClip Voice;
        public Transform characterTransform;
    }
    public List<Character> characters = new List<Character>();
    public int nowselect;
    AudioSource audioSource;

    public SpriteRenderer Chara, State;
    public GameObject[] showScaleCharactor = new GameObject[4];
    public GameObject frame;
    void Start()
    {
        audioSource = GetComponent<AudioSource>();
    }
    public void clickSelect(int select)
    {
        // Re-fetches the AudioSource in case clickSelect runs before Start.
        if (audioSource == null)
        {
            audioSource = GetComponent<AudioSource>();
        }
        nowselect = select;
        Chara.sprite = characters[select].chara;
        State.sprite = characters[select].State;
        for (int i = 0; i < showScaleCharactor.Length; i++)
        {

            if (i == select)
            {
                showScaleCharactor[i].SetActive(true);
            }
            else
            {
                showScaleCharactor[i].SetActive(false);
            }
        }
        frame.transform.position = characters[select].characterTransform.position;
        audioSource.clip = characters[select].Voice;
        audioSource.Play();
    }
}
