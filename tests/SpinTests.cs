// Big Spin (J11), bust out (J12), the balance display (J23), and the wheel's rules: weighted choice and
// every WheelAnim* ending on its target or after its duration.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using QuadeRex;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using VideoPokerApp;
using Xunit;

namespace VideoPoker.Tests {
	/// <summary>
	/// Drives paid and bust-out wheel spins through the test host's scenes, then checks the wheel's
	/// parts directly. The Spin helper listens to WheelSpinner.OnSpinComplete around a start action
	/// and a wait, so each scene test gets the stopped wheel's result and compares it with wedges
	/// parsed from the wheel's JSON config. The balance test reads the widget's text and chip
	/// effect over simulated time. The weight test counts choices through OnSpinStarted without
	/// waiting for any spin to end, and the animation theory steps each WheelAnimFactory animation
	/// by hand with a fixed time step. Each test first resets the shared static state with
	/// Game.ToLobby or Game.Fresh.
	/// </summary>
	public class SpinTests {
		/// <summary>
		/// Formats with invariant grouping, so 5000 reads "5,000" as on the screen, whatever the
		/// machine's culture.
		/// </summary>
		static string N(long v) => v.ToString("N0", CultureInfo.InvariantCulture);
		/// <summary>
		/// Reads a wheel config through Kit.Config and parses it with JsonUtility, giving the wedge
		/// list that results are checked against.
		/// </summary>
		static WheelConfig Wheel(string file) => JsonUtility.FromJson<WheelConfig>(Kit.Config(file).text);

		/// <summary>Runs the game until a wheel stops and returns its result.</summary>
		static WheelSpinner.SpinResultData Spin(Action start, float seconds) {
			// Stays null if no spin completes within the given seconds, which Assert.NotNull then
			// reports.
			WheelSpinner.SpinResultData result = null;
			Action<WheelSpinner.SpinResultData> done = r => result = r;
			WheelSpinner.OnSpinComplete += done;
			// The handler comes off the static event in finally, so a failing start or wait leaves
			// no listener behind for later tests.
			try { start(); Game.Wait(seconds); } finally { WheelSpinner.OnSpinComplete -= done; }
			Assert.NotNull(result);
			return result;
		}

		[Fact]
		public void BigSpinTakesTheFeeStopsOnTheChosenWedgeAndCollectsItsAward() {
			Game.ToLobby();
			// Forty wins meet Big Spin's requirement; RefreshMenu makes the lobby read the new
			// count.
			PlayerManager.Instance.TotalWins = 40;
			PlayerManager.Instance.PlayerBalance = 5000;
			Game.Find<MainMenu>().RefreshMenu();
			Game.Click("ButtonBigSpin");
			Game.Wait(2);
			Game.Click("ButtonClose");
			Game.Wait(2);
			// Opening the wheel and closing it without spinning leaves the 5,000 untouched.
			Assert.Contains("== scene MainMenu | balance 5,000", Game.Screen());

			Game.Click("ButtonBigSpin");
			Game.Wait(2);
			// The start button shows the 2,000 fee.
			Assert.Contains("[ButtonStart] <sprite=0> 2,000", Game.Screen());
			WheelSpinner.SpinResultData result = Spin(() => {
				Game.Click("ButtonStart");
				Host.Click("ButtonStart"); // pressed again while the buttons slide away
				// 5000 - 2000 = 3000, so the second press did not charge the fee again.
				Assert.Equal(3000, BalanceManager.CurrentBalance);
			}, 12);

			WheelConfig config = Wheel("big-spin-wheel.json");
			Assert.Equal(config.wedges[result.WinIndex].chipAward, result.WinAmount);
			// Read in the spinner's frame as 360 - z; wedge i of n sits at i * 360 / n degrees, so
			// index 5 of 8 stops at 225.
			float stop = 360f - GameObject.Find("WheelSpinner").transform.localEulerAngles.z;
			Assert.Equal(result.WinIndex * 360f / config.wedges.Length, stop % 360f, 2);
			// At least one wheel light is visible once the wheel has stopped.
			Assert.Contains(UnityEngine.Object.FindObjectsOfType<WheelLight>(), l => l.GetComponent<Image>().color.a > 0f);
			// The fanfare's sound is picked by comparing the award with BigWinTriggerAmount.
			Assert.Equal(result.WinAmount >= GameConstants.BigWinTriggerAmount ? "WheelBigWin" : "WheelWin",
				Game.Find<WheelFanfare>().GetComponent<DoozyUI.UIElement>().inAnimationsSoundAtStart);
			Assert.Contains("TextWinAmount: <sprite=0> " + N(result.WinAmount), Game.Screen());

			Game.Click("ButtonCollect");
			Game.Wait(4);
			// After collecting, the balance is the 3000 left from the fee plus the award.
			Assert.Contains("== scene MainMenu | balance " + N(3000 + result.WinAmount), Game.Screen());
			Game.NoErrors();
		}

