using QuickEngine.Common;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace QuadeRex
{
	/// <summary>
	/// Loads a whole scene in the background. Callers show the loading screen first, and
	/// GlobalUserInterfaceController hides it once the new scene is loaded.
	/// </summary>
	public class SceneLoader : Singleton<SceneLoader>
	{
		public void LoadSceneAsync(int buildIndex)
		{
			Debug.Log("SceneLoader: loading scene " + buildIndex);
			SceneManager.LoadSceneAsync(buildIndex);
		}

		public void LoadSceneAsync(string sceneName)
		{
			Debug.Log("SceneLoader: loading scene " + sceneName);
			SceneManager.LoadSceneAsync(sceneName);
		}
	}
}
