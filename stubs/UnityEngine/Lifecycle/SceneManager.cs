// Stand-in for the Unity engine's SceneManager. Unity can't run here; in this plain replacement a
// scene is the builder the host registered under its name (Host.RegisterScene).

namespace UnityEngine.SceneManagement;

public static class SceneManager
{
    // Takes effect at the end of the frame, as Unity.
    public static void LoadScene(string sceneName)
    {
        if (Host.HasScene(sceneName)) Host.pendingScene = sceneName;
        else Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
    }
}
