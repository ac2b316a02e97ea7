// Stand-in for UnityEngine.SceneManagement: a scene is code that the player registers with Host.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// The scene is replaced at the end of the frame.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            Host.LoadScene(sceneName);
        }
    }
}
