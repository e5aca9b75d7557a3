/*
 * Persistent canvas that builds each scene's UI from a configured table. On every scene load it
 * first runs the preload step for the Preload scene. It then loads any missing prefab or
 * sprite-atlas assets from asset bundles, destroys the previous scene's non-persistent elements
 * and instantiates the new ones. Last, it hides the loading screen and sets up the HUD for that
 * scene. CurrentUserInferfaces is the shared record of what is live, and loaded assets are written
 * back into the table entries.
 */
using UnityEngine;
using AssetBundles;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using System;
using QuickEngine.Common;
using DoozyUI;

namespace QuadeRex {
	public class GlobalUserInterfaceController : GenericSingleton<GlobalUserInterfaceController> {
	
		public UnityEngine.UI.Scrollbar _loadingbar;
	
		[System.Serializable]
		public class SceneUserInterfaceView {
			public string SceneName;
			public GameScenes Scene;
			public SceneUserInterfaceElementView[] SceneUIElements;
		}

		[System.Serializable]
		public class SceneUserInterfaceElementView {
			public string name;
			public UnityEngine.Object SceneUIElements = null;
			public bool isPersistent;
			public bool isHiddenAtStart;
			public ElementType elementType;

			public string elementTag;

			public bool overrideAnchors = false;
			public Vector2 minAnchor = Vector2.zero;
			public Vector2 maxAnchor = Vector2.one;
		}

		public enum ElementType {
			PREFAB,
			SPRITEATLAS,
			OTHER
		}

		AssetBundleLoadAssetOperation request;

		[SerializeField]
		protected List<SceneUserInterfaceView> SceneUserInterfaces;
		protected SceneUserInterfaceView CurrentSceneUserInterfaceView;

		protected List<SceneUserInterfaceElementView> CurrentUserInferfaces;

		protected Transform MainCanvasTransform;
		protected RectTransform MainCanvasRectTransform;

		/// <summary>
		/// Results of the last LoadPrefabAsync, read by the caller right after awaiting it, since
		/// the coroutine returns nothing itself.
		/// </summary>
		protected GameObject currentPrefab;
		protected UnityEngine.U2D.SpriteAtlas currentAtlas;

		#region Loading Assetbundles
		
		/// <summary>
		/// Stores the loaded asset in currentPrefab or currentAtlas by type; when the manager
		/// returns no operation, both keep their earlier values.
		/// </summary>
		protected IEnumerator LoadPrefabAsync(string assetBundleName, string assetName, System.Type type) {
			request = AssetBundleManager.LoadAssetAsync (assetBundleName, assetName, type);
			if (request == null)
				yield break;

			yield return StartCoroutine (request);

			if(type == typeof(GameObject)){
				currentPrefab = request.GetAsset<GameObject>();
			}
			if(type == typeof(UnityEngine.U2D.SpriteAtlas)){
				currentAtlas = request.GetAsset<UnityEngine.U2D.SpriteAtlas>();
			}
		}

		#endregion

		#region Basic Methods

		public override void Awake() {
			base.Awake ();
			CurrentUserInferfaces = new List<SceneUserInterfaceElementView>();

			MainCanvasTransform = transform;
			MainCanvasRectTransform = GetComponent<RectTransform>();

			// Kept across scene loads so the sceneLoaded handler keeps running.
			DontDestroyOnLoad(gameObject);
			if (Caching.ClearCache ()) {
				Debug.Log ("--------------- Clear Cached on Game Init! ---------------");
			}
		}
		#endregion

		#region Event Registrations and calls
		private void OnEnable(){
			SceneManager.sceneLoaded += SceneManager_sceneLoaded;	
		}

		private void OnDisable(){
			SceneManager.sceneLoaded -= SceneManager_sceneLoaded;	
		}
		
		private void SceneManager_sceneLoaded(Scene arg0, LoadSceneMode arg1)
		{	
			StartCoroutine(SceneLoadingSequence(arg0));
		}

		#endregion

		#region Loading Sequences
		/// <summary>
		/// Each step waits for the one before, because instances can only be created once their
		/// assets are loaded.
		/// </summary>
		IEnumerator SceneLoadingSequence(Scene scene) {
			if(scene.buildIndex == (int)GameScenes.Preload){
				yield return StartCoroutine(FindObjectOfType<Preload>().PreloadCallback());
			}
			yield return StartCoroutine(LoadPrefabsForScene(scene.buildIndex));
			yield return StartCoroutine(LoadInterfaceForScene(scene.buildIndex));
			
			LoadingScreenUI.HideLoadingScreenOnLoadingFinishEvent();
	
			switch(scene.buildIndex){
				case (int)GameScenes.BigSpin:
					HUD.ShowHUDBanner(false);
					HUD.ShowUtilityButtons(false);
					HUD.ShowDropDownElement(false);
					HUD.ShowHUD(true);
					HUD.AdjustHUDBalanceWidget();
					break;
				case (int)GameScenes.MainMenu:
					HUD.ShowHUD(true);
					HUD.ShowHUDBanner(true);
					HUD.ShowUtilityButtons(true);
					HUD.ShowDropDownElement(true);
					BalanceManager.ModifyBalance(0, false);
					HUD.AdjustHUDBalanceWidget();
					break;
				// The Preload scene goes straight on to load the main menu behind the loading
				// screen.
				case (int)GameScenes.Preload:
					LoadingScreenUI.ShowLoadingScreenOnLoadingStartEvent();
					Debug.Log("Entering Preload Scene ::");
					Singleton<SceneLoader>.Instance.LoadSceneAsync((int)GameScenes.MainMenu);
					break;
				case (int)GameScenes.Gameplay:
					break;
			}
		}

