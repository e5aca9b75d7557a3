// The start's part of the Unity player: registers the scenes, loads scene 0, runs frames and obeys
// typed commands (screen, click, key, wait, pause, resume, log, quit). Tests drive the same methods in process.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using DoozyUI;
using QuadeRex;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

namespace VideoPokerApp {
	/// <summary>
	/// All members work on the shared Engine and SceneManager state; Boot builds that state, and
	/// the other members read it or advance it frame by frame.
	/// </summary>
	public static class Host {
		/// <summary>A fresh player: engine reset, the four scenes registered in build order, scene 0 loaded and run until the lobby is up.</summary>
		public static void Boot() {
			Engine.Reset();
			SceneManager.ClearBuildOrder();
			Scenes.Register();
			SceneManager.LoadNow(0);
			// Advances single frames while build index 0 is still active, capped at 3000 frames so
			// a start scene that never moves on cannot hang the boot; if the switch happens after
			// 40 frames, the loop stops at i = 40.
			for (int i = 0; i < 3000 && SceneManager.GetActiveScene().buildIndex == 0; i++) Engine.Frame();
			Engine.Run(1f);
		}

		public static void Wait(float seconds) => Engine.Run(seconds);

		/// <summary>
		/// Only a release is fed to Input; the two frames after it let scripts see the release on
		/// their next update, plus one more frame, before the command returns.
		/// </summary>
		public static void Key(KeyCode key) {
			Input.Release(key);
			Engine.Frame();
			Engine.Frame();
		}

		/// <summary>Visible objects in hierarchy order: active, not under a hidden UIElement, a transparent CanvasGroup or an off-screen scroll-snap page.</summary>
		public static IEnumerable<GameObject> Visible() {
			// Roots of the active scene come first and all other roots after them, so kept objects
			// follow the scene's own; this order fixes Screen's listing and the numbering that
			// Click's N counts on.
			var roots = Engine.Roots().Where(r => r.scene == SceneManager.GetActiveScene()).Concat(Engine.Roots().Where(r => r.scene != SceneManager.GetActiveScene()));
			foreach (GameObject root in roots) foreach (GameObject g in VisibleUnder(root)) yield return g;
		}
		/// <summary>
		/// Walks in pre-order, yielding a node before its children; a node that fails any check
		/// prunes its whole subtree.
		/// </summary>
		static IEnumerable<GameObject> VisibleUnder(GameObject go) {
			if (!go.activeInHierarchy) yield break;
			UIElement e = go.GetComponent<UIElement>();
			if (e != null && !e.isVisible) yield break;
			CanvasGroup cg = go.GetComponent<CanvasGroup>();
			// A disabled CanvasGroup never hides anything; an enabled one at alpha 0.01 or below
			// counts as transparent.
			if (cg != null && cg.enabled && cg.alpha <= 0.01f) yield break;
			// An anchored position of (0, -1000) counts as off-screen, but (0, -999) does not.
			if (go.transform is RectTransform rt && (Mathf.Abs(rt.anchoredPosition.x) >= 2000 || Mathf.Abs(rt.anchoredPosition.y) >= 1000)) yield break;
			HorizontalScrollSnap snap = go.transform.parent?.GetComponentInParent<HorizontalScrollSnap>();
			// The search starts at the parent, so only pages listed in ChildObjects are tested;
			// CurrentPage is clamped, so page 7 of three pages selects index 2.
			if (snap != null && snap.ChildObjects.Contains(go) && snap.ChildObjects[Mathf.Clamp(snap.CurrentPage, 0, snap.ChildObjects.Length - 1)] != go) yield break;
			yield return go;
			foreach (Transform child in go.transform)
				foreach (GameObject g in VisibleUnder(child.gameObject)) yield return g;
		}

		static bool IsClickable(GameObject g) => g.GetComponent<UIButton>() != null || g.GetComponent<UIToggle>() != null || g.GetComponent<Button>() != null;
		/// <summary>
		/// A UIToggle's own flag decides first; an object with neither UIToggle nor Button counts
		/// as interactable.
		/// </summary>
		static bool IsInteractable(GameObject g) {
			UIToggle t = g.GetComponent<UIToggle>();
			if (t != null) return t.interactable;
			Button b = g.GetComponent<Button>();
			return b == null || b.IsInteractable();
		}
		static string TextOf(GameObject g) {
			TMP_Text t = g.GetComponent<TMP_Text>();
			// Cuts TMP text to its revealed letters, so "HELLO" with maxVisibleCharacters 2 gives
			// "HE" and a negative count gives ""; the result is null with no text component.
			if (t != null) return t.maxVisibleCharacters < t.text.Length ? t.text.Substring(0, Math.Max(0, t.maxVisibleCharacters)) : t.text;
			Text u = g.GetComponent<Text>();
			return u?.text;
		}

