// Part of the stand-in of Unity 4: PlayerPrefs kept in memory, optionally saved to a file of the host's choice.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity, which keeps these values in a platform store that lasts between runs, nothing
    /// here lasts beyond the process unless the host calls Attach with a file and then Save.
    /// </summary>
    public static class PlayerPrefs
    {
        // Each key holds an int, a float or a string; reading it as another kind gives the default.
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        static readonly object sync = new object();
        static string file;

        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => Get(key, defaultValue);
        public static void SetInt(string key, int value) => Set(key, value);

        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static float GetFloat(string key, float defaultValue) => Get(key, defaultValue);
        public static void SetFloat(string key, float value) => Set(key, value);

        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Get(key, defaultValue);
        public static void SetString(string key, string value) => Set(key, value ?? "");

        public static bool HasKey(string key) { lock (sync) return key != null && values.ContainsKey(key); }
        public static void DeleteKey(string key) { lock (sync) if (key != null) values.Remove(key); }
        public static void DeleteAll() { lock (sync) values.Clear(); }

        // Writes every value to the attached file; without one it does nothing.
        public static void Save()
        {
            lock (sync)
            {
                if (file == null) return;
                var text = new StringBuilder();
                foreach (var pair in values)
                {
                    string kind, value;
                    switch (pair.Value)
                    {
                        case int i: kind = "int"; value = i.ToString(CultureInfo.InvariantCulture); break;
                        case float f: kind = "float"; value = f.ToString("R", CultureInfo.InvariantCulture); break;
                        default: kind = "string"; value = (string)pair.Value; break;
                    }
                    text.Append(kind).Append('\t').Append(Escape(pair.Key)).Append('\t').Append(Escape(value)).Append('\n');
                }
                string dir = Path.GetDirectoryName(Path.GetFullPath(file));
                if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
                File.WriteAllText(file, text.ToString(), new UTF8Encoding(false));
            }
        }

        // Makes Save write to this file; when the file exists its values replace the ones in memory.
        // File format: one value a line, "kind<TAB>key<TAB>value", kind int|float|string,
        // with backslash, tab, newline and carriage return escaped as \\ \t \n \r.
        internal static void Attach(string path)
        {
            lock (sync)
            {
                file = path;
                if (path == null || !File.Exists(path)) return;
                values.Clear();
                foreach (string line in File.ReadAllText(path, Encoding.UTF8).Split('\n'))
                {
                    string[] parts = line.TrimEnd('\r').Split('\t');
                    if (parts.Length != 3) continue;
                    string key = Unescape(parts[1]), value = Unescape(parts[2]);
                    switch (parts[0])
                    {
                        case "int":
                            if (int.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i)) values[key] = i;
                            break;
                        case "float":
                            if (float.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out float f)) values[key] = f;
                            break;
                        case "string":
                            values[key] = value;
                            break;
                    }
                }
            }
        }

        // Empties the values in memory and detaches the file (the file itself is left as it is).
        internal static void Clear()
        {
            lock (sync) { values.Clear(); file = null; }
        }

        static T Get<T>(string key, T defaultValue)
        {
            lock (sync)
                return key != null && values.TryGetValue(key, out object v) && v is T t ? t : defaultValue;
        }

        static void Set(string key, object value)
        {
            if (key == null) throw new ArgumentNullException(nameof(key));
            lock (sync) values[key] = value;
        }

        static string Escape(string s)
        {
            var sb = new StringBuilder(s.Length);
            foreach (char c in s)
            {
                switch (c)
                {
                    case '\\': sb.Append("\\\\"); break;
                    case '\t': sb.Append("\\t"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    default: sb.Append(c); break;
                }
            }
            return sb.ToString();
        }

        static string Unescape(string s)
        {
            if (s.IndexOf('\\') < 0) return s;
            var sb = new StringBuilder(s.Length);
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c != '\\' || i + 1 == s.Length) { sb.Append(c); continue; }
                char n = s[++i];
                sb.Append(n switch { 't' => '\t', 'n' => '\n', 'r' => '\r', _ => n });
            }
            return sb.ToString();
        }
    }
}
