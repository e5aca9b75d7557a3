// J27 small components: no scene of the start holds most of them, so each test builds them in scenes
// registered here (fields set as in the inspector before Awake) and runs the engine.
using System;
using System.Globalization;
using System.Linq;
using AssetsPathExtUtils;
using DoozyUI;
using EZObjectPools;
using MimeBex;
using QuadeRex;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static VideoPokerApp.Kit;

namespace VideoPoker.Tests {
	/// <summary>
	/// Each test registers builder actions as scenes and loads the first, so components are created
	/// there with their fields already set before the engine runs them.
	/// </summary>
	public class ComponentTests {
		/// <summary>A fresh engine with the given scenes in build order ("S0", "S1", ...), scene 0 loaded.</summary>
		static void Scenes(params Action[] builders) {
			Game.Fresh();
			// Clearing the build order first means scene indexes count only the builders of this
			// test.
			SceneManager.ClearBuildOrder();
			for (int i = 0; i < builders.Length; i++) SceneManager.RegisterScene("S" + i, builders[i]);
			// Loading at once runs builder 0 inside the call, so values the builders capture are
			// assigned when this returns.
			SceneManager.LoadNow(0);
		}

		[Fact]
		public void ChipCountsShortenAtTheirThresholds() {
			CultureInfo culture = CultureInfo.CurrentCulture;
			// The invariant culture makes '.' the decimal separator and ',' the group separator
			// whatever the host's settings; the finally block restores the host's culture.
			CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
			try {
				// Thresholds: 1,000,000,001 shortens to billions, but exactly 1,000,000,000 stays
				// "1000.00M", and 99,999 is left as it is.
				Assert.Equal(new[] { "1.00B", "1000.00M", "250.00K", "99999" },
					new[] { 1000000001, 1000000000, 250000, 99999 }.Select(v => v.ToScoringFormat()));
				// The short form drops trailing zeros: 1,500,000 becomes "1.5M" and 250,000
				// becomes "250K".
				Assert.Equal(new[] { "1.5M", "250K", "99999" }, new[] { 1500000, 250000, 99999 }.Select(v => v.ToScoringFormatShort()));
				// Below millions this form groups digits with commas rather than shortening; zero
				// prints as "0".
				Assert.Equal(new[] { "0", "123,456", "2.00M" }, new[] { 0, 123456, 2000000 }.Select(v => v.ToScoringFormatNoK()));
				// Digits after the point are not rounded: 1,234,567 prints as "1.234567M".
				Assert.Equal(new[] { "1.5K", "1.234567M", "999" }, new[] { 1500, 1234567, 999 }.Select(v => v.ToShortFormat()));
			} finally { CultureInfo.CurrentCulture = culture; }
		}

		[Fact]
		public void ScaleListGridTakesTheSettingOfTheScreensAspectRatio() {
			// The test screen is 16:9.
			Assert.Equal(new Vector2(16, 9), AspectRatio.GetAspectRatio(Screen.width, Screen.height));
			ScaleListGrid grid = null;
			Scenes(() => {
				grid = Add<ScaleListGrid>(Go("ButtonGame"));
				// The 4:3 entry does not match the 16:9 screen, so the grid takes the entry that
				// names no aspect ratio.
				grid.ScaleSettings = new[] {
					new ScaleObject { AspectWidth = 4, AspectHeight = 3, GridScale = new Vector3(0.5f, 0.5f, 1) },
					new ScaleObject { GridScale = new Vector3(0.8f, 0.8f, 1), GridPosition = new Vector3(0, 40, 0) },
				};
			});
			Assert.Equal(new Vector3(0.8f, 0.8f, 1), grid.transform.localScale);
			// The x and y of GridPosition become the anchored position; z is not part of it.
			Assert.Equal(new Vector2(0, 40), ((RectTransform)grid.transform).anchoredPosition);
		}

