/*
 * Runs a reward roulette. startRoulette sets the arrow spinning and picks a stop time. Update
 * counts that time down, lets the arrow coast for the final five seconds, then maps the arrow
 * angle to a slot in rollCardID and grants that skill card into gamePlayController.SkillCard.
 * EndLuckySpin hides this screen, resumes play with nextQuest, and moves the player and the
 * current monster back to layer 0.
 */
using System.Collections.Generic;
using UnityEngine;

public class KP_LuckySpinController : MonoBehaviour
{
    [System.Serializable]
    public class SkillCard
    {
        public int ID;
        public Sprite image;
        public AudioClip audio;
    }
    [System.Serializable]
    public class Cards
    {
        public List<SkillCard> card;
    }
    /// <summary>
    /// Allows one spin per activation: OnEnable sets it and startRoulette clears it.
    /// </summary>
    public bool canUse;
    public float minRollTime = 5f;
    public float maxRollTime = 7f;
    public float getRollValue;
    public KP_MainData mainData;
    public KP_GamePlayController gamePlayController;
    public KP_Arrow arrow;
    public ImageNumber[] skillCard;
    float stopTimer;
    /// <summary>
    /// An offset in degrees added to the arrow angle before the angle is mapped to a slot.
    /// </summary>
    public float correcting;
    public Cards cards;
    public SpriteRenderer ShowGetCard;
    public AudioSource ShowGetCardVoice;
    /// <summary>
    /// Holds the card ID for each wheel slot, indexed by the angle bucket computed in Update.
    /// </summary>
    public int[] rollCardID;
    public GameObject unitController;

    private void OnEnable()
    {
        UpdateSkillCardDisplay();
        canUse = true;
        arrow.transform.eulerAngles = Vector3.zero;
        Transform[] Children = unitController.GetComponentsInChildren<Transform>(true);
        foreach (Transform t in Children)
        {
            // The root is in its own child list, so it goes to layer 7 with the others and is then
            // put back to layer 0.
            t.gameObject.layer = 7;
            unitController.layer = 0;
        }
    }

    public void startRoulette()
    {
        if (canUse)
        {
            arrow.roll = true;
            canUse = false;
            // The extra 5 s is the coast phase. With the defaults the arrow is driven for 5 to 7
            // s, then coasts for 5 s. A coast from 1800 needs 4 s, so the arrow has stopped before
            // it is read.
            stopTimer = Random.Range(minRollTime + 5f, maxRollTime + 5f);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (stopTimer > 0)
        {
            stopTimer -= Time.deltaTime;
        }
        // While idle stopTimer stays at 0, so this holds the arrow unpowered every frame.
        if (stopTimer < 5f)
        {
            arrow.roll = false;
        }
        // stopTimer goes negative only once per countdown, and resetting it to 0 makes the result
        // read once per spin.
        if (stopTimer < 0f)
        {
            stopTimer = 0f;
            // Euler z lies in [0, 360). A single wrap brings the corrected value back into range
            // as long as the offset is smaller than a full turn.
            getRollValue = arrow.transform.rotation.eulerAngles.z + correcting;
            if(getRollValue < 0)
            {
                getRollValue += 360f;
            }
            else if (getRollValue >= 360f)
            {
                getRollValue -= 360f;
            }
            // Each slot covers 360 divided by the slot count degrees; with 8 slots a stop at 100
            // degrees gives slot 2.
            ShowGatchaCard((int)(getRollValue / (360f / rollCardID.Length)));
        }
    }

    void ShowGatchaCard(int uID)
    {
        // A slot holding ID 3 grants the same card as ID 0.
        int num = rollCardID[uID];
        if (num == 3)
            num = 0;
        gamePlayController.SkillCard[num] = gamePlayController.SkillCard[num] + 1;
        UpdateSkillCardDisplay();
        ShowGetCard.sprite = cards.card[num].image;
        ShowGetCardVoice.clip = cards.card[num].audio;
        ShowGetCard.gameObject.SetActive(true);
        ShowGetCardVoice.Play();
    }

    public void EndLuckySpin()
    {
        ShowGetCard.gameObject.SetActive(false);
        gamePlayController.gameObject.SetActive(true);
        gamePlayController.nextQuest();
        gameObject.SetActive(false);
        // Returns the player and the current monster from layer 7, where OnEnable and KP_Monster
        // left them, to layer 0.
        Transform[] Children = gamePlayController.PlayerController.GetComponentsInChildren<Transform>(true);
        foreach (Transform t in Children)
        {
            t.gameObject.layer = 0;
        }

        Children = gamePlayController.MonsterController.nowMonster.GetComponentsInChildren<Transform>(true);
        foreach (Transform t in Children)
        {
            t.gameObject.layer = 0;
        }
    }

    private void UpdateSkillCardDisplay()
    {
        for (int i = 0; i < skillCard.Length; i++)
        {
            // Requires SkillCard to have at least as many entries as there are skillCard displays.
            skillCard[i].ValueOverride(gamePlayController.SkillCard[i]);
        }
    }
}
