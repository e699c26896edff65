// Stand-in for Unity's engine (UnityEngine.SceneManagement): loading a scene by name runs the
// builder that the host registered under that name (none: an empty scene).
namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		/// <summary>Loads the scene at the end of this frame, as Unity does.</summary>
		public static void LoadScene(string sceneName)
		{
			EngineLoop.RequestScene(sceneName);
		}
	}
}
