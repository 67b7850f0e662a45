// Stand-in for Unity's SceneManager and Scene: the scenes are the ones the start program registers with the Engine.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;

        public string name
        {
            get { return Engine.SceneName(buildIndex); }
        }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene()
        {
            return new Scene { buildIndex = Engine.ActiveScene };
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            Engine.LoadScene(sceneBuildIndex);
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            return Engine.LoadSceneAsync(sceneBuildIndex);
        }
    }
}