		[Fact]
		public void PathHelpersWorkFromTheProjectFolder() {
			// The project folder is dataPath with its final "Assets" removed, keeping the trailing
			// slash.
			string project = Application.dataPath.Substring(0, Application.dataPath.Length - "Assets".Length);
			Assert.True((project + "Assets/Cards/ace.png").IsAbsolute());
			Assert.False("Assets/Cards/ace.png".IsAbsolute());
			// A relative path resolves against the project folder.
			Assert.Equal(project + "Assets/Cards/ace.png", "Assets/Cards/ace.png".RelativeToAbsoluteUri().LocalPath);
			// Only the extension is swapped; the folder part stays.
			Assert.Equal("Assets/Cards/ace.json", "Assets/Cards/ace.png".FileNameWithExt(".json"));
		}

		[Fact]
		public void SupportAndLinkButtonsOpenTheirAddresses() {
			Button mail = null, site = null, store = null;
			Scenes(() => {
				GameObject menu = Go("Menu");
				mail = Btn("ButtonSupport", menu, "Support", Add<EmailSupport>(menu), "StartEmail");
				URLOpener web = Add<URLOpener>(Go("Web", menu));
				Set(web, "URL", "https://example.com/");
				site = Btn("ButtonSite", menu, "Site", web, "OpenURL");
				URLOpener both = Add<URLOpener>(Go("Store", menu));
				Set(both, "URL", "https://example.com/ios");
				// This opener has both a general address and an Android address; the expected list
				// takes the Android one.
				Set(both, "URL_ANDROID", "https://example.com/android");
				store = Btn("ButtonStore", menu, "Store", both, "OpenURL");
			});
			// The record of opened addresses is cleared so that only these three clicks are
			// compared.
			Application.OpenedURLs.Clear();
			Assert.True(mail.Click() && site.Click() && store.Click());
			// The mail body's line breaks are encoded from Environment.NewLine, so the expected
			// text follows the host's newline.
			string nl = Environment.NewLine == "\n" ? "%0A" : "%0D%0A";
			Assert.Equal(new[] {
				"mailto:support@gamestudio.example?subject=ValdeFen%20BlackJack%2B%20Support&body=BlackJack%2B%20Version%3A%20"
					+ Application.version + nl + nl + "How%20can%20we%20help%20you%3F" + nl + nl,
				"https://example.com/", "https://example.com/android" }, Application.OpenedURLs);
		}

		[Fact]
		public void VersionLabelsShowTheApplicationVersion() {
			TextMeshProUGUI plain = null, copyright = null;
			Scenes(() => {
				plain = Add<VersionTMPUGUI>(Go("Version")).GetComponent<TextMeshProUGUI>();
				copyright = Add<VersionUGUITextMesh>(Go("Copyright")).GetComponent<TextMeshProUGUI>();
			});
			// The labels are checked only after a frame has run.
			Engine.Frame();
			Assert.Equal("Version " + Application.version, plain.text);
			Assert.Equal("Copyright ValdeFen, Inc. 2016. All Rights Reserved. version " + Application.version, copyright.text);
		}

		[Fact]
		public void OnlyTheFirstUniqueObjectKeepsItsComponentAndTestComboRemovesItself() {
			// Both instances come from the same prefab, so both carry a UniqueMonobehaviour with
			// the ID "audio".
			GameObject prefab = Prefab("AudioManager");
			Set(Add<UniqueMonobehaviour>(prefab), "UniqueID", "audio");
			GameObject first = null, second = null, combo = null;
			Scenes(() => {
				first = UnityEngine.Object.Instantiate(prefab);
				second = UnityEngine.Object.Instantiate(prefab);
				combo = Go("TestCombo");
				Add<TestCombo>(combo);
			});
			Engine.Frame();
			Assert.NotNull(first.GetComponent<UniqueMonobehaviour>());
			// The second object survives, but it loses its UniqueMonobehaviour because the ID is
			// already taken.
			Assert.True(second && second.GetComponent<UniqueMonobehaviour>() == null);
			// TestCombo destroys its own object, and a destroyed object tests as false.
			Assert.False(combo);
			// The ID is free again once the first is gone.
			UnityEngine.Object.Destroy(first);
			// Destroy takes effect at the end of a frame, so a frame must pass before the ID is
			// free for the third instance.
			Engine.Frame();
			GameObject third = UnityEngine.Object.Instantiate(prefab);
			Engine.Frame();
			Assert.NotNull(third.GetComponent<UniqueMonobehaviour>());
			Game.NoErrors();
		}

