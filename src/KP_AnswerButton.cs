using UnityEngine;

/// <summary>
/// One of the three answer cards. A press answers through the controller while answering is open;
/// the right or wrong mark stays up until the next question.
/// </summary>
public class KP_AnswerButton : MonoBehaviour
{
    public int Index;
    public KP_GamePlayController controller;
    public GameObject a_o;
    public GameObject a_x;
    public SpriteRenderer sr;
    public Sprite image_normal;
    public Sprite image_light;
    int markTopic;

    private void OnEnable()
    {
        a_o.SetActive(false);
        a_x.SetActive(false);
    }

    private void Update()
    {
        // The marks are put away once the controller moves on to another question.
        if (markTopic != controller.topic)
        {
            markTopic = controller.topic;
            a_o.SetActive(false);
            a_x.SetActive(false);
        }
    }

    private void OnMouseDown()
    {
        if (controller.CanAnswer)
        {
            controller.answerTheQuest(this);
        }
    }
}