		[Fact]
		public void AtTheTableABrokePlayerGetsFreeChipsFirstAndTheWheelAtTheNextBust() {
			Game.ToLobby();
			Game.Click("ButtonJacksOrBetter");
			Game.Wait(3);
			Assert.Single(BustOutUI.ShowBustOutUIEvent.GetInvocationList()); // the lobby's panel went with its scene
			// Counts bust-out ad requests; the handler is removed in finally.
			int ads = 0;
			Action ad = () => ads++;
			AdManager.ShowBustOutAd += ad;
			try {
				PlayerManager.Instance.PlayerBalance = 0;
				Game.Click("ButtonDeal");
				Game.Wait(2);
				// The first bust at the table offers 500 free chips instead of the wheel.
				Assert.Contains("TextChipAmount: Here are some free chips: 500", Game.Screen());
				Game.Click("ButtonBustOut");
				Game.Wait(2);
				// Collecting from a balance of zero gives exactly 500, and the free-chips dialog
				// is then hidden.
				Assert.Equal(500, BalanceManager.CurrentBalance);
				Assert.DoesNotContain("ButtonBustOut", Game.Screen());
				Assert.False(Game.Find<BustOutUI>().transform.Find("BustOutDialogFreeChips").gameObject.activeSelf);

				PlayerManager.Instance.PlayerBalance = 0;
				Game.Click("ButtonDeal");
				Game.Wait(2);
				// The second bust offers the wheel.
				Assert.Contains("[ButtonBustOut] SPIN", Game.Screen());
				WheelSpinner.SpinResultData result = Spin(() => Game.Click("ButtonBustOut"), 12);
				// The award must equal one of the bust-out wheel's wedge awards, and it is added
				// to a balance of zero.
				Assert.Contains(Wheel("bust-out-wheel.json").wedges, w => w.chipAward == result.WinAmount);
				Assert.Equal(result.WinAmount, BalanceManager.CurrentBalance);
				// The table is back at its DEAL button after the spin.
				Assert.Matches(@"\[ButtonDeal\] DEAL\r?\n", Game.Screen());
				// No ad was asked for at these first two busts.
				Assert.Equal(0, ads);
			} finally { AdManager.ShowBustOutAd -= ad; }
			Game.NoErrors();
		}

		[Fact]
		public void InTheLobbyFromTheThirdBustTheAdIsAskedForBeforeTheWheel() {
			Game.ToLobby();
			// A stored count of 2 makes this bust the third; Game.Boot restarts so the lobby shows
			// the bust-out offer.
			PlayerPrefsManager.SetInt("PlayerData.BustOutCount", 2);
			PlayerManager.Instance.PlayerBalance = 0;
			Game.Boot();
			Game.Wait(2);
			int ads = 0;
			Action ad = () => ads++;
			AdManager.ShowBustOutAd += ad;
			try {
				WheelSpinner.SpinResultData result = Spin(() => {
					// MenuTests.Out captures the console text written during the click, where the
					// interstitial request shows up.
					string shown = MenuTests.Out(() => Game.Click("ButtonBustOut"));
					Assert.Contains("[ad] show interstitial vz-bustout", shown);
					Assert.Equal(1, ads);
					// The balance is still zero, so the ad is asked for before the wheel pays
					// anything.
					Assert.Equal(0, BalanceManager.CurrentBalance);
				}, 12);
				Assert.Equal(result.WinAmount, BalanceManager.CurrentBalance);
				// The stored bust count goes up to 3.
				Assert.Equal(3, PlayerPrefsManager.GetInt("PlayerData.BustOutCount"));
			} finally { AdManager.ShowBustOutAd -= ad; }
			Game.NoErrors();
		}

		[Fact]
		public void BalanceRollsUpOnAwardsSnapsOnSpendsAndFliesTheChips() {
			Game.ToLobby();
			PlayerManager.Instance.PlayerBalance = 1000;
			BalanceWidget widget = BalanceWidget.GetActiveBalanceWidget();
			TMP_Text text = widget.GetComponentInChildren<TMP_Text>();
			BalanceManager.ModifyBalance(-200);
			// A spend shows at once, without a roll-up.
			Assert.Equal("800", text.text);
			BalanceManager.ModifyBalance(1000);
			Game.Wait(0.1f);
			int shown = int.Parse(text.text, NumberStyles.AllowThousands, CultureInfo.InvariantCulture);
			// An award rolls up: 0.1 s later the text lies strictly between the old 800 and the
			// new 1,800.
			Assert.InRange(shown, 801, 1799);

			Transform source = Game.Find<BustOutUI>().transform;
			Transform chip = widget.ChipEffect.transform;
			Vector3 to = widget.DefaultDestinationPosition.position;
			float path = Vector3.Distance(source.position, to);
			widget.OnPlayerAwardedChips(1000, source);
			Assert.True(widget.ChipEffect.targetParticleSystem.isPlaying);
			// The chip effect starts within a tenth of the path from the source.
			Assert.True(Vector3.Distance(chip.position, source.position) < path / 10);
			Game.Wait(widget.AnimationTime / 2);
			// Halfway through AnimationTime it is nearer the destination than half the path.
			Assert.True(Vector3.Distance(chip.position, to) < path / 2);
			Game.Wait(widget.AnimationTime);
			Assert.False(widget.ChipEffect.targetParticleSystem.isPlaying);
			// Once the effect has stopped, the text settles on 1,800, the 800 plus the earlier
			// 1000.
			Assert.Equal("1,800", text.text);
			widget.gameObject.SetActive(false); // enabled again after a change it missed
			BalanceManager.ModifyBalance(-300);
			widget.gameObject.SetActive(true);
			// 1,800 - 300 is shown as soon as the widget is enabled, without a wait.
			Assert.Equal("1,500", text.text);
			Game.NoErrors();
		}

