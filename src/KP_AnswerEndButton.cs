/*
 * Clicking this collider asks the gameplay controller to show the score.
 */
using UnityEngine;

public class KP_AnswerEndButton : MonoBehaviour
{
    public KP_GamePlayController controller;
    private void OnMouseDown()
    {
        controller.ShowTheScore();
    }
}
