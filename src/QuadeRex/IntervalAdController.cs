/*
 * Rate-limits ad breaks: AdManager.ShowAdBreak fires at most once per AdInterval seconds of game
 * time.
 */
using UnityEngine;

namespace QuadeRex
{
    public static class IntervalAdController
    {
        private static float LastAdTime = 0;
        public static float AdInterval = 300;

        public static bool ShowIntervalAd()
        {
            // A negative interval turns these ads off. LastAdTime starts at 0, so the first ad can
            // fire 300 seconds into play.
            if (AdInterval < 0) return false;
            
            if (Time.time - LastAdTime >= AdInterval)
            {
                ResetAdTime();
                AdManager.ShowAdBreak?.Invoke();
                return true;
            }

            return false;
        }

        public static void ResetAdTime()
        {
            LastAdTime = Time.time;
        }
    }

}
