using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Assets.CommonB
{
    /// <summary>
    /// Holds translations parsed from a key=value text asset and looks them up by key.
    /// </summary>
    public class Lang : MonoBehaviour
    {
        public TextAsset textAsset;
        private TextAsset prevTextAsset;
        private bool inited = false;

        private Dictionary<string, string> dictionary = new Dictionary<string, string>();

        private void Init()
        {
            // Reparses whenever the assigned asset differs from the last one parsed, so swapping
            // textAsset takes effect on the next Get.
            if (!this.inited || this.textAsset != this.prevTextAsset)
            {
                this.prevTextAsset = this.textAsset;
                this.dictionary.Clear();
                if (this.textAsset)
                {
                    StringReader stringReader = new StringReader(this.textAsset.text);
                    string text;
                    while ((text = stringReader.ReadLine()) != null)
                    {
                        int num = text.IndexOf('=');
                        string text2;
                        string text3;
                        if (num == -1)
                        {
                            // A line without '=' maps to itself: "Play" gives key and value
                            // "Play".
                            text2 = (text3 = text);
                        }
                        else
                        {
                            // Splits at the first '=' only, so values may contain '='.
                            text2 = text.Substring(0, num);
                            text3 = text.Substring(num + 1, text.Length - num - 1);
                        }
                        text2 = text2.Trim();
                        if (!string.IsNullOrEmpty(text2))
                        {
                            // The first occurrence of a key wins; later duplicates are ignored.
                            if (!this.dictionary.ContainsKey(text2))
                            {
                                text3 = text3.Trim();
                                // A literal backslash-n in the file becomes a real line break.
                                if (text3.Contains("\\n"))
                                {
                                    text3 = text3.Replace("\\n", "\n");
                                }
                                this.dictionary.Add(text2, text3);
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
            // Missing keys return wrapped in percent signs, e.g. "%title%", so they stay visible
            // on screen.
            return "%" + key + "%";
        }
    }
}
