/*
 * Loads and shows AdColony interstitial ads for a list of zones set in the inspector. The first
 * Start registers the SDK callbacks, configures AdColony and sizes a static slot array to match
 * ZoneIDs. Configuration completion then requests one ad per zone, a ready ad fills the matching
 * slot, and an expiring ad empties its slot and triggers a new request. Other code starts playback
 * through the static actions, which route to ShowAdByIndex with the inspector index for ad breaks
 * or bust-outs. The slot array and the subscription flags are static, so every AdManager instance
 * shares them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace QuadeRex
{
    public class AdManager : MonoBehaviour
    {
        /// <summary>
        /// Static hooks that other classes invoke. Within this class, only ShowAd and ShowBustOutAd
        /// get handlers, attached in OnEnable.
        /// </summary>
        public static System.Action ShowAdBreak;
        public static System.Action ShowBustOutAd;
        public static System.Action ShowAd;
        public static System.Action<string> ShowAdByZoneID;

        /// <summary>
        /// Zone order matters: AdBreakZoneIndex and BustOutZoneIndex index into this array and into
        /// the slot array.
        /// </summary>
        [SerializeField]
        string[] ZoneIDs;
        [SerializeField]
        int AdBreakZoneIndex;
        [SerializeField]
        int BustOutZoneIndex = 1;

        [SerializeField]
        private string AppID;

        /// <summary>
        /// Static, so only the first instance's Start configures the SDK; later instances reuse the
        /// slots sized from that instance's ZoneIDs.
        /// </summary>
        static bool Initialized;
        /// <summary>
        /// One slot per ZoneIDs entry; a slot is null until its zone reports a ready ad, and null
        /// again after that ad expires.
        /// </summary>
        static AdColony.InterstitialAd[] _ads;
 
        /// <summary>
        /// Static guard so the actions get one subscription however many instances are enabled;
        /// disabling any instance removes it.
        /// </summary>
        static bool Listening = false;
        void Start()
        {
            if (!Initialized)
            {
                AdColony.AppOptions appOptions = new AdColony.AppOptions();
                appOptions.AdOrientation = AdColony.AdOrientationType.AdColonyOrientationAll;

                AdColony.Ads.OnConfigurationCompleted += OnConfigurationCompleted;
                AdColony.Ads.OnRequestInterstitial += OnInterstitialReady;
                AdColony.Ads.OnExpiring += OnExpiring;

                // Every zone is passed to Configure; OnConfigurationCompleted then requests an ad
                // for each zone AdColony reports back.
                AdColony.Ads.Configure(AppID, appOptions, ZoneIDs);

                _ads = new AdColony.InterstitialAd[ZoneIDs.Length];
                Initialized = true;
            }
            
        }
 
        void OnEnable()
        {
            if (!Listening)
            {
                Listening = true;
                ShowAd += OnShowAdBreak;
                ShowBustOutAd += OnShowBustOutAd;
            }

        }


        void OnDisable()
        {
            if (Listening)
            {
                Listening = false;

                ShowAd -= OnShowAdBreak;
                ShowBustOutAd -= OnShowBustOutAd;
            }
            
        }

        void OnConfigurationCompleted(List<AdColony.Zone> obj)
        {
            foreach (var item in obj)
            {
                Debug.Log("OnConfigurationCompleted ::" + item.Identifier);
                AdColony.Ads.RequestInterstitialAd(item.Identifier);
            }
            
        }

        void OnInterstitialReady(AdColony.InterstitialAd ad)
        {
            // The bound checks both lengths because _ads was sized from the first instance's
            // ZoneIDs. Every slot whose zone id matches receives the ad, so duplicate ids fill
            // several slots.
            for (int i = 0; i < ZoneIDs.Length && i < _ads.Length; i++)
            {
                if (ad.ZoneId == ZoneIDs[i])
                {
                    _ads[i] = ad;


                    Debug.Log("OnInterstitialReady::" + _ads[i].ZoneId);
                }
            }
            
        }

        void OnExpiring(AdColony.InterstitialAd ad)
        {
            for (int i = 0; i < ZoneIDs.Length && i < _ads.Length; i++)
            {
                if (ad.ZoneId == ZoneIDs[i])
                {
                    // Clearing the slot first keeps ShowAdByIndex from using the expired ad; the
                    // new request refills the slot through OnInterstitialReady.
                    _ads[i] = null;
                    AdColony.Ads.RequestInterstitialAd(ZoneIDs[i]);
                }
            }
        }

        private void OnShowAdBreak()
        {
            Debug.Log("ShowAdByIndex ::" + _ads[AdBreakZoneIndex]);

            ShowAdByIndex(AdBreakZoneIndex);
        }

        void OnShowBustOutAd()
        {
            Debug.Log("OnShowBustOutAd ::" + _ads[BustOutZoneIndex]);

            ShowAdByIndex(BustOutZoneIndex);
        }

        /// <summary>
        /// Wrapper method to help outside class to show ad
        /// </summary>
        /// <param name="index"></param>
        public void ShowAdByIndex(int index)
        {
            // Shows an ad only when the index is below the slot count and that slot holds a ready
            // ad; otherwise nothing happens. With two zones, for example, index 2 is skipped.
            if (_ads.Length > index && _ads[index] != null)
            {
                AdColony.Ads.ShowAd(_ads[index]);
                Debug.Log("ShowAd::" + _ads[index].ZoneId);
            }
        }
    }
}
