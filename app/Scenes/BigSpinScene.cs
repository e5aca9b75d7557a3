// Scene BigSpin (2): the Big Spin wheel. Its BigSpinController and prefabs are the same as the bust-out
// wheel's (BustOutParts.cs): in scene 2 it charges the fee and adds the start and close buttons and the
// collect panel; elsewhere it is the free bust-out wheel, parked above the screen until shown.
using DoozyUI;
using QuadeRex;
using UnityEngine;
using UnityEngine.UI;
using static VideoPokerApp.Kit;

namespace VideoPokerApp {
	public static partial class Scenes {
		/// <summary>
		/// Scene 2 holds just a canvas and this wheel, named BigSpin.
		/// </summary>
		static void BuildBigSpin() {
			GameObject canvas = Go("Canvas");
			Add<Canvas>(canvas);
			SpinWheel("BigSpin", canvas);
		}

		/// <summary>
		/// Shared with the bust-out wheel; each call builds its own fresh prefabs, so the two
		/// wheels share no templates. Set reaches private fields by reflection and throws
		/// MissingFieldException at build time on a misspelled name.
		/// </summary>
		static BigSpinController SpinWheel(string name, GameObject parent) {
			GameObject go = Go(name, parent);
			Add<Canvas>(go);
			BigSpinController spin = Add<BigSpinController>(go);
			// Background and foreground are children of the wheel itself, while the other fields
			// get prefab templates.
			Set(spin, "BigSpinBackground", Img("BigSpinBackground", go, "big-spin-background").gameObject);
			Set(spin, "BigSpinForeground", Img("BigSpinForeground", go, "big-spin-foreground").gameObject);
			Set(spin, "BonusWheelRef", BonusWheelPrefab());
			Set(spin, "WinFanfareRef", WheelFanfarePrefab());
			// Parked off screen: the controller slides them in (start to y 0, close to y -15).
			Set(spin, "ButtonStartRef", SpinButtonPrefab("ButtonStart", "", -1000f));
			Set(spin, "ButtonCloseRef", SpinButtonPrefab("ButtonClose", "X", 2000f));
			Set(spin, "BigSpinUIRef", BigSpinUIPrefab());
			return spin;
		}

		/// <summary>
		/// The parking offset is stored in the template's localPosition; the start button carries
		/// an empty label.
		/// </summary>
		static GameObject SpinButtonPrefab(string name, string label, float y) {
			GameObject p = Prefab(name);
			Add<UIButton>(p).Button.targetGraphic = Add<Image>(p);
			Label("Text", p, label);
			p.transform.localPosition = new Vector3(0f, y, 0f);
			return p;
		}

		/// <summary>
		/// Inner templates are built first, because each Set needs the finished object: wedge into
		/// spinner, then light into lights, then cap and ticker, and all of them into the wheel.
		/// </summary>
		static GameObject BonusWheelPrefab() {
			GameObject wedge = Prefab("WheelWedge");
			WheelWedge w = Add<WheelWedge>(wedge);
			Set(w, "wedgeObj", Img("Wedge", wedge).transform);
			Set(w, "wedgePeg", Img("Peg", wedge, "wheel-peg").transform);
			Set(w, "wedgeText", Label("TextAward", wedge));
			// Three wedge sprites, in the order red, blue, gold.
			Set(w, "WedgeSpritesRef", new[] { Sprite.Placeholder("wedge-red"), Sprite.Placeholder("wedge-blue"), Sprite.Placeholder("wedge-gold") });

			GameObject spinner = Prefab("WheelSpinner");
			WheelSpinner s = Add<WheelSpinner>(spinner);
			Set(s, "WedgeRef", wedge);
			Set(s, "wheelJSON", Config("big-spin-wheel.json"));
			// The spinner holds both wheel configs, the Big Spin one and the bust-out one.
			Set(s, "wheelBustOutJSON", Config("bust-out-wheel.json"));

			GameObject light = Prefab("WheelLight");
			Set(Add<WheelLight>(light), "LightImage", Add<Image>(light));
			GameObject lights = Prefab("WheelLights");
			// The lights template keeps a template of one light, not the lights themselves.
			Set(Add<LightAnimator>(lights), "LightRef", light);

			GameObject cap = Prefab("CenterCap");
			Add<Image>(cap).sprite = Sprite.Placeholder("wheel-center-cap");
			GameObject ticker = Prefab("WheelTicker");
			Add<Image>(ticker).sprite = Sprite.Placeholder("wheel-ticker");
			Add<WheelTicker>(ticker);

			GameObject p = Prefab("BonusWheel");
			BonusWheel wheel = Add<BonusWheel>(p);
			Set(wheel, "WheelBackground", Img("WheelBackground", p, "wheel-background").gameObject);
			Set(wheel, "WheelGlowBigSpin", Img("WheelGlowBigSpin", p, "wheel-glow-big-spin").gameObject);
			Set(wheel, "WheelGlowBustOut", Img("WheelGlowBustOut", p, "wheel-glow-bust-out").gameObject);
			Set(wheel, "WheelSpinnerRef", spinner);
			Set(wheel, "WheelLightsRef", lights);
			Set(wheel, "CenterCapRef", cap);
			Set(wheel, "WheelTickerRef", ticker);
			return p;
		}

		/// <summary>
		/// Sounds are given as names, a default and a big-win one.
		/// </summary>
		static GameObject WheelFanfarePrefab() {
			GameObject p = Prefab("WinFanfare");
			WheelFanfare fanfare = Add<WheelFanfare>(p);
			Set(fanfare, "FanfareUI", Elem(p, "UserInterfaces", "WinFanfare", true));
			Label("TextTitle", p, "WINNER!");
			Set(fanfare, "FanfareText", Label("TextFanfare", p));
			Set(fanfare, "FanfareSFXDefault", "WheelWin");
			Set(fanfare, "FanfareSFXBigWin", "WheelBigWin");
			return p;
		}

		static GameObject BigSpinUIPrefab() {
			// The collect panel reuses DailyReturnUI, with the same TextWinAmount and
			// ButtonCollect fields and CollectReward listener as the lobby's daily return panel.
			GameObject p = Dialog("BigSpinUI", out DailyReturnUI ui, null);
			Label("TextTitle", p, "YOU WON");
			Set(ui, "TextWinAmount", Label("TextWinAmount", p));
			Set(ui, "ButtonCollect", UIBtn("ButtonCollect", p, "COLLECT", ui, "CollectReward"));
			return p;
		}
	}
}
