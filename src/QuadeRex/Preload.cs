/*
 * Startup sequence for the preload scene, run by the UI controller through PreloadCallback. It
 * tests a web request to set GameConstants.OnlineFeaturesOn, then starts the analytics session and
 * polls each frame until it is ready. Next it initialises the profile and config managers. Finally
 * it waits until both the unlockables and the game constants are configured. Initialize and
 * PreloadInfoLoader load the bundle manifest and a constants text asset from asset bundles.
 */
using UnityEngine;
using System.Collections;
using AssetBundles;

namespace QuadeRex {
	[RequireComponent(typeof(GameConstantsController))]
	public class Preload : MonoBehaviour {

		GameConstantsController _GameConstantsController;

		// Initialize the downloading url and AssetBundleManifest object.
		protected IEnumerator Initialize ()
		{
			AssetBundleManager.SetSourceAssetBundleURL (Application.streamingAssetsPath + "/");
			Debug.Log("path: " + Application.streamingAssetsPath);

			AssetBundleLoadManifestOperation request = AssetBundleManager.Initialize();

			if (request != null)
				yield return StartCoroutine(request);
		}
		
		// Load the constants from the asset bundle as a text asset and initialize the controller with it
		protected IEnumerator PreloadInfoLoader ()
		{
			_GameConstantsController = GetComponent<GameConstantsController> ();

			// Load asset from assetBundle.
			AssetBundleLoadAssetOperation _request = AssetBundleManager.LoadAssetAsync (_GameConstantsController.assetBundleContainerName, _GameConstantsController.jsonName, typeof(TextAsset));
			if (_request == null)
				yield break;

			yield return StartCoroutine (_request);

			// Get the asset.
			_GameConstantsController.jsonConstants = _request.GetAsset<TextAsset> ();

			_GameConstantsController.Init ();

			yield return 0;
		}

		public IEnumerator PreloadCallback() {
			bool constantsReady = false;
			bool unlockablesReady = false;

			_GameConstantsController = GetComponent<GameConstantsController> ();
			Application.targetFrameRate = 42;

			yield return StartCoroutine(CheckAvailablity());

			AnalyticsController.instance.StartSession();
			do {
				yield return new WaitForEndOfFrame();
			} while(!AnalyticsController.instance.isReady);

			SocialProfileManager.Instance.Init();

			ConfigManager.Instance.Init();
			UnlockablesController.Instance.Configure(() => {
				unlockablesReady = true;
			});
			// If fetching the config fails, the constants fall back to Init(); either way
			// constantsReady is set so the wait below can end.
			ConfigManager.Instance.GetConfig(_GameConstantsController.jsonName, ConfigManager.EXTENSION.TXT, (configcontent) => {
				constantsReady = true;
				_GameConstantsController.InitFromText(configcontent);
			}, () => {
				_GameConstantsController.Init();
				constantsReady = true;
			});

			// Both flags are set from callbacks, so this is what holds the sequence until both
			// configurations finish, in whichever order they arrive.
			yield return new WaitUntil(() => {return constantsReady && unlockablesReady;});
			Debug.Log("Finish time loading configs: " + Time.realtimeSinceStartup);
			yield return 0;
		}

		IEnumerator CheckAvailablity() {
			UnityEngine.Networking.UnityWebRequest www = UnityEngine.Networking.UnityWebRequest.Get("https://google.com");
			yield return www.SendWebRequest();

			// Any request error, such as having no connection, turns online features off, and a
			// success turns them on.
			if(www.error != null) {
				GameConstants.OnlineFeaturesOn = false;
			}else {
				GameConstants.OnlineFeaturesOn = true;
			}
			Debug.Log("OnlineFeaturesOn = " + GameConstants.OnlineFeaturesOn);
			www.Dispose();
		}
	}
}
