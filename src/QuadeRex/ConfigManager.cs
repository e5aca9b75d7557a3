/*
 * Fetches named text config files from Firebase Storage and passes their contents to a callback.
 * GetConfig builds the file path from a name and an extension and asks Firebase for a download URL
 * on the main thread. DownloadConfig then runs a web-request coroutine on the singleton to fetch
 * the text. When online features are off, or the game runs in the editor, the error callback fires
 * at once and nothing is requested. In online builds, Init must run first so the storage handle
 * exists.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using System;
using Firebase.Storage;
using Firebase.Extensions;

namespace QuadeRex
{
	/// <summary>
	/// Contains static data config for the game.
	/// </summary>
	public class ConfigManager : GenericSingleton<ConfigManager>
	{
		public SocialSettings SocialSettings;

        public enum EXTENSION
        {
	        TXT,
	        JSON,
	        NO,
        }

        FirebaseStorage _storage;
        StorageReference _storageRef;

        public override void Awake()
        {
	        base.Awake();
        }
        
        public void Init()
        {
	        if(!GameConstants.OnlineFeaturesOn) return;
            
	        _storage = FirebaseStorage.DefaultInstance;
        }

        public void GetConfig(string name, EXTENSION e = EXTENSION.TXT, Action<string> callback = null, Action errorcallback = null)
        {
	        if(!GameConstants.OnlineFeaturesOn || (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor))
	        {
		        if(errorcallback != null) errorcallback();
		        return;
	        }
            
	        // The path is the name plus the lowercase enum name: "levels" with JSON gives
	        // "levels.json". The reference is kept in a field that every call shares.
	        _storageRef = _storage.GetReference($"{name}.{e.ToString().ToLower()}");
	        // ContinueWithOnMainThread lets the callbacks touch Unity objects.
	        _storageRef.GetDownloadUrlAsync().ContinueWithOnMainThread((task) =>
	        {
		        if (task.Exception != null)
		        {
			        Debug.Log(task.Exception);
			        // A failed URL lookup goes to errorcallback, while a later download failure
			        // reaches callback with null.
			        if(errorcallback != null) errorcallback();
		        }
		        else if(!task.IsFaulted && !task.IsCanceled)
		        {
			        Debug.Log($"Download URL: {task.Result}");
			        DownloadConfig(task.Result.AbsoluteUri, callback);
		        }
		        else
		        {
			        Debug.Log(task.Exception);
			        Debug.Log($"error: {task.Status}");
			        if(errorcallback != null) errorcallback();
		        }
	        });
        }

        IEnumerator FetchConfig(string url, Action<string> callback)
		{
		    using (var www = UnityWebRequest.Get(url))
		    {
		    	// The timeout is in seconds.
		    	www.timeout = 10;
			    
		    	yield return www.SendWebRequest();
		        if (www.isNetworkError || www.isHttpError)
		        {
			        Debug.Log("Error: " + www.error);
			        // Network errors and HTTP errors both end here, with null text.
			        callback(null);
		        }
		        else
		        {
			        Debug.Log($"Success fetching from :{url}");
			        callback(www.downloadHandler.text);
		        }
		    }
		}

		public static void DownloadConfig(string url, Action<string> callback)
        {
            // Coroutines need a live MonoBehaviour, so the singleton hosts the fetch.
            if (ConfigManager.Instance != null)
			{
				ConfigManager.Instance.StartCoroutine(ConfigManager.Instance.FetchConfig(url, callback));
			}
			else
			{
				Debug.LogErrorFormat("ConfigReader.GetConfig called for config {0} without valid ConfigReader instance", url);
			}
		}
    }
}
