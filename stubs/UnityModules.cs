// Stand-in for Unity's UI, navigation and scene modules (UnityEngine.UI, UnityEngine.AI, UnityEngine.SceneManagement):
// not Unity, only the members that the game's scripts call.
namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
    }

    public class Button : Component
    {
        public bool interactable = true;
    }

    public class Slider : Component
    {
        public float value;
    }
}

namespace UnityEngine.AI
{
    // The host walks an enabled agent that is not stopped straight to its destination (Host.Move).
    public class NavMeshAgent : Behaviour
    {
        public float speed = 3.5f, stoppingDistance, baseOffset;
        public bool updateRotation = true;
        internal Vector3? destination;
        internal bool stopped;

        /// <summary>
        /// Always stores the target and returns true, unlike Unity, which can return false.
        /// </summary>
        public bool SetDestination(Vector3 target)
        {
            destination = target;
            return true;
        }

        public void Stop() => stopped = true;
        public void Resume() => stopped = false;
        internal override void OnEnabled() => stopped = false;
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
        // Opening a scene destroys the objects of the one before; a scene's own objects are the host's to build.
        public static void LoadScene(string sceneName) => Host.LoadScene(sceneName);
        public static Scene GetActiveScene() => new Scene { name = Host.sceneName };
    }
}
