// Stand-in for Unity's SceneManagement (UnityEngine.SceneManagement) and AsyncOperation: scenes load at the start of the next frame.
namespace UnityEngine
{
    public class AsyncOperation
    {
        public bool isDone { get; internal set; }
        public float progress => isDone ? 1f : 0f;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        internal static Scene s_active;

        public static Scene GetActiveScene() => s_active;

        public static AsyncOperation LoadSceneAsync(string name)
        {
            var op = new AsyncOperation();
            EngineHost.Queue(() =>
            {
                EngineHost.LoadScene(name);
                op.isDone = true;
            });
            return op;
        }
    }
}