		/// <summary>The active scene, the balance, and every visible text and button in hierarchy order.</summary>
		public static string Screen() {
			var sb = new StringBuilder();
			// N0 with the invariant culture prints 1234567 as "1,234,567" on any machine.
			sb.AppendLine("== scene " + SceneManager.GetActiveScene().name + " | balance " + BalanceManager.CurrentBalance.ToString("N0", CultureInfo.InvariantCulture));
			foreach (GameObject g in Visible()) {
				if (IsClickable(g)) {
					// Child TMP texts pass through TextOf's reveal cut, legacy Text is taken
					// whole, and blank pieces are dropped before joining.
					string label = string.Join(" ", g.GetComponentsInChildren<TMP_Text>().Select(x => TextOf(x.gameObject)).Concat(g.GetComponentsInChildren<Text>().Select(x => x.text)).Where(x => !string.IsNullOrWhiteSpace(x)));
					Sprite icon = g.GetComponent<Image>()?.sprite;
					if (icon != null) label = (label + " <" + (string.IsNullOrEmpty(icon.name) ? "image" : icon.name) + ">").Trim();
					// Only child images whose object names start with "Sprite" add their sprite
					// names to the label.
					foreach (Image part in g.GetComponentsInChildren<Image>().Where(i => i.gameObject != g && i.name.StartsWith("Sprite") && i.sprite != null))
						label = (label + " <" + part.sprite.name + ">").Trim();
					if (g.GetComponent<UIToggle>() is UIToggle toggle) label += toggle.IsOn ? " (on)" : " (off)";
					sb.AppendLine("[" + g.name + "]" + (label.Length > 0 ? " " + label.Replace("\n", " / ") : "") + (IsInteractable(g) ? "" : " (disabled)"));
					continue;
				}
				// Objects under a Button or UIToggle are skipped, since Visible still yields a
				// button's children and their text is already in its label.
				if (g.GetComponentInParent<Button>() != null || g.GetComponentInParent<UIToggle>() != null) continue;
				string text = TextOf(g);
				if (!string.IsNullOrWhiteSpace(text)) sb.AppendLine(g.name + ": " + text.Replace("\n", " / "));
				else if (g.GetComponent<Image>()?.sprite != null && (g.name.StartsWith("Card") || g.name.StartsWith("Sprite"))) sb.AppendLine(g.name + ": <" + g.GetComponent<Image>().sprite.name + ">");
				else if (g.GetComponent<RawImage>()?.texture != null) sb.AppendLine(g.name + ": <" + g.GetComponent<RawImage>().texture.name + ">");
			}
			return sb.ToString();
		}

		/// <summary>Clicks the n-th (from 1) visible object of that name that has a Button, UIButton or UIToggle.</summary>
		public static string Click(string name, int n = 1) {
			// Skip(n - 1) with n = 2 passes over the first match; n of 0 or less skips nothing and
			// takes the first.
			GameObject g = Visible().Where(x => x.name == name && IsClickable(x)).Skip(n - 1).FirstOrDefault();
			// A miss still advances a frame, as every command does.
			if (g == null) { Engine.Frame(); return "no visible button " + name; }
			// UIButton wins over UIToggle, and UIToggle over Button; IsClickable ensures a Button
			// exists when the last branch is reached.
			bool done = g.GetComponent<UIButton>() is UIButton ub ? ub.Click() : g.GetComponent<UIToggle>() is UIToggle t ? t.Click() : g.GetComponent<Button>().Click();
			Engine.Frame();
			return done ? "clicked " + name : name + " is not interactable";
		}

		/// <summary>Runs one typed command and returns what it prints.</summary>
		public static string Execute(string line) {
			// Empty entries are removed, so "click  ButtonDeal   2" reads as three parts.
			string[] parts = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (parts.Length == 0) { Engine.Frame(); return ""; }
			switch (parts[0]) {
				case "screen": Engine.Frame(); return Screen();
				case "click":
					if (parts.Length < 2) return "usage: click NAME [N]";
					return Click(parts[1], parts.Length > 2 ? int.Parse(parts[2]) : 1);
				case "key":
					// Parsing ignores case, so "key space" gives KeyCode.Space.
					if (parts.Length < 2 || !Enum.TryParse(parts[1], true, out KeyCode key)) return "unknown key";
					Key(key); return "key " + key;
				case "wait":
					// The invariant culture reads "0.5" as half a second whatever the locale.
					Wait(parts.Length > 1 ? float.Parse(parts[1], CultureInfo.InvariantCulture) : 1f); return "";
				case "pause":
				case "resume":
					PauseController pause = UnityEngine.Object.FindObjectOfType<PauseController>();
					if (parts[0] == "pause") pause.OnPause(); else pause.OnUnpause();
					Engine.Frame(); return parts[0];
				case "log":
					// Only the exact word "on" turns logging on; "off", any other word or no word
					// turns it off.
					UnityEngine.Debug.Verbose = parts.Length > 1 && parts[1] == "on"; Engine.Frame(); return "log " + (UnityEngine.Debug.Verbose ? "on" : "off");
				default: Engine.Frame(); return "unknown command: " + parts[0];
			}
		}
	}
}