		[Fact]
		public void SceneComponentsLoadTheirScenesAndKeepTheirObjects() {
			LoadSceneOnStart loader = null, unnamed = null;
			Scenes(() => {
				// The Managers object is marked to survive scene loads.
				Add<DontDestroyOnLoad>(Go("Managers"));
				loader = Add<LoadSceneOnStart>(Go("Loader"));
				loader.SceneName = "S1";
				// This loader has no scene name, so calling its Load leaves S0 active.
				unnamed = Add<LoadSceneOnStart>(Go("Unnamed"));
			}, () => {
				LoadSceneDialog dialog = Add<LoadSceneDialog>(Go("Dialog"));
				Set(dialog, "sceneName", "S0");
				Btn("ButtonBack", Go("Menu"), "Back", dialog, "LoadSerializedScene");
			});
			Engine.Frame();
			unnamed.Load();
			Engine.Frame();
			Assert.Equal("S0", SceneManager.GetActiveScene().name);
			loader.Load();
			Engine.Frame();
			Assert.Equal("S1", SceneManager.GetActiveScene().name);
			// Loading S1 destroys the loader with S0, but Managers survives the load.
			Assert.False(loader);
			Assert.NotNull(GameObject.Find("Managers"));
			// The back button's dialog returns to S0 by the scene name set in its field.
			Assert.True(GameObject.Find("ButtonBack").GetComponent<Button>().Click());
			Engine.Frame();
			Assert.Equal("S0", SceneManager.GetActiveScene().name);
			Game.NoErrors();
		}

		[Fact]
		public void RotatingOrbitsTheVerticalAxisAtItsSpeed() {
			Rotating rotating = null;
			Scenes(() => {
				// Worked numbers: at 90 degrees per second, one second turns (10, 5, 0) a quarter
				// turn about the vertical axis to (0, 5, -10), with the height unchanged.
				rotating = Add<Rotating>(new GameObject("Chip3D"));
				rotating.transform.position = new Vector3(10, 5, 0);
				rotating.speed = 90;
			});
			Engine.Run(1f);
			Vector3 p = rotating.transform.position;
			Assert.Equal(0, p.x, 3);
			Assert.Equal(5, p.y, 3);
			Assert.Equal(-10, p.z, 3);
		}

		[Fact]
		public void PooledObjectsReturnToTheirPool() {
			EZObjectPool pool = null;
			TimedDisable coin = null;
			ParticleSystem sparks = null;
			Scenes(() => {
				pool = Add<EZObjectPool>(new GameObject("Pool"));
				// The coin starts inactive under the pool and switches itself off 0.5 s after
				// being taken out.
				coin = Add<TimedDisable>(Go("Coin", pool.transform, false));
				coin.DisableTime = 0.5f;
				coin.ParentPool = pool;
				GameObject fx = Go("Sparks", pool.transform, false);
				sparks = Add<ParticleSystem>(fx);
				Add<ParticleSystemDisable>(fx).ParentPool = pool;
			});
			// Taking an object out means unparenting it and activating it.
			void TakeOut(GameObject g) { g.transform.SetParent(null); g.SetActive(true); }
			TakeOut(coin.gameObject);
			// After 0.6 s the 0.5 s timer has expired.
			Engine.Run(0.6f);
			Assert.False(coin.gameObject.activeSelf);
			// Taken out again, the coin gets its full time anew.
			TakeOut(coin.gameObject);
			TakeOut(sparks.gameObject);
			sparks.Play();
			Engine.Run(0.4f);
			// At 0.4 s the coin is still active, so its timer restarted from 0.5 s when it was
			// taken out again.
			Assert.True(coin.gameObject.activeSelf && sparks.gameObject.activeSelf);
			Engine.Run(0.7f);
			foreach (GameObject g in new[] { coin.gameObject, sparks.gameObject }) {
				Assert.False(g.activeSelf);
				// Each object, once off, is back under the pool's transform.
				Assert.Equal(pool.transform, g.transform.parent);
			}
			Game.NoErrors();
		}

