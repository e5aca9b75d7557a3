// Stand-in for the AdColony SDK: configure, request and show interstitials, each printed (`[ad] ...`);
// the SDK's events are raised on a later frame, as the real SDK calls back later. Ads never expire.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace AdColony {
	public class AppOptions {
		public AdOrientationType AdOrientation;
	}
	public class Zone {
		public string Identifier { get; internal set; }
	}
	public class InterstitialAd {
		public string ZoneId { get; internal set; }
	}

	public static class Ads {
		static readonly UnityEngine.Object sdk = new UnityEngine.Object { name = "AdColony" };
		static Ads() { Engine.ResetHooks += () => { OnConfigurationCompleted = null; OnRequestInterstitial = null; OnExpiring = null; }; }

		public static event Action<List<Zone>> OnConfigurationCompleted;
		public static event Action<InterstitialAd> OnRequestInterstitial;
		public static event Action<InterstitialAd> OnExpiring;

		public static void Configure(string appId, AppOptions appOptions, params string[] zoneIds) {
			Console.WriteLine("[ad] configure " + appId + " zones " + string.Join(", ", zoneIds));
			List<Zone> zones = zoneIds.Select(z => new Zone { Identifier = z }).ToList();
			Engine.Schedule(sdk, 0, () => OnConfigurationCompleted?.Invoke(zones));
		}

		public static void RequestInterstitialAd(string zoneId) {
			Console.WriteLine("[ad] request interstitial " + zoneId);
			Engine.Schedule(sdk, 0, () => OnRequestInterstitial?.Invoke(new InterstitialAd { ZoneId = zoneId }));
		}

		public static void ShowAd(InterstitialAd ad) => Console.WriteLine("[ad] show interstitial " + ad.ZoneId);
	}
}