		[Fact]
		public void TheWheelChoosesWedgesByTheirWeights() {
			Game.Fresh();
			Game.Boot();
			WheelSpinner spinner = GameObject.Find("BustOutWheel").GetComponentInChildren<WheelSpinner>();
			WedgeData[] wedges = Wheel("bust-out-wheel.json").wedges;
			int[] hits = new int[wedges.Length];
			// The chosen index is known when a spin starts, so 20000 spins run back to back
			// without waiting.
			Action<WheelSpinner.SpinResultData> started = r => hits[r.WinIndex]++;
			WheelSpinner.OnSpinStarted += started;
			const int spins = 20000;
			try { for (int i = 0; i < spins; i++) spinner.SpinWheel(); } finally { WheelSpinner.OnSpinStarted -= started; }
			// Bounds allow 15% either side of a wedge's share plus 15 hits; a weight of 1 in a
			// total of 10 expects 2000 and allows 1685 to 2315.
			long total = wedges.Sum(w => w.weight);
			for (int i = 0; i < wedges.Length; i++)
				Assert.InRange(hits[i], spins * wedges[i].weight / total * 0.85 - 15, spins * wedges[i].weight / total * 1.15 + 15);
		}

		/// <summary>A result whose chosen wedge is the index-th of count, as WheelSpinner sets it.</summary>
		static WheelSpinner.SpinResultData Chosen(int index, int count) {
			// Builds count wedges turned i * 360 / count degrees about z; each object is
			// deactivated before its component is added, so the component's start-up code does not
			// run.
			var wedges = new List<WheelWedge>();
			for (int i = 0; i < count; i++) {
				GameObject go = new GameObject("Wedge" + i);
				go.SetActive(false);
				WheelWedge w = go.AddComponent<WheelWedge>();
				w.RotateAround(Vector3.zero, Vector3.forward, i * 360f / count);
				wedges.Add(w);
			}
			var result = new WheelSpinner.SpinResultData { WinIndex = index };
			// FinalRotation is set from this wedge list; the theory uses index 5 of 8.
			result.SetFinalRotationCenter(wedges);
			return result;
		}

		[Theory]
		[InlineData("interpolateRotateForDuration", "")]
		[InlineData("interpolateRotateForDuration", "", null)]
		[InlineData("rotateForDuration", "")]
		[InlineData("rotateToTarget", "end")]
		[InlineData("interpolateRotateToTarget", "end")]
		[InlineData("interpolateRotateToTarget", "current")]
		[InlineData("EaseOutToTarget", "end")]
		public void EachWheelAnimEndsOnItsTargetOrAfterItsDuration(string type, string target, string interpolation = "linearEaseOut") {
			Game.Fresh();
			WheelSpinner.SpinResultData result = Chosen(5, 8);
			// Start angles include 300, so a target can be reached by wrapping past 360.
			foreach (float start in new[] { 0f, 100f, 300f }) {
				// Duration and dt share a unit, since their frame products are compared.
				var step = new AnimationStep { type = type, targetType = target, duration = 1500, clockwise = true, speed = 720, speedInitial = 720, speedFinal = 30, interpolationType = interpolation };
				WheelAnimation anim = WheelAnimFactory.CreateAnim(step, result);
				// The spinner's frame: its rotation read as 360 - z, turned by what the step returns.
				float z = Mathf.Repeat(360f - start, 360f);
				int frames = 0;
				const int dt = 23;
				// The 1000-frame cap makes an animation that never completes fail the assertion
				// rather than loop forever.
				while (!anim.Complete() && frames < 1000) {
					z = Mathf.Repeat(z + anim.Update(dt, 360f - z), 360f);
					frames++;
				}
				Assert.True(anim.Complete(), type + " from " + start + " never ends");
				// Converts back to the spinner's frame; start 100 gives z 260 and, if unturned, a
				// stop of 100.
				float stop = (360f - z) % 360f;
				// Duration-only steps must complete on the first frame reaching the duration: 1500
				// needs 66 frames of 23, which is 1518. A target of "end" stops on FinalRotation,
				// and "current" stops where it began.
				if (target == "") Assert.InRange(frames * dt, step.duration, step.duration + dt - 1);
				else Assert.Equal(target == "end" ? result.FinalRotation : start % 360f, stop, 2);
			}
		}
	}
}
