/*
 * Runs a memory-sequence battle: each round shows a row of icons, hides them, and the player must
 * tap matching answer buttons in the same order. QuestMake builds the hidden sequence from the
 * shuffled elementID pool, and CountDown shows it, hides it and then enables input. ButtonAnswer
 * passes each tap to ButtonAnswerPlay, which walks nowQuest using nowCount. A finished sequence
 * makes the player attack for 3 enemy HP, a wrong tap lets the enemy hit for 3 player HP, and
 * canActive blocks taps while animations play. GameStart must run before the first round, and each
 * defeated enemy leads to NextEnemy until the last level.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class G167_MainGame : MonoBehaviour
{
    public C_Fade fade;
    public GameObject arrow;
    public GameObject gameOver;
    public GameObject window1;
    public G167_Element[] questElements;
    public G167_Element[] answerElements;
    public int[] nowQuest;
    /// <summary>
    /// Pool of icon IDs reshuffled in place every round; answer button i shows elementID[i], so a
    /// tapped index is looked up here. ChangeImage(0) is used elsewhere to blank a slot, so 0 is
    /// kept out of this pool.
    /// </summary>
    public int[] elementID = {
        1,
        2,
        3,
        4,
        5,
        6,
        7,
        8,
        9,};
    /// <summary>
    /// Per-level table indexed by level: how many icons the sequence has. questElements needs at
    /// least as many entries as the largest value here.
    /// </summary>
    int[] level_max = {
        2,
        4,
        5
    };
    /// <summary>
    /// Per-level count of distinct IDs a sequence draws from; when it is smaller than level_max,
    /// IDs repeat.
    /// </summary>
    int[] level_type = {
        2,
        4,
        4
    };
    /// <summary>
    /// Per-level count of answer buttons shown. It must be at least level_type so every quest ID
    /// lands on a visible button, and answerElements needs this many entries.
    /// </summary>
    int[] level_option = {
        3,
        7,
        9
    };
    public Animator winAni;
    public ImageNumber scoreDisplay;
    public ChangeImageWithIndex levelDisplay;
    public ChangeImageWithIndex levelAni;
    public G167_AnimationObject player;
    public G167_AnimationObject enemy;
    public G167_AnimationObject[] enemys;
    /// <summary>
    /// HP values count steps along the HP bar sprite arrays; they are set in Start and refilled at
    /// the start of each level.
    /// </summary>
    int playerHP = 0;
    int enemyHP = 0;
    int playerMaxHP = 0;
    int enemyMaxHP = 0;
    public SpriteRenderer playerHPBar;
    public SpriteRenderer enemyHPBar;
    public Sprite[] playerHPImages;
    public Sprite[] enemyHPImages;
    int level = 0;
    int maxLevel = 3;
    int score = 0;
    int[] nowOption;
    /// <summary>
    /// Index in nowQuest of the next icon the player must tap; QuestMake resets it to 0.
    /// </summary>
    int nowCount = 0;
    /// <summary>
    /// Horizontal spacing between slots, used to centre each row on x = 0.
    /// </summary>
    float buttonWidth = 1.6f;
    /// <summary>
    /// Gate for taps: true only after CountDown hides the sequence, false from the finishing or
    /// wrong tap until the next CountDown.
    /// </summary>
    bool canActive = false;
    public Animator ani_ready;
    public Animator ani_level;
    public Animator ani_countdown;
    float timer = 0;
    public float waitTime = 2.0f;
    int startCount = 0;
    public float walktime = 2.0f;
    public Transform enemy_s;
    public Transform enemy_e;
    public AudioSource SEplayer;
    public AudioSource touchSE;
    public AudioClip bingoSE;
    public AudioClip notSE;
    /// <summary>
    /// Counts correct taps, not finished rounds; a wrong tap or a new level resets it.
    /// </summary>
    int combo = 0;
    public C_SoundCaller secall;

    public GameObject winWindow;
    public GameObject loseWindow;


    // Start is called before the first frame update
    void Start()
    {
        UpdateUsageHistory.UpdateData(new string[] {"遊樂園", "魔法奇兵"});
        fade.StartFade();
        // The highest HP is one less than the sprite count, so HP can index the sprites: 10
        // sprites give max HP 9.
        playerMaxHP = playerHPImages.Length - 1;
        enemyMaxHP = enemyHPImages.Length - 1;
        playerHP = playerMaxHP;
        enemyHP = enemyMaxHP;
    }

    // Update is called once per frame
    void Update()
    {
    }
    /// <summary>
    /// 檢查按鈕對錯
    /// </summary>
    /// <param name="index">選取的按鈕index</param>
    public void ButtonAnswer(int index)
    {
        // Runs as a coroutine so the attack and defeat animations can wait without blocking the
        // frame.
        StartCoroutine(ButtonAnswerPlay(index));
    }


    public IEnumerator ButtonAnswerPlay(int index)
    {
   
    // Taps that arrive while canActive is false are ignored entirely.
    if (canActive)
    {
            touchSE.Play();
            // The tapped button shows elementID[index], so this compares that ID with the icon
            // expected at position nowCount.
            if (elementID[index] == nowQuest[nowCount])
            {
                combo += 1;
                SEplayer.clip = bingoSE;
                SEplayer.Play();
                // The last icon of the sequence was matched: input is closed and the player
                // attacks.
                if ((nowCount + 1) == level_max[level])
                {
                    // Moves the arrow 100 units along its local x axis, far from the slots, until
                    // HideQuest puts it back above the first slot.
                    arrow.transform.Translate(100, 0, 0);
                    canActive = false;

                    questElements[nowCount].ChangeImage(nowQuest[nowCount]);
                    questElements[nowCount].PlayEffect(true);
                    
                    int attackAniNumber = 0;

                    // The strongest attack (3) plays when combo is a multiple of 3, or when
                    // enemyHP is 3 or less, so the hit that reaches 0 always uses it.
                    if (combo%3 == 0 || enemyHP <= 3)
                    {
                        attackAniNumber = 3;
                        // Random.Range with ints excludes the upper bound, so the sound index is 0
                        // or 1.
                        int Se = Random.Range(0, 2);
                        secall.SoundPlay(Se);
                    }
                    else
                    {
                        // Picks attack animation 1 or 2.
                        attackAniNumber = Random.Range(1, 3);
                    }


                    player.ChangeAnimation(attackAniNumber);
                    enemy.ChangeAnimation(4);


                    // Waits a fixed time for each attack animation before both characters return
                    // to idle.
                    switch(attackAniNumber)
                    {
                        case 1:
                            yield return new WaitForSeconds(2.8f);
                            break;
                        case 2:
                            yield return new WaitForSeconds(3f);
                            break;
                        case 3:
                            yield return new WaitForSeconds(5.5f);
                            break;
                    }

                    player.ChangeAnimation(0);
                    enemy.ChangeAnimation(0);

                    // Each finished sequence takes 3 HP; with 10 enemy sprites (max 9) the enemy
                    // falls after three rounds, and the clamp keeps the sprite index in range.
                    enemyHP -= 3;
                    enemyHP = Mathf.Clamp(enemyHP, 0, enemyMaxHP);
                    HPBarDisplayReset();
                    if (enemyHP <= 0)
                    {
                        // The bonus grows with level: clearing level index 1 adds 1000 × 2 = 2000.
                        score += 1000 * (level + 1);
                        arrow.transform.Translate(100, 0, 0);
                        ValueDisplayReset();

                        enemy.ChangeAnimation(5);
                        yield return new WaitForSeconds(3.7f);
                        enemy.ChangeAnimation(6);
                        player.ChangeAnimation(5);

                        winAni.gameObject.SetActive(true);
                        winAni.Play(0, 0);
                        yield return new WaitForSeconds(2.6f);
                        winAni.gameObject.SetActive(false);

                        player.ChangeAnimation(0);
                        // With three levels, indexes 0 and 1 lead to NextEnemy; clearing index 2
                        // shows the win window and then gameOver.
                        if ((level + 1) < (level_max.Length))
                        {                           
                            StartCoroutine(NextEnemy());
                        }
                        else
                        {
                            winAni.gameObject.SetActive(false);
                            winWindow.SetActive(true);
                            yield return new WaitForSeconds(3f);
                            player.ChangeAnimation(0);
                            winWindow.SetActive(false);
                            gameOver.SetActive(true);
                        }
                    }
                    else
                    {
                        // A cleared round that does not defeat the enemy adds 200 and builds a
                        // fresh sequence right away.
                        score += 200;
                        ValueDisplayReset();
                        QuestMake();
                        
                    }
                }
                else
                {
                    // A correct tap that is not the last adds 50, reveals that slot's icon and
                    // advances nowCount.
                    score += 50;
                    ValueDisplayReset();
                    questElements[nowCount].ChangeImage(nowQuest[nowCount]);
                    questElements[nowCount].PlayEffect(true);
                    nowCount++;
                    // Puts the arrow 1.2 units above the next slot to mark which icon is expected.
                    arrow.transform.position = questElements[nowCount].transform.position + new Vector3(0, 1.2f, 0);
                }
            }
            else
            {
                // Wrong tap: input closes, combo resets, and the enemy attacks with animation 2 or
                // 3 (upper bound excluded).
                canActive = false;
                SEplayer.clip = notSE;
                SEplayer.Play();
                int enemyAnimationNumber = Random.Range(2, 4);
                combo = 0;
                enemy.ChangeAnimation(enemyAnimationNumber);
                player.ChangeAnimation(4);

                switch(enemyAnimationNumber)
                {
                    case 2:
                        yield return new WaitForSeconds(1.92f);
                        break;
                    case 3:
                        yield return new WaitForSeconds(0.92f);
                        break;
                }

                player.ChangeAnimation(0);
                enemy.ChangeAnimation(0);

                // Each mistake costs 3 HP, clamped so HPBarDisplayReset never indexes past the
                // sprite array.
                playerHP -= 3;
                playerHP = Mathf.Clamp(playerHP, 0, playerMaxHP);
                HPBarDisplayReset();
                

                // At 0 HP the player's defeat animation plays, the enemy is hidden and the lose
                // window gives way to gameOver.
                if (playerHP <=0 )
                {
                    player.ChangeAnimation(6);
                    yield return new WaitForSeconds(2.08f);

                    enemy.gameObject.SetActive(false);
                    player.ChangeAnimation(0);
                      loseWindow.SetActive(true);
                     yield return new WaitForSeconds(3f);

                       loseWindow.SetActive(false);
                    gameOver.SetActive(true);
                }
                else
                {
 
                    QuestMake();
                }
                // Runs after QuestMake has started CountDown, which waits before calling
                // HideQuest, so the arrow stays away until the new sequence is hidden.
                arrow.transform.Translate(100, 0, 0);
            }
        }
    }

    /// <summary>
    /// Advances to the next enemy and sets up the larger rows for that level. The sequence is: swap
    /// enemy, clear and lay out slots, refill HP, play ready and entrance animations, show the
    /// level, then QuestMake.
    /// </summary>
    public IEnumerator NextEnemy()
    {
        level++;
        combo = 0;
        // Reassigns enemy, so later animation calls in ButtonAnswerPlay target the new level's
        // enemy.
        enemy = enemys[level];
        OtherEnemyHandle(level);
        enemy.gameObject.SetActive(false);
        enemy.transform.position = enemy_e.position;
  
        

        foreach (var i in questElements)
        {
            i.ChangeImage(0);
        }
        foreach (var i in answerElements)
        {
            i.ChangeImage(0);
        }
        for (int i = 0; i < level_max[level]; i++)
        {
            questElements[i].gameObject.SetActive(true);
            // Centres n slots on x = 0: for n = 4 and width 1.6 the positions are -2.4, -0.8, 0.8
            // and 2.4.
            float x = -(buttonWidth / 2) * (level_max[level] - 1) + (buttonWidth * i);
            questElements[i].transform.position = new Vector2(x, questElements[i].transform.position.y);

        }
        for (int i = level_max[level]; i < questElements.Length; i++)
        {
            questElements[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < level_option[level]; i++)
        {
            answerElements[i].gameObject.SetActive(true);
            float x = -(buttonWidth / 2) * (level_option[level] - 1) + (buttonWidth * i);
            answerElements[i].transform.position = new Vector2(x, answerElements[i].transform.position.y);

        }
        for (int i = level_option[level]; i < answerElements.Length; i++)
        {
            answerElements[i].gameObject.SetActive(false);
        }


        // Both sides get full HP for each new enemy, and the bars are redrawn to match.
        playerHP = playerMaxHP;
        enemyHP = enemyMaxHP;
        ValueDisplayReset();
        HPBarDisplayReset();
        ani_ready.gameObject.SetActive(true);
        ani_ready.Play(0, 0);
        yield return new WaitForSeconds(3f);
        ani_ready.gameObject.SetActive(false);
        // The enemy is placed at enemy_e while hidden, then shown with entrance animation 1 for
        // 3.8 seconds before idling.
        enemy.ChangeAnimation(1);
        enemy.gameObject.SetActive(true);
        yield return new WaitForSeconds(3.8f);
        enemy.ChangeAnimation(0);


        levelAni.changeImage(level);


        ani_level.gameObject.SetActive(true);
        ani_level.Play(0, 0);
        arrow.transform.Translate(100, 0, 0);
        yield return new WaitForSeconds(1.8f);
        ani_level.gameObject.SetActive(false);
        ValueDisplayReset();
        QuestMake();

    }
    /// <summary>
    /// Helpers that return a character to idle (animation 0) after a delay.
    /// </summary>
    private IEnumerator SetPlayerIdle(float time)
    {
        yield return new WaitForSeconds(time);
        player.ChangeAnimation(0);
    }
    private IEnumerator SetEnemyIdle(float time)
    {
        yield return new WaitForSeconds(time);
        enemy.ChangeAnimation(0);
    }

    /// <summary>
    /// アイコンリストランダム入れ替え
    /// </summary>
    public void ElementListRandomSort()
    {
        // Fisher–Yates shuffle: position i swaps with a random index from i to the end, so every
        // order is possible.
        for (int i = 0; i < elementID.Length; i++)
        {
            //該当アイコンをランダムに
            int target = Random.Range(i, elementID.Length);
            //交換
            int pre = elementID[i];
            elementID[i] = elementID[target];
            elementID[target] = pre;
        }
    }
    /// <summary>
    /// HPバー初期化
    /// </summary>
    public void HPBarDisplayReset()
    {
        // Sprite index equals HP lost: max 9 and HP 6 shows sprite 3, and full HP shows sprite 0.
        playerHPBar.sprite = playerHPImages[playerMaxHP - playerHP];
        enemyHPBar.sprite = enemyHPImages[enemyMaxHP - enemyHP];
    }
    /// <summary>
    /// ステータス数値初期化
    /// </summary>
    public void ValueDisplayReset()
    {
        levelDisplay.changeImage(level);
        scoreDisplay.ValueOverride(score);
    }
    /// <summary>
    /// 表示欄初期化
    /// </summary>
    public void ResetElementBar()
    {
    
        //問題アイコン
        for (int i = 0; i < questElements.Length; i++)
        {
            // Shows the level's quest slots blank and its answer slots with the current pool IDs,
            // and hides the rest.
            if (i < level_max[level])
            {
                questElements[i].gameObject.SetActive(true);
                questElements[i].ChangeImage(0);
            }
            else
            {
                questElements[i].gameObject.SetActive(false);
            }
        }
        //選択肢
        for (int i = 0; i < answerElements.Length; i++)
        {
            if (i < level_option[level])
            {
                answerElements[i].gameObject.SetActive(true);
                // Answer buttons show the first level_option pool IDs, matching the lookup in
                // ButtonAnswerPlay.
                answerElements[i].ChangeImage(elementID[i]);
            }
            else
            {
                answerElements[i].gameObject.SetActive(false);
            }
        }
  

    }


    public void GameStart()
    {
        StartCoroutine(GameStartHandle());
    }

    /// <summary>
    /// Hides every entry in enemys except the one at the current level field.
    /// </summary>
    public void OtherEnemyHandle(int index)
    {
        for (int i = 0; i < enemys.Length; i++)
        {
            if(i != level)
            {
                enemys[i].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Same setup as NextEnemy, but it starts from level 0 with score and combo zeroed, and it
    /// refreshes the score display only after the level animation.
    /// </summary>
    IEnumerator GameStartHandle()
    {

        level = 0;
        score = 0;
        combo = 0;
        enemy = enemys[level];
        OtherEnemyHandle(level);
        enemy.gameObject.SetActive(false);
        enemy.transform.position = enemy_e.position;

        foreach (var i in questElements)
        {
            i.ChangeImage(0);
        }
        foreach (var i in answerElements)
        {
            i.ChangeImage(0);
        }
        for (int i = 0; i < level_max[level]; i++)
        {
            questElements[i].gameObject.SetActive(true);
            float x = -(buttonWidth / 2) * (level_max[level] - 1) + (buttonWidth * i);
            questElements[i].transform.position = new Vector2(x, questElements[i].transform.position.y);

        }
        for (int i = level_max[level]; i < questElements.Length; i++)
        {
            questElements[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < level_option[level]; i++)
        {
            answerElements[i].gameObject.SetActive(true);
            float x = -(buttonWidth / 2) * (level_option[level] - 1) + (buttonWidth * i);
            answerElements[i].transform.position = new Vector2(x, answerElements[i].transform.position.y);

        }
        for (int i = level_option[level]; i < answerElements.Length; i++)
        {
            answerElements[i].gameObject.SetActive(false);
        }


        playerHP = playerMaxHP;
        enemyHP = enemyMaxHP;
        HPBarDisplayReset();
        ani_ready.gameObject.SetActive(true);
        ani_ready.Play(0, 0);
        yield return new WaitForSeconds(3f);
        ani_ready.gameObject.SetActive(false);
        enemy.ChangeAnimation(1);
        enemy.gameObject.SetActive(true);
        yield return new WaitForSeconds(3.8f);
        enemy.ChangeAnimation(0);


        levelAni.changeImage(level);


        ani_level.gameObject.SetActive(true);
        ani_level.Play(0, 0);
        arrow.transform.Translate(100, 0, 0);


        yield return new WaitForSeconds(1.8f);
        ani_level.gameObject.SetActive(false);
        ValueDisplayReset();
        QuestMake();

    }
    /// <summary>
    /// Builds a new round. After the pool shuffle, slot i gets elementID[i % level_type]: level 2
    /// (5 slots, 4 types) uses four distinct IDs, and the first one appears twice. That sequence is
    /// then mixed and laid out, ResetElementBar blanks the slots, and CountDown starts.
    /// </summary>
    public void QuestMake()
    {
        // Restarting at 0 makes the first tap of the new round match nowQuest[0].
        nowCount = 0;
        ElementListRandomSort();
        //出題数分の配列格納
        nowQuest = new int[level_max[level]];
        //問題作る
        for (int i = 0; i < level_max[level]; i++)
        {
            //シャッフル済みの配列から先端種類数分を問題配列に入力
            nowQuest[i] = elementID[i % level_type[level]];
        }
        //問題の配列シャッフル
        for (int i = 0; i < nowQuest.Length; i++)
        {
            //該当アイコンをランダムに
            int target = Random.Range(0, nowQuest.Length);
            //交換
            int pre = nowQuest[i];
            // Each position swaps with any random index, which mixes the order so repeated IDs are
            // not always at the end.
            nowQuest[i] = nowQuest[target];
            nowQuest[target] = pre;
        }

        //各表示欄に問題反映
        for (int i = 0; i < nowQuest.Length; i++)
        {
            questElements[i].gameObject.SetActive(true);
            questElements[i].ChangeImage(nowQuest[i]);
            // Same centring formula as in NextEnemy, using the level's slot count.
            float x = -(buttonWidth / 2) * (level_max[level] - 1) + (buttonWidth * i);

            questElements[i].transform.position = new Vector2(x, questElements[i].transform.position.y);

        }

        for (int i = nowQuest.Length; i < questElements.Length; i++)
        {
            questElements[i].gameObject.SetActive(false);
        }


        // Answer buttons stay blank until CountDown assigns their IDs, so the player cannot match
        // before the sequence hides.
        for (int i = 0; i < level_option[level]; i++)
        {
            answerElements[i].gameObject.SetActive(true);
            answerElements[i].ChangeImage(0);
            float x = -(buttonWidth / 2) * (level_option[level] - 1) + (buttonWidth * i);
            answerElements[i].transform.position = new Vector2(x, answerElements[i].transform.position.y);

        }
        for (int i = level_option[level]; i < answerElements.Length; i++)
        {
            answerElements[i].gameObject.SetActive(false);
        }

        //表示欄初期化
        ResetElementBar();

        //カウントダウン処理
        StartCoroutine(CountDown());
    }
    /// <summary>
    /// Puts the arrow above the first slot and blanks every quest icon, leaving the sequence to
    /// memory.
    /// </summary>
    public void HideQuest()
    {
        arrow.transform.position = questElements[0].transform.position + new Vector3(0, 1.2f, 0);
        foreach (var i in questElements)
        {
            i.ChangeImage(0);
        }
    }
    /// <summary>
    /// Runs its first loops right away when QuestMake starts it, after ResetElementBar has blanked
    /// the quest slots. It shows the sequence for waitTime plus the 3-second countdown, then hides
    /// it and enables taps.
    /// </summary>
    private IEnumerator CountDown()
    {



        // Shows the sequence again because ResetElementBar just blanked the slots and filled the
        // answers.
        for (int i = 0; i < nowQuest.Length; i++)
        {
            questElements[i].ChangeImage(nowQuest[i]);
        }
        for (int i = 0; i < level_option[level]; i++)
        {
            answerElements[i].ChangeImage(0);
        }
        // waitTime is how long the sequence stays visible before the countdown animation.
        yield return new WaitForSeconds(waitTime);
        ani_countdown.gameObject.SetActive(true);
        ani_countdown.Play(0, 0);
        yield return new WaitForSeconds(3f);
        ani_countdown.gameObject.SetActive(false);
        //時間経過で問題アイコンを非表示
        HideQuest(); canActive = true;
        // Mixes only the first level_option pool entries among themselves. This keeps every quest
        // ID, which comes from the first level_type entries, on a visible button.
        for (int i = 0; i < level_option[level]; i++)
        {
            //該当アイコンをランダムに
            int target = Random.Range(0, level_option[level]);
            //交換
            int pre = elementID[i];
            elementID[i] = elementID[target];
            elementID[target] = pre;
        }
        for (int i = 0; i < level_option[level]; i++)
        {
            // Button i shows elementID[i], the same index ButtonAnswerPlay checks on a tap.
            answerElements[i].ChangeImage(elementID[i]);
        }
    }

    /// <summary>
    /// Returns to the start window with level and score zeroed; HP and enemies are set up again
    /// when GameStart runs.
    /// </summary>
    public void Replay()
    {
        gameOver.SetActive(false);
        window1.SetActive(true);
        level = 0;
        score = 0;
        ValueDisplayReset();
        player.ChangeAnimation(0);
        winWindow.SetActive(false);
        loseWindow.SetActive(false);

    }
}
