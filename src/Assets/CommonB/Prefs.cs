using System;
using UnityEngine;

namespace Assets.CommonB
{
    /// <summary>
    /// The saved settings of one profile. Every key is prefixed by the profile's tag.
    /// </summary>
    public class Pref
    {
        private string prefix;

        public Pref(string tag)
        {
            this.prefix = string.IsNullOrEmpty(tag) ? string.Empty : tag + "_";
        }

        private string Key(string key)
        {
            return this.prefix + key;
        }

        public int GetInt(string key, int defaultValue)
        {
            return PlayerPrefs.GetInt(this.Key(key), defaultValue);
        }

        public void SetInt(string key, int value)
        {
            PlayerPrefs.SetInt(this.Key(key), value);
        }

        public string GetString(string key, string defaultValue)
        {
            return PlayerPrefs.GetString(this.Key(key), defaultValue);
        }

        public void SetString(string key, string value)
        {
            PlayerPrefs.SetString(this.Key(key), value);
        }

        public void Save()
        {
            PlayerPrefs.Save();
        }
    }

    public static class Prefs
    {
        /// <summary>
        /// The profile without a tag: keys are stored as they are.
        /// </summary>
        public static readonly Pref Default = new Pref(null);

        private static Pref current;

        /// <summary>
        /// The profile in use; Default until another is set.
        /// </summary>
        public static Pref Current
        {
            get
            {
                return current ?? Default;
            }
            set
            {
                current = value;
            }
        }

        /// <summary>
        /// The profile whose keys are stored as tag + "_" + key.
        /// </summary>
        public static Pref GetPref(string tag)
        {
            return new Pref(tag);
        }
    }
}
