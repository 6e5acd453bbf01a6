/*
 * Skips the current question voice on a press through the gameplay controller.
 */
using UnityEngine;

public class KP_Skip : MonoBehaviour
{
    public KP_GamePlayController controller;
    private void OnMouseDown()
    {
        controller.skipQuestVoice();
    }
}
