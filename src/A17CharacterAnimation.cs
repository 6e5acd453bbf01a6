/*
 * Plays a character's frame animation in segments. The order list holds cumulative frame indices,
 * and each entry marks where a segment ends. SetInformation must run before the first Update,
 * which reads mainfile. On the first run Update chains every segment with a longer pause between
 * them and then reveals the two buttons. After that, each call to NextAction plays one segment and
 * stops. For example, with order {0,3,6} the first run shows frames 1–3, pauses, shows 4–6, then
 * shows the buttons.
 */
using UnityEngine;

public class A17CharacterAnimation : MonoBehaviour
{
    private BuildData_CharacterAnimationFile mainfile; // 本文件引用的动画数据文件
    public SpriteRenderer mainImage; // 图像控制器
    [Header("播放間隔")]
    public float range = 0.08f; // 动画播放间隔
    private float timer; // 间隔计时器
    private int nowCount; // 当前动画列内容数量
    private int nowImage; // 当前展示的图片编号
    private int maxCount; // 列内容数量
    private bool firstPlay; // 是否初次播放

    public GameObject btn_pen; // “书写”按钮
    public GameObject btn_voice; // 语音按钮
    // 设定信息 - 接收动画数据
    public void SetInformation(BuildData_CharacterAnimationFile bd)
    {
        mainfile = bd;
        mainImage.sprite = mainfile.images[0];
        nowCount = 0;
        nowImage = 0;
        maxCount = mainfile.order.Count;
        RestartAnimation();
    }
    // 重新播放动画
    public void RestartAnimation()
    {
        firstPlay = true; // 首次播放
        btn_pen.SetActive(false);
        btn_voice.SetActive(false);
        // Starts at segment 1, so the first segment ends at order[1]; order[0] marks its starting
        // frame.
        nowCount = 1;
        nowImage = 0;
        mainImage.sprite = mainfile.images[0];
        timer = range;
    }
    // 每帧执行
    void Update()
    {
        // 动画控制程序
        // 当当前图片编号小于列内容所指示的编号，并且计时器未倒数完成时执行
        if(nowImage < mainfile.order[nowCount] && timer > 0)
        {
            timer -= Time.deltaTime; // 减计时器数值
            // 计时器值降为小于零时，调整为零
            if(timer < 0)
            {
                // Clamped so that the exact == 0 test below catches the moment the interval runs
                // out.
                timer = 0;
            }
            // 当计时器归零时
            if(timer == 0)
            {
                nowImage++; // 切换到下一张动画图片
                mainImage.sprite = mainfile.images[nowImage];
                // 当图片编码仍小于列内容指定时，重设间隔
                if (nowImage < mainfile.order[nowCount])
                {
                    timer = range;
                }
                // 当首次播放且图片编号等于列内容指定时
                if (firstPlay && nowImage == mainfile.order[nowCount]) 
                {
                    // 当已经到达列结尾时，结束播放
                    if (nowCount + 1 >= maxCount)
                    {
                        firstPlay = false;
                        btn_pen.SetActive(true);
                        btn_voice.SetActive(true);
                    }
                    // 当未到达列结尾时，切换到下一组动画，并延长计时器数值
                    else
                    {
                        nowCount++;
                        // Pauses for five intervals, 0.4 s at the default range, before the next
                        // segment starts.
                        timer = range * 5;
                    }
                }              
                
            }
        }
    }

    // 完成每个动画后的执行调整工作
    public void NextAction()
    {
        // 当当前计数器值小于列容量,进行下一动画设置
        if(nowCount + 1 < maxCount)
        {
            nowCount++;
            // Starts the new segment from the last frame of the previous one. With order {0,3,6}
            // and nowCount moving to 2, the segment plays from frame 3 to frame 6.
            nowImage = mainfile.order[nowCount - 1];
            mainImage.sprite = mainfile.images[nowImage];
            timer = range;
        }
        // 当当前计数器值超出列容量时,调整为0
        else
        {
            // Past the last segment it wraps back to segment 1 from frame 0. firstPlay is false by
            // now, so only that segment plays.
            nowCount = 1;
            nowImage = 0;
            mainImage.sprite = mainfile.images[0];
            timer = range;
        }
    }



}
