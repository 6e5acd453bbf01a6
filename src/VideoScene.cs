using UnityEngine;

/// <summary>
/// The generic video player scene "VideoScene": plays playVideoID and returns to exitScenesID.
/// </summary>
public class VideoScene : MonoBehaviour
{
    public static string playVideoID;
    public static string exitScenesID;
    public static float volume = 1f;
    public static bool mute;
}
