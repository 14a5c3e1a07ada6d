// Stand-in for Unity's UnityEngine.SceneManagement: the game only imports the namespace; the example holds one scene.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager { }
}