		[Fact]
		public void AwardedChipsFlyFromSourceToDestination() {
			ChipAnimationManager chips = null;
			ParticleSystem sparks = null;
			Scenes(() => {
				GameObject canvas = Go("Canvas");
				// In UIEffect mode the pool is the one effect object, whatever NumChips says.
				GameObject effect = Go("ChipEffect", canvas);
				sparks = Add<ParticleSystem>(effect);
				// Looping sparks play until something stops them, so isPlaying shows whether the
				// award's effect is still on.
				sparks.loop = true;
				Add<UIEffect>(effect).targetParticleSystem = sparks;
				ChipAnimationManager burst = Add<ChipAnimationManager>(Go("ChipBurst", canvas));
				burst.ChipPrefab = effect;
				burst.useUIEffect = true;
				// The burst manager uses the effect object as its chip and as both its source and
				// its destination.
				burst.DefaultSourcePosition = burst.DefaultDestinationPosition = effect.GetComponent<RectTransform>();
				GameObject chip = Prefab("Chip");
				// The chip image starts fully transparent, so an alpha strictly between 0 and 1
				// means it is fading in mid-flight.
				Add<Image>(chip).color = new Color(1, 1, 1, 0);
				chips = Add<ChipAnimationManager>(Go("ChipAnimation", canvas));
				chips.ChipPrefab = chip;
				// NumChips 5 gives a pool of five chip images under the manager.
				chips.NumChips = 5;
				chips.DefaultSourcePosition = Go("Source", canvas).GetComponent<RectTransform>();
				chips.DefaultSourcePosition.localPosition = new Vector3(-300, -200, 0);
				chips.DefaultDestinationPosition = Go("Destination", canvas).GetComponent<RectTransform>();
				// Worked numbers: the source (-300, -200) and the destination (300, 400) both lie
				// on the line y = x + 100, which the mid-flight check uses.
				chips.DefaultDestinationPosition.localPosition = new Vector3(300, 400, 0);
			});
			Image[] pool = chips.GetComponentsInChildren<Image>(true);
			Assert.Equal(5, pool.Length);
			// An award of 0 shows no chips.
			ChipAnimationManager.DisplayChipAward(0, null, null);
			Engine.Run(0.2f);
			Assert.DoesNotContain(pool, c => c.gameObject.activeSelf);
			ChipAnimationManager.DisplayChipAward(500, null, null);
			Engine.Run(0.2f);
			Vector3 p = pool[0].transform.position;
			Assert.True(pool[0].gameObject.activeSelf && p.x > -300 && p.x < 300, p.ToString());
			Assert.Equal(p.x + 100, p.y, 3);
			Assert.True(pool[0].color.a > 0 && pool[0].color.a < 1);
			Assert.True(sparks.isPlaying);
			Engine.Run(1f);
			// Within another second every chip is back off and the sparks have stopped.
			Assert.DoesNotContain(pool, c => c.gameObject.activeSelf);
			Assert.False(sparks.isPlaying);
			Game.NoErrors();
		}

		[Fact]
		public void SocialSettingsFindConfigsAndProfilesWriteJson() {
			SocialSettings settings = ScriptableObject.CreateInstance<SocialSettings>();
			// The config folder is the streaming assets path, then the platform name, then
			// "configs/".
			Assert.Equal(Application.streamingAssetsPath + "/" + AssetBundles.Utility.GetPlatformName() + "/configs/", settings.STREAMINGASSETSCONFIGFOLDER);
			// The constructor's arguments fill the JSON fields in order: 500, 1, 2, 3, 4, 0, 1.
			Assert.Equal("{\"PlayerBalance\":500,\"TotalBonusJackpots\":1,\"TotalWinnings\":2,\"TotalWins\":3,\"TotalLoss\":4,\"FirstTimeUser\":0,\"AcceptedTerms\":1}",
				new SocialProfileData(500, 1, 2, 3, 4, 0, 1).ReturnJSON());
		}
	}
}
