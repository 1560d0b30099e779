// Stands in for the Unity engine: scene loading (UnityEngine.SceneManagement). The host builds each
// scene's objects; loading records the index and unloads the current objects at the end of the frame.
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex { get; internal set; }
    }

    public static class SceneManager
    {
        internal static int activeIndex;
        internal static int? pendingIndex;

        public static Scene GetActiveScene() => new Scene { buildIndex = activeIndex };

        public static void LoadScene(int sceneBuildIndex) => pendingIndex = sceneBuildIndex;

        internal static void FinishLoad()
        {
            if (pendingIndex == null)
                return;
            activeIndex = pendingIndex.Value;
            pendingIndex = null;
            Simulation.DestroyAll();
        }
    }
}
