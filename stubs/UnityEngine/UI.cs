// Stand-in for the Unity engine, not Unity's own code: UI that keeps the alpha a fade goes to, and scene loading.
namespace UnityEngine.UI
{
    public class Graphic : Component
    {
        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) => GetComponent<CanvasRenderer>().SetAlpha(alpha);
    }

    public class Text : Graphic { public string text; }

    public class Image : Graphic { }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The running scene is destroyed and the scene of that index built again at the start of the next frame.
        public static void LoadScene(int sceneBuildIndex) => Engine.sceneToLoad = sceneBuildIndex;
    }
}
