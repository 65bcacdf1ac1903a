// Stand-in for Unity's UnityEngine.SceneManagement SceneManager and Scene (scenes are code-built: see UnityStandIn.Engine.RegisterScene; headless).
using UnityStandIn;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal string m_name;
        public string name { get { return m_name; } }
    }

    public static class SceneManager
    {
        /// <summary>Takes effect on the next frame; an unknown scene is logged as an error.</summary>
        public static void LoadScene(string sceneName)
        {
            if (!Engine.HasScene(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
                return;
            }
            Engine.s_pendingScene = sceneName;
        }

        public static Scene GetActiveScene() { return new Scene { m_name = Engine.s_activeScene }; }
    }
}
