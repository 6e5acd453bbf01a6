/*
 * Chooses and shows the enemy for each question. RespawnMonster draws an entry from monsterList by
 * weight and redraws until that entry's spawn window covers the current turn. RespawnBOSS switches
 * to the boss. Both move the previous monster's hierarchy to layer 7 and the new one's to layer 0,
 * cache its Animator and return its HP. bossUp and nowMonsterID decide which score GetKillScore
 * reports.
 */
using UnityEngine;
using System.Collections.Generic;

public class KP_Monster : MonoBehaviour
{
    [System.Serializable]
    public class Monsters
    {
        public List<Monster> monsters = new List<Monster>();
    }
    [System.Serializable]
    public class Monster
    {
        public GameObject MonsterBase;
        public int HP;
        public int score;
        public int startSpawnTurn;
        public int endSpawnTurn;
        public int weight;
    }
    public GameObject nowMonster;
    int nowMonsterID;
    Animator m_Animator;

    public Monsters monsterList;
    public Monster Boss;

    public KP_GamePlayController gamePlayController;
    float Timer;
    /// <summary>
    /// The sum of all weights, computed once in Awake; weights changed later are not included.
    /// </summary>
    int allWeight;
    bool bossUp;
    void Awake()
    {
        allWeight = 0;
        for(int i = 0; i < monsterList.monsters.Count; i++)
        {
            allWeight += monsterList.monsters[i].weight;
        }
    }

    public int RespawnMonster()
    {
        if(nowMonster != null)
        {
            moveLayer(7);
        }
        // The turn checked below is topic % 50 + 1. Topic 57 gives turn 8, so an entry spawning on
        // turns 5 through 10 is accepted.
        int topic = gamePlayController.topic;
        bossUp = false;
        do
        {
            // Picks a point in [1, allWeight] and walks the weights; with weights 3 and 5 a value
            // of 4 leaves -4 after the second entry and picks index 1.
            int randomValue = Random.Range(1, allWeight + 1);
            int nowID = 0;
            while(randomValue > 0)
            {
                randomValue -= monsterList.monsters[nowID].weight;
                if(randomValue <= 0)
                {
                    nowMonsterID = nowID;
                    break;
                }
                nowID++;
            }
        }
        while (monsterList.monsters[nowMonsterID].startSpawnTurn > (topic%50 + 1) || monsterList.monsters[nowMonsterID].endSpawnTurn < (topic % 50 + 1));
        // Monsters are existing scene objects. They are shown by moving them to layer 0 rather
        // than being instantiated.
        nowMonster = monsterList.monsters[nowMonsterID].MonsterBase;
        moveLayer(0);
        // SetMonsterAnimate, AniReset and MonsterDie all use this cached Animator.
        m_Animator = nowMonster.GetComponent<Animator>();
        return monsterList.monsters[nowMonsterID].HP;
    }

    public int RespawnBOSS()
    {
        if (nowMonster != null)
        {
            moveLayer(7);
        }
        nowMonster = Boss.MonsterBase;
        bossUp = true;
        moveLayer(0);
        m_Animator = nowMonster.GetComponent<Animator>();
        return Boss.HP;
    }

    /// <summary>
    /// Returns the score of the monster shown: the boss's while it is up, else the last one drawn
    /// by RespawnMonster.
    /// </summary>
    public int GetKillScore()
    {
        if (bossUp)
            return Boss.score;
        return monsterList.monsters[nowMonsterID].score;
    }

    public void SetMonsterAnimate(string flag)
    {
        m_Animator.SetTrigger(flag);
    }

    public void moveLayer(int la)
    {
        Transform[] Children = nowMonster.GetComponentsInChildren<Transform>(true);
        foreach (Transform t in Children)
        {
            t.gameObject.layer = la;
        }
    }

    public void AniReset()
    {
        // Rebind returns the Animator to its default state, and Update(0) applies that state in
        // the same frame.
        m_Animator.Rebind();
        m_Animator.Update(0f);
    }

    public void MonsterDie()
    {
        SetMonsterAnimate("Die");
    }
}
