// Stand-in for the Unity engine: SceneManager. Scene files are not written: loading a scene by name
// asks the host's scene builder for that name (stubs/Player registers one a scene), which makes
// the scene's root objects with the game's components, as the scene file would hold them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		internal string m_Name;

		public string name => m_Name;
	}

	public static class SceneManager
	{
		/// <summary>The host's builders, one a scene name, in build order.</summary>
		public static readonly Dictionary<string, Action> SceneBuilders = new Dictionary<string, Action>();

		static Scene s_Active;

		public static event Action<Scene, LoadSceneMode> sceneLoaded;

		public static Scene GetActiveScene() { return s_Active; }

		public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }

		public static void LoadScene(string sceneName, LoadSceneMode mode) { LoadSceneAsync(sceneName, mode); }

		public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }

		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
		{
			var op = new AsyncOperation();
			PlayerLoop.AtNextFrame(() =>
			{
				Load(sceneName, mode);
				op.Complete();
			});
			return op;
		}

		/// <summary>Loads a scene now: the host's first scene, or a load that a frame asked for.</summary>
		public static void Load(string sceneName, LoadSceneMode mode)
		{
			if (!SceneBuilders.TryGetValue(sceneName, out var build))
			{
				Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings.");
				return;
			}
			Debug.Log("LoadScene " + sceneName);
			if (mode == LoadSceneMode.Single) PlayerLoop.UnloadScene();
			var scene = new Scene { m_Name = sceneName };
			if (mode == LoadSceneMode.Single) s_Active = scene;
			build();
			Time.LevelLoaded();
			sceneLoaded?.Invoke(scene, mode);
		}
	}
}
