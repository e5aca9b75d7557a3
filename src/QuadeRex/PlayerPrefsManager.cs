/*
 * Wraps Unity PlayerPrefs in static methods, with three in-memory dictionaries for ints, floats
 * and strings as a fallback. While _canUsePlayerPrefs is true, reads and HasKey go to PlayerPrefs,
 * yet every setter also copies the value into the matching dictionary. When it is false, all reads
 * come from the dictionaries, which last only for the session. Save writes to disk only in
 * PlayerPrefs mode.
 */
using System.Collections.Generic;
using UnityEngine;

namespace QuadeRex
{
    public class PlayerPrefsManager : MonoBehaviour
    {
        /// <summary>
        /// Chooses between PlayerPrefs and the session dictionaries for every read.
        /// </summary>
        static bool _canUsePlayerPrefs = true;

        public static bool Ready = false;
        
        // USE this if player prefs is disabled for certain platform
        private static Dictionary<string, int> _sessionIntPrefs = new Dictionary<string, int>();
        private static Dictionary<string, float> _sessionFloatPrefs = new Dictionary<string, float>();
        private static Dictionary<string, string> _sessionStringPrefs = new Dictionary<string, string>();

        public static void Save()
        {
            if (_canUsePlayerPrefs)
            {
                PlayerPrefs.Save();
            }
        }

        public static bool HasKey(string key)
        {
            if(_canUsePlayerPrefs)
            {
                return PlayerPrefs.HasKey(key);
            }
            else
            {
                // A key stored under any type counts, so an int and a string with the same key
                // look the same here.
                return (_sessionIntPrefs.ContainsKey(key)
                        || _sessionFloatPrefs.ContainsKey(key)
                        || _sessionStringPrefs.ContainsKey(key));
            }
        }

        public static void SetInt(string key, int value)
        {
            if (_canUsePlayerPrefs)
            {
                PlayerPrefs.SetInt(key, value);
            }
            // The session copy is written in both modes, so fallback reads still see values set
            // earlier in the session.
            if (_sessionIntPrefs.ContainsKey(key))
            {
                _sessionIntPrefs[key] = value;
            }
            else
            {
                _sessionIntPrefs.Add(key, value);
            }
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            if (_canUsePlayerPrefs)
            {
                // PlayerPrefs mode never stores the default, so an absent key returns whatever
                // default each caller passes.
                return PlayerPrefs.GetInt(key, defaultValue);
            }
            else
            {
                if (_sessionIntPrefs.ContainsKey(key))
                {
                    return _sessionIntPrefs[key];
                }
                else
                {
                    // A missed read stores the default, so HasKey then returns true and later
                    // calls return that first default. GetInt("x", 5) followed by GetInt("x", 9)
                    // returns 5 both times.
                    _sessionIntPrefs.Add(key, defaultValue);
                    return defaultValue;
                }
            }
        }

        public static void SetFloat(string key, float value)
        {
            if (_canUsePlayerPrefs)
            {
                PlayerPrefs.SetFloat(key, value);
            }
            // Mirrors the value into the session copy in both modes, as SetInt does.
            if (_sessionFloatPrefs.ContainsKey(key))
            {
                _sessionFloatPrefs[key] = value;
            }
            else
            {
                _sessionFloatPrefs.Add(key, value);
            }
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            if (_canUsePlayerPrefs)
            {
                return PlayerPrefs.GetFloat(key, defaultValue);
            }
            else
            {
                if (_sessionFloatPrefs.ContainsKey(key))
                {
                    return _sessionFloatPrefs[key];
                }
                else
                {
                    // Caches the default on a miss, as GetInt does.
                    _sessionFloatPrefs.Add(key, defaultValue);
                    return defaultValue;
                }
            }
        }

        public static void SetString(string key, string value)
        {
            if (_canUsePlayerPrefs)
            {
                PlayerPrefs.SetString(key, value);
            }
            if (_sessionStringPrefs.ContainsKey(key))
            {
                _sessionStringPrefs[key] = value;
            }
            else
            {
                _sessionStringPrefs.Add(key, value);
            }
        }

        public static string GetString(string key, string defaultValue = "")
        {
            if (_canUsePlayerPrefs)
            {
                return PlayerPrefs.GetString(key, defaultValue);
            }
            else
            {
                if (_sessionStringPrefs.ContainsKey(key))
                {
                    return _sessionStringPrefs[key];
                }
                else
                {
                    // Caches the default on a miss, as GetInt does.
                    _sessionStringPrefs.Add(key, defaultValue);
                    return defaultValue;
                }
            }
        }
    }

}
