// Stand-in for UnityEngine.SceneManagement: a load replaces the scene with the host's scene-table
// entry for that key at the end of the frame. Not Unity's code.
using UnityEngine.StandIn;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get { return Runtime.ActiveScene; } }
        public bool IsValid() { return true; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() { return new Scene(); }
        public static void LoadScene(string sceneName) { LoadSceneAsync(sceneName); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { LoadSceneAsync(sceneName); }
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            bool loaded = false;
            if (!Runtime.RequestScene(sceneName, () => loaded = true)) Debug.LogError("Scene '" + sceneName + "' couldn't be loaded");
            return new AsyncOperation { doneCheck = () => loaded };
        }
    }
}
