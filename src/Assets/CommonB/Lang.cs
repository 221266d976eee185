/*
 * Loads key=value lines from an assigned text asset into a dictionary and returns the text for a
 * key, or the key wrapped in percent signs when it is missing. Parsing is lazy: each Get calls
 * Init, which rebuilds the dictionary only on first use or after textAsset has been swapped.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Assets.CommonB
{
    public class Lang : MonoBehaviour
    {
        public TextAsset textAsset;
        private TextAsset prevTextAsset;
        private bool inited = false;

        private Dictionary<string, string> dictionary = new Dictionary<string, string>();

        private void Init()
        {
            // Comparing with prevTextAsset lets a newly assigned asset take effect on the next
            // Get; an unset asset leaves the dictionary empty.
            if (!this.inited || this.textAsset != this.prevTextAsset)
            {
                this.prevTextAsset = this.textAsset;
                this.dictionary.Clear();
                if (this.textAsset)
                {
                    StringReader stringReader = new StringReader(this.textAsset.text);
                    string line;
                    while ((line = stringReader.ReadLine()) != null)
                    {
                        int index = line.IndexOf('=');
                        string key;
                        string value;
                        if (index == -1)
                        {
                            // A line without '=' maps to itself, so 'Title' gives key and value
                            // 'Title'.
                            key = (value = line);
                        }
                        else
                        {
                            key = line.Substring(0, index);
                            // Only the first '=' splits, so 'a=b=c' gives key 'a' and value 'b=c'.
                            value = line.Substring(index + 1, line.Length - index - 1);
                        }
                        key = key.Trim();
                        if (!string.IsNullOrEmpty(key))
                        {
                            // The first occurrence of a key wins, and later duplicates are
                            // ignored.
                            if (!this.dictionary.ContainsKey(key))
                            {
                                value = value.Trim();
                                // Turns the two-character escape backslash-n into a real line
                                // break.
                                if (value.Contains("\\n"))
                                {
                                    value = value.Replace("\\n", "\n");
                                }
                                this.dictionary.Add(key, value);
                            }
                        }
                    }
                }
                this.inited = true;
            }
        }

        public string Get(string key)
        {
            this.Init();
            string result;
            if (this.dictionary.TryGetValue(key, out result))
            {
                return result;
            }
            // A missing key 'x' returns '%x%'.
            return "%" + key + "%";
        }
    }
}