		protected IEnumerator LoadPrefabsForScene(int sceneindex){
			// Only elements with no asset yet are loaded, and the asset is written into the table
			// entry so later visits skip the bundle.
			CurrentSceneUserInterfaceView = SceneUserInterfaces.Find(s => (int)s.Scene == sceneindex);
			if(CurrentSceneUserInterfaceView == null) yield break;
	
			foreach(var _ui in CurrentSceneUserInterfaceView.SceneUIElements){
				if(_ui.SceneUIElements == null){
					if(_ui.elementTag != string.Empty){
						switch(_ui.elementType){
							case ElementType.OTHER:
								continue;
							case ElementType.PREFAB:
								yield return StartCoroutine(LoadPrefabAsync(_ui.elementTag, _ui.name, typeof(GameObject)));
								_ui.SceneUIElements = currentPrefab;
								continue;
							case ElementType.SPRITEATLAS:
								yield return StartCoroutine(LoadPrefabAsync(_ui.elementTag, _ui.name, typeof(UnityEngine.U2D.SpriteAtlas)));
								_ui.SceneUIElements = currentAtlas;
								continue;
						}
					}else{
						Debug.LogWarning(string.Format("No UI element and no tag for it! Check the Global User Controller! Scene name is {0} and Element name {1}", CurrentSceneUserInterfaceView.SceneName, _ui.name));
						continue;
					}
				}
			}
			yield return 0;
		}

		protected IEnumerator LoadInterfaceForScene(int buildindex){
			// Runs before the lookup, so leaving for a scene with no entry still tears down the
			// old UI.
			UnloadInterface();

			CurrentSceneUserInterfaceView = SceneUserInterfaces.Find(s => (int)s.Scene == buildindex);

			Debug.Log(this.name);
			Debug.Log(CurrentSceneUserInterfaceView);

			if(CurrentSceneUserInterfaceView == null) yield break;
			// Not awaited, but the creation loop has no yield until its end, so every element
			// exists before this call returns.
			StartCoroutine(CreateInterfaceForScene());
			yield break;
		}
		#endregion

		#region Destroy and Creating Ui Method
		/// <summary>
		/// Non-persistent prefab instances are destroyed and other assets are unloaded; the live
		/// list is then rebuilt from the persistent elements alone.
		/// </summary>
		protected void UnloadInterface(){
			List<SceneUserInterfaceElementView> _persistent = new List<SceneUserInterfaceElementView>();
		
			foreach(SceneUserInterfaceElementView ui_element in CurrentUserInferfaces){
				if(ui_element.isPersistent){
					_persistent.Add(ui_element);
				}else{
					if(ui_element.elementType == ElementType.PREFAB){
						DestroyImmediate((GameObject)ui_element.SceneUIElements);
					}else{
						Resources.UnloadAsset(ui_element.SceneUIElements);
					}
				}
			}
			CurrentUserInferfaces.Clear();
			CurrentUserInferfaces.AddRange(_persistent);
		}
	
		protected IEnumerator CreateInterfaceForScene(){
			foreach(SceneUserInterfaceElementView _ui in CurrentSceneUserInterfaceView.SceneUIElements){
				
				// Matching by name skips elements that are already live, so persistent ones aren't
				// created twice.
				if(CurrentUserInferfaces.Find(s => s.name == _ui.name) == null){
				
					// The record stores the instance, not the prefab; other element types get a
					// record with no object.
					SceneUserInterfaceElementView _data = new SceneUserInterfaceElementView();
					if(_ui.elementType == ElementType.PREFAB){
						Transform _object = Instantiate((GameObject)_ui.SceneUIElements, MainCanvasTransform).transform;
						_object.localScale = Vector3.one;
						// Index 0 makes the element the first child, so it draws behind the
						// elements already on the canvas.
						_object.SetSiblingIndex(0);

						if(_ui.overrideAnchors){
							RectTransform _rt = _object.GetComponent<RectTransform>();
							_rt.anchorMin = _ui.minAnchor;
							_rt.anchorMax = _ui.maxAnchor;
						}

						if(_ui.isHiddenAtStart)
							_object.GetComponent<UIElement>().Hide(true);

						_data.SceneUIElements = _object.gameObject;
					}
	
					_data.elementType = _ui.elementType;
					_data.isPersistent = _ui.isPersistent;
					_data.isHiddenAtStart = _ui.isHiddenAtStart;
					_data.name = _ui.name;

					CurrentUserInferfaces.Add(_data);
				}
			}
			yield return 0;
		}
		#endregion

		public void OnButtonClick_LoadSceneTest(string name)
		{
			Singleton<SceneLoader>.Instance.LoadSceneAsync (name);
		}
	}
}
