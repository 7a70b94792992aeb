// Stand-in for UnityEngine.SceneManagement and AsyncOperation: scenes are built from what the start registered.
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal string sceneName;
        internal float progressValue;
        internal volatile bool done;

        public bool allowSceneActivation { get; set; } = true;
        public float progress => progressValue;
        public bool isDone => done;
        public int priority { get; set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        readonly SceneData data;

        internal Scene(SceneData data) { this.data = data; }

        public string name => data?.name;
        public bool isLoaded => data != null;
        public bool IsValid() => data != null;
        public int rootCount => data?.roots.Count ?? 0;
        public GameObject[] GetRootGameObjects() => data?.roots.ToArray() ?? new GameObject[0];
    }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        public static Scene GetActiveScene() => new Scene(Runtime.activeScene);

        public static void LoadScene(string sceneName)
        {
            AsyncOperation op = new AsyncOperation { sceneName = sceneName, progressValue = 0.9f };
            Runtime.RequestSceneLoad(op);
        }

        /// <summary>
        /// The mode is ignored in this stub, so Additive loads like Single, while Unity keeps the
        /// open scenes on an additive load.
        /// </summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode) => LoadScene(sceneName);

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation op = new AsyncOperation { sceneName = sceneName };
            Runtime.RequestSceneLoad(op);
            return op;
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) => LoadSceneAsync(sceneName);
    }
}
