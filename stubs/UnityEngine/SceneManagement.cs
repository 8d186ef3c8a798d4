/*
 * Stand-in for Unity's scene manager: scenes are the builders the host registers; loading one
 * builds it at once (its Starts come with the next frame), unloading destroys its objects.
 */
namespace UnityEngine
{
    public class AsyncOperation
    {
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public static class SceneManager
    {
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            Host.LoadScene(sceneName);
            return new AsyncOperation();
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            Host.UnloadScene(sceneName);
            return new AsyncOperation();
        }
    }
}
