// Stand-in for the Unity engine's SceneManager (UnityEngine.SceneManagement), written for this project: ends the scene's objects and hands the index to the host (Host.onLoadScene).
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex) => Host.LoadScene(sceneBuildIndex);
    }
}
