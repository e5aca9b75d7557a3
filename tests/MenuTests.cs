// J17 settings, J18 how to play, J19 more games, J20 ads, J26 sounds: through the start's scenes and HUD menus;
// J25 pause and resume through the start's commands; J26 AudioPanelScript hosted through the engine stand-in.
using System;
using System.IO;
using System.Linq;
using DoozyUI;
using MimeBex;
using QuadeRex;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace VideoPoker.Tests {
	/// <summary>
	/// Each test builds its own game through Game.ToLobby, Game.Fresh or Table.Open, so no test
	/// relies on another's data folder or static state. Sound, music, ad and address checks read
	/// the tagged lines the game prints to the console, such as "[sound] deal" or "[ad] show".
	/// </summary>
	public class MenuTests {
		/// <summary>What the game prints (sounds, music, ads, opened addresses) while the action runs.</summary>
		internal static string Out(Action run) {
			// The current writer is kept so the finally block can put it back even when an
			// assertion inside run throws. Without that, every later console line in the process
			// would go into this capture.
			TextWriter was = Console.Out;
			var output = new StringWriter();
			Console.SetOut(output);
			try { run(); } finally { Console.SetOut(was); }
			// Only what was written while run executed is returned; output before and after it
			// goes to the original writer.
			return output.ToString();
		}

		/// <summary>
		/// The drop-down has to be opened before its items can be clicked, and the one-second wait
		/// gives the chosen panel time to appear before the caller reads the screen or clicks in
		/// it.
		/// </summary>
		static void Open(string item) {
			Game.Click("ButtonDropDown");
			Game.Click(item);
			Game.Wait(1);
		}

		/// <summary>Plays hands (deal, draw) until one is lost; returns on the frame the loss is counted.</summary>
		static void LoseAHand() {
			// The loss counter is watched rather than the result text, so the helper returns on
			// the very frame the loss is recorded. The ad test relies on this to start counting
			// frames for its warning from that moment.
			int losses = PlayerManager.Instance.TotalLosses;
			// It plays at most 20 hands, each a deal followed by a draw with nothing held, and
			// watches each for up to 150 frames. If no hand is lost, the test fails instead of
			// looping forever.
			for (int hand = 0; hand < 20; hand++) {
				Table.Deal();
				Game.Click("ButtonDeal");
				// Frames are stepped one at a time instead of with Game.Wait, so the loop can stop
				// on the exact frame the loss counter rises.
				for (int f = 0; f < 150; f++) {
					if (PlayerManager.Instance.TotalLosses > losses) return;
					Engine.Frame();
				}
			}
			Assert.Fail("no hand lost");
		}

		[Fact]
		public void SettingsTogglesFlipPlayerSettingsAndStaySoBetweenRuns() {
			Game.ToLobby();
			Open("ButtonSettings");
			// These are the defaults for a new player. Carriage returns are stripped so the
			// multi-line check holds whatever line endings the screen text uses.
			Assert.Contains("[ToggleMusic] MUSIC (on)\n[ToggleSound] SOUND (on)\n[ToggleNotifs] NOTIFICATIONS (off)", Game.Screen().Replace("\r", ""));
			Assert.Contains("[music] stop", Out(() => Game.Click("ToggleMusic")));
			Game.Click("ToggleSound");
			Game.Click("ToggleNotifs");

			// Game.Boot keeps the data folder, so the settings saved before it are read back. The
			// absence of a "[music] play" line while booting shows that music stays off from the
			// start.
			Assert.DoesNotContain("[music] play", Out(Game.Boot));
			Assert.Equal((false, false, true), (PlayerManager.Instance.IsMusicOn, PlayerManager.Instance.IsSoundOn, PlayerManager.Instance.IsNotifsOn));
			Open("ButtonSettings");
			Assert.Contains("[ToggleMusic] MUSIC (off)\n[ToggleSound] SOUND (off)\n[ToggleNotifs] NOTIFICATIONS (on)", Game.Screen().Replace("\r", ""));
			// Turning music back on starts playback at once, just as turning it off stopped it at
			// once.
			Assert.Contains("[music] play", Out(() => Game.Click("ToggleMusic")));
			Game.Click("ToggleSound");
			Game.NoErrors();
		}

		[Fact]
		public void HowToPlayShowsTheMachinesPagesWithACounter() {
			Game.ToLobby();
			// Machine 1 is opened, and its second page is expected to start with "Deuces Wild is
			// played".
			Game.Find<MainMenu>().LoadGameplay(1);
			Game.Wait(2);
			Open("ButtonHowToPlay");
			GameTypeData rules = Game.Find<GameTypeManager>().GetCurrentGameTypeData();
			// Pages 1 up to NumHowToPlayPages - 1 are joined, with newlines turned into " / " as
			// the screen shows them. With the two pages the counter expects, Range(1, 1) yields
			// only page 1, so "second" is exactly the second page's text.
			string second = string.Concat(Enumerable.Range(1, rules.NumHowToPlayPages - 1).Select(rules.GetHowToPlayText)).Replace("\n", " / ");
			Assert.StartsWith("Deuces Wild is played", second);
			string screen = Game.Screen();
			Assert.Contains("Text: " + rules.GetHowToPlayText(0).Replace("\n", " / ") + "\nTextPageInfo: 1/2", screen.Replace("\r", ""));
			// Only the first page is on screen at first. Next shows the second page with 2/2, and
			// Previous returns to 1/2.
			Assert.DoesNotContain(second, screen);
			Game.Click("ButtonNext");
			Assert.Contains("Text: " + second + "\nTextPageInfo: 2/2", Game.Screen().Replace("\r", ""));
			Game.Click("ButtonPrevious");
			Assert.Contains("TextPageInfo: 1/2", Game.Screen());
			Game.NoErrors();
		}

		[Fact]
		public void MoreGamesListsTheConfigsGamesWithFallbackIconsAndOpensAnAddress() {
			Game.ToLobby();
			Open("ButtonMoreGames");
			// Offline, the bundled list is shown. Each button carries its bundled icon, which the
			// screen prints as the sprite name in angle brackets.
			Assert.Contains("[ButtonGame0] <blackjack>\n[ButtonGame1] <solitaire>\n[ButtonGame2] <slots>\n", Game.Screen().Replace("\r", ""));
			// Clicking an entry prints the address it opens, and the next assertion shows that the
			// list is then closed.
			Assert.Contains("[open url] https://games.example/solitaire", Out(() => Game.Click("ButtonGame1")));
			Assert.DoesNotContain("[ButtonGame", Game.Screen());
			Game.NoErrors();
		}

		[Fact]
		public void MoreGamesOnlineTakesTheRemoteListAndDownloadedIconElseFallbackElseName() {
			// Entry builds one remote list entry whose icon is to be downloaded rather than taken
			// from the resources, with the lowercased name inside both addresses.
			string Entry(string name) => "{\"iconFromResourceFolder\":false,\"iconUrl\":\"https://images.example/gameicons/" + name.ToLower() + ".png\",\"gameName\":\"" + name + "\",\"gameDescription\":\"\",\"gameUrl\":\"https://games.example/" + name.ToLower() + "\"}";
			// The storage holds three entries, but only the first one's icon is placed in the web
			// folder. So the first shows a downloaded image, the second falls back to its bundled
			// icon, and the third, which has neither, shows its name as text.
			string web = Game.Web(0, ("more-games-gp.json", "{\"version\":2,\"MoreGamesList\":[" + Entry("Blackjack") + "," + Entry("Solitaire") + "," + Entry("Keno") + "]}"));
			Directory.CreateDirectory(Path.Combine(web, "images.example", "gameicons"));
			File.WriteAllBytes(Path.Combine(web, "images.example", "gameicons", "blackjack.png"), new byte[] { 1 });
			Game.ToLobby(web);
			Open("ButtonMoreGames");
			Assert.Contains("[ButtonGame0] <image>\n[ButtonGame1] <solitaire>\n[ButtonGame2] Keno\n", Game.Screen().Replace("\r", ""));
			Assert.Contains("[open url] https://games.example/keno", Out(() => Game.Click("ButtonGame2")));
			Game.NoErrors();
		}

		[Fact]
		public void AdsAreRequestedAtStartAndAnIntervalAdFollowsALostHandWithItsWarning() {
			// ToLobby runs inside Out, so the ad setup lines printed while the game starts are
			// captured.
			string start = Out(() => Game.ToLobby());
			Assert.Contains("[ad] configure app-videopoker zones vz-adbreak, vz-bustout", start);
			Assert.Contains("[ad] request interstitial vz-adbreak", start);
			Assert.Contains("[ad] request interstitial vz-bustout", start);
			Game.Click("ButtonJacksOrBetter");
			Game.Wait(2);
			AdWarningUI warning = Game.Find<AdWarningUI>();
			// The warning's UIElement tells whether the warning panel is showing, and its text
			// component shows how far the message has been typed out.
			UIElement panel = warning.GetComponent<UIElement>();
			TMPro.TMP_Text text = warning.WarningTextComp;
			Assert.Equal("Time for a short ad break...", text.text);

			// A loss before the ad interval has passed shows no ad, even when followed by four
			// seconds of waiting.
			Assert.DoesNotContain("[ad] show", Out(() => { LoseAHand(); Game.Wait(4); }));
			// After waiting a full AdInterval, the next lost hand triggers the ad break.
			Game.Wait(IntervalAdController.AdInterval);
			string ad = Out(() => {
				LoseAHand();
				for (int f = 0; f < 150 && !panel.isVisible; f++) Engine.Frame();
				Assert.True(panel.isVisible);
				// Right after the panel appears, fewer characters are visible than the text holds.
				// By 1.5 seconds later, the whole message is visible, so the text is typed out
				// over time.
				Assert.True(text.maxVisibleCharacters < text.text.Length);
				Game.Wait(1.5f);
				Assert.Equal(text.text.Length, text.maxVisibleCharacters);
			});
			// No ad is shown while the warning is typing. In the following four seconds exactly
			// one adbreak interstitial is shown, and afterwards the panel is hidden.
			Assert.DoesNotContain("[ad] show", ad);
			Assert.Single(Out(() => Game.Wait(4)).Split('\n'), l => l.StartsWith("[ad] show interstitial vz-adbreak"));
			Assert.False(panel.isVisible);
			Game.NoErrors();
		}

		[Fact]
		public void PauseAndResumeFromThePageStopAndRestartPlayThroughGameManager() {
			Table.Open(0);
			// The deal is clicked without waiting, so the cards are still face down when the game
			// is paused.
			Game.Click("ButtonDeal");
			float time = Time.time;
			// This is the same command the page sends, and it answers with the command's name.
			Assert.Equal("pause", VideoPokerApp.Host.Execute("pause"));
			Game.Wait(5);
			// After five seconds of waiting, timeScale is 0 and Time.time has not moved, so game
			// time is frozen and no card has turned.
			Assert.Equal((0f, time), (Time.timeScale, Time.time));
			Assert.All(Table.Cards, c => Assert.StartsWith("card-back", Table.Face(c)));
			// A pause lifted through GameManager alone leaves timeScale at 0 while the page's
			// pause stands. Only the page's resume command brings it back to 1 and lets the cards
			// finish turning.
			GameManager.Instance.PauseGame(false);
			Assert.Equal(0f, Time.timeScale);
			VideoPokerApp.Host.Execute("resume");
			Game.Wait(3);
			Assert.Equal(1f, Time.timeScale);
			Assert.All(Table.Cards, c => Assert.DoesNotContain("card-back", Table.Face(c)));
			Game.NoErrors();
		}

		[Fact]
		public void SoundsPlayByNameAtTheTableAndMusicFollowsTheScenesSilentWhenOff() {
			Game.ToLobby();
			// The first click opens the drop-down and plays its sound; the second click closes it
			// again.
			Assert.Contains("[sound] menu-open", Out(() => Game.Click("ButtonDropDown")));
			Game.Click("ButtonDropDown");
			// The capture covers entering the table, dealing, holding the first card and drawing.
			string table = Out(() => {
				Game.Click("ButtonJacksOrBetter");
				Game.Wait(2);
				Table.Deal();
				Game.Click("ButtonCard");
				Table.Deal();
			});
			Assert.Contains("[music] stop", table);
			foreach (string sound in new[] { "deal", "card-flip", "card-hold" }) Assert.Contains("[sound] " + sound + "\n", table.Replace("\r", ""));
			// The first sound after entering the table is the deal sound.
			Assert.StartsWith("[sound] deal", table.Substring(table.IndexOf("[sound]")));
			// The condition picks whichever result sound was printed. The assertion therefore
			// passes on a win or a loss, but fails if neither sound was played.
			Assert.Contains(table.Contains("[sound] hand-win") ? "[sound] hand-win" : "[sound] hand-bust", table);
			// During a hand, the lobby button asks for confirmation first; the confirm click below
			// actually loads the lobby.
			Game.Click("ButtonLobby");
			// Switched off and on again, the scene music player still starts the lobby music once.
			BaseGameAudioPlayer music = Game.Find<BaseGameAudioPlayer>();
			music.enabled = false;
			music.enabled = true;
			string lobby = Out(() => { Game.Click("ButtonConfirm"); Game.Wait(2); });
			// Splitting on a marker that occurs once gives two pieces, so the lobby music started
			// exactly once.
			Assert.Equal(2, lobby.Split("[music] play").Length);

			// Sound and music are both turned off, and the same table round trip is then repeated
			// to show that it stays silent.
			Open("ButtonSettings");
			Game.Click("ToggleSound");
			Game.Click("ToggleMusic");
			Game.Click("ButtonClose");
			string silent = Out(() => {
				Game.Click("ButtonDropDown");
				Game.Click("ButtonJacksOrBetter");
				Game.Wait(2);
				Table.Deal();
				Game.Click("ButtonCard");
				Table.Deal();
				Game.Click("ButtonLobby");
				Game.Click("ButtonConfirm");
				Game.Wait(2);
			});
			Assert.DoesNotContain("[sound]", silent);
			Assert.DoesNotContain("[music] play", silent);
			Game.NoErrors();
		}

		[Fact]
		public void AudioPanelDrivesAStreamingSourcePlayPauseSeekVolumeDelete() {
			// The panel is built by hand, and each slider is wired to its handler by method name
			// the way a saved scene would wire it.
			Game.Fresh();
			GameObject go = new GameObject("AudioPanel");
			AudioPanelScript panel = go.AddComponent<AudioPanelScript>();
			panel.labelText = new GameObject("Label").AddComponent<Text>();
			panel.pausePlayButtonText = new GameObject("PlayPause").AddComponent<Text>();
			panel.slider = new GameObject("Position").AddComponent<Slider>();
			panel.slider.onValueChanged.AddPersistentListener(panel, "SliderValueChange");
			panel.volumeSlider = new GameObject("Volume").AddComponent<Slider>();
			panel.volumeSlider.onValueChanged.AddPersistentListener(panel, "VolumeSliderValueChange");

			var source = new WebGLStreamingAudioSourceInterop("https://music.example/track.mp3", 10);
			panel.Init(source);
			// The label combines "2D #", the source's Id and its address. The button reads Play
			// before playback starts.
			Assert.Equal(("2D #" + source.Id + " https://music.example/track.mp3", "Play"), (panel.labelText.text, panel.pausePlayButtonText.text));
			panel.PlayPauseButtonClick();
			Game.Wait(2);
			Assert.Equal("Pause", panel.pausePlayButtonText.text);
			// After two seconds of play, the position slider follows the playback time.
			Assert.InRange(panel.slider.value, 1.9f, 2.1f);
			panel.slider.value = 7;
			// Moving the position slider seeks the source, and moving the volume slider sets the
			// source's volume.
			Assert.Equal(7, source.CurrentTime);
			panel.volumeSlider.value = 0.25f;
			Assert.Equal(0.25f, source.Volume);
			panel.PlayPauseButtonClick();
			Assert.Equal(("Play", false), (panel.pausePlayButtonText.text, source.IsPlaying));
			panel.PlayPauseButtonClick();
			// Play is started again before Delete. A second later the source has stopped, but the
			// panel's GameObject still exists, which Unity's bool conversion of go shows.
			panel.Delete();
			Game.Wait(1);
			Assert.False(source.IsPlaying);
			Assert.True(go);

			// With a component source, Delete destroys both the speaker and the panel's GameObject
			// once a frame has passed; a destroyed Unity object converts to false.
			WebGLStreamingAudioSource speaker = new GameObject("Speaker").AddComponent<WebGLStreamingAudioSource>();
			speaker.clipURL = "https://music.example/ambience.mp3";
			speaker.Duration = 5;
			panel.Init(speaker);
			Assert.EndsWith(" https://music.example/ambience.mp3", panel.labelText.text);
			panel.PlayPauseButtonClick();
			Assert.True(speaker.IsPlaying);
			panel.Delete();
			Game.Wait(0.1f);
			Assert.False(speaker);
			Assert.False(go);
			Game.NoErrors();
		}
	}
}
