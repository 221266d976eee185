using System;
using System.Collections.Generic;
using System.IO;

namespace Assets.CommonB
{
    /// <summary>
    /// Reads key=value lines the way Lang does, without a text asset.
    /// </summary>
    public class KeyValueReader
    {
        private Dictionary<string, string> dictionary = new Dictionary<string, string>();

        /// <summary>
        /// Splits each line at its first '='; a line without '=' maps to itself. Keys and values
        /// are trimmed, the first occurrence of a key wins, and a literal "\n" becomes a line break.
        /// </summary>
        public void Parse(string text)
        {
            this.dictionary.Clear();
            if (text == null)
            {
                return;
            }
            StringReader stringReader = new StringReader(text);
            string line;
            while ((line = stringReader.ReadLine()) != null)
            {
                int index = line.IndexOf('=');
                string key;
                string value;
                if (index == -1)
                {
                    key = (value = line);
                }
                else
                {
                    key = line.Substring(0, index);
                    value = line.Substring(index + 1);
                }
                key = key.Trim();
                if (!string.IsNullOrEmpty(key) && !this.dictionary.ContainsKey(key))
                {
                    value = value.Trim().Replace("\\n", "\n");
                    this.dictionary.Add(key, value);
                }
            }
        }

        /// <summary>
        /// The value of a key, or null when the text has no such key.
        /// </summary>
        public string this[string key]
        {
            get
            {
                string result;
                if (key != null && this.dictionary.TryGetValue(key, out result))
                {
                    return result;
                }
                return null;
            }
        }
    }
}
