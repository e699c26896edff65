// Stand-in for Unity's engine (UnityEngine.SceneManagement): loading a scene by name runs the
// builder that the host registered under that name (none: an empty scene), then sceneLoaded.
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single,
	}

	public struct Scene
	{
	}

	public static class SceneManager
	{
		/// <summary>Called when a scene has been loaded, after its objects' Awake and OnEnable.</summary>
		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

		/// <summary>Loads the scene at the end of this frame, as Unity does.</summary>
		public static void LoadScene(string sceneName)
		{
			EngineLoop.RequestScene(sceneName);
		}

		internal static void Loaded()
		{
			sceneLoaded?.Invoke(default(Scene), LoadSceneMode.Single);
		}

		internal static void Reset()
		{
			sceneLoaded = null;
		}
	}
}
