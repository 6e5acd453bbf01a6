/*
 * Drives the card screen shown between levels. In IDLE it waits until the shared DinosaurGame
 * status reaches CARD_LEVEL, sets the scene up once and moves to VIEW. It stays in VIEW until
 * ContinueBtn or ClickCard hands control back by changing the shared level and status.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class g240_CardLevel : MonoBehaviour
{
    private DinosaurGame g240;
    private g240_Audio Audio;

    public Animator ScenesAni;
    public Animator[] Card;

    /// <summary>
    /// Two-state guard so the scene is set up only once per visit; only ContinueBtn or ClickCard
    /// puts it back to IDLE.
    /// </summary>
    private GameStatus status;
    private enum GameStatus
    {
        IDLE,
        VIEW
    }

    void Start()
    {
        g240 = GetComponent<DinosaurGame>();
        Audio = GetComponent<g240_Audio>();
    }

    void Update()
    {
        GameLoop();
    }

    void GameLoop()
    {
        switch (status)
        {
            case GameStatus.IDLE:
                if (g240.status == DinosaurGame.GameStatus.CARD_LEVEL)
                {
                    // Once the last level has been continued, isAllClear keeps the scene hidden on
                    // later visits.
                    if (!g240.isAllClear)
                    {
                        ScenesAni.gameObject.SetActive(true);
                        Audio.PlaySE(Audio.SE_CardLevel);
                        StartCoroutine(ResetLevel());
                    }
                    else
                    {
                        ScenesAni.gameObject.SetActive(false);
                    }
                    status = GameStatus.VIEW;
                }
                break;
            case GameStatus.VIEW:
                break;
        }
    }

    IEnumerator ResetLevel()
    {
        // Waits one frame after the scene object is activated before playing its animations.
        yield return null;
        if (g240.level < 5)
        {
            ScenesAni.Play("Act_0");
        }
        else
        {
            ScenesAni.Play("Act_1");
        }
        // Cards before the current level show Idle, the current one Act and later ones Cover, so
        // Card needs more than level entries, e.g. six at level 5.
        for (int i = 0; i < g240.level; i++)
        {
            Card[i].Play("Idle");
        }
        Card[g240.level].Play("Act");
        for (int i = g240.level + 1; i < Card.Length; i++)
        {
            Card[i].Play("Cover");
        }
    }

    public void ContinueBtn()
    {
        Audio.PlaySE(Audio.SE_Click);
        if (g240.level < 5)
        {
            Audio.PlaySE(Audio.SE_Retuen);
            status = GameStatus.IDLE;
            g240.level++;
            g240.status = DinosaurGame.GameStatus.GAME_LEVEL;
        }
        else
        {
            // At level 5 status stays VIEW and the shared status is left as it is, so no further
            // level starts from here.
            g240.isAllClear = true;
            ScenesAni.gameObject.SetActive(false);
        }
    }

    public void ClickCard(int index)
    {
        Audio.PlaySE(Audio.SE_Click);
        status = GameStatus.IDLE;
        g240.level = index;
        g240.status = DinosaurGame.GameStatus.INTRIDUCE_LEVEL;
    }
}
