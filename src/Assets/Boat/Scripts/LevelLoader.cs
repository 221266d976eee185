/*
 * Turns text level descriptions into Level objects: the inspector's groups become levels, and one
 * more asset becomes trainingLevel. Parsing is lazy, since both getters call Init, which decodes
 * each asset once and caches the result until Invalidate clears the flag. Each asset is read line
 * by line: a "[task]" line opens a new Level.Task, and "key = value" lines fill in the most recent
 * task. An asset that throws while decoding is logged and left out.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Assets.Boat.Scripts
{
    [ExecuteInEditMode]
    public class LevelLoader : MonoBehaviour
    {
        public TextAsset trainingTextAsset;
        /// <summary>
        /// Init keeps this order, so entry i here becomes levels[i].
        /// </summary>
        public LevelGroupList[] levelGroups;

        private Level[][] _levels;
        private Level _trainingLevel;
        /// <summary>
        /// While true, the getters return the cached arrays without reading the assets again.
        /// </summary>
        private bool inited;

        public Level[][] levels
        {
            get
            {
                Init();
                return _levels;
            }
        }

        public Level trainingLevel
        {
            get
            {
                Init();
                return _trainingLevel;
            }
        }

        /// <summary>
        /// The next read of levels or trainingLevel rebuilds both caches from the current asset
        /// fields, so assign new assets before reading.
        /// </summary>
        public void Invalidate()
        {
            inited = false;
        }

        private void Init()
        {
            if (inited)
            {
                return;
            }
            var groups = new List<Level[]>();
            foreach (var levelGroup in levelGroups)
            {
                var levels = new List<Level>();
                foreach (var textAsset in levelGroup.textAssets)
                {
                    var level = TryDecodeLevel(textAsset);
                    // A failed decode gives null and is dropped, so a group's array can be shorter
                    // than its textAssets list, and the levels after it move down one index.
                    if (level != null)
                    {
                        levels.Add(level);
                    }
                }
                groups.Add(levels.ToArray());
            }

            // Unlike a group level, a failed training decode is stored as null.
            _trainingLevel = TryDecodeLevel(trainingTextAsset);

            _levels = groups.ToArray();
            inited = true;
        }

        private Level TryDecodeLevel(TextAsset textAsset)
        {
            try
            {
                return DecodeLevel(textAsset);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                Debug.LogError("On read " + textAsset);
            }
            return null;
        }

        private Level DecodeLevel(TextAsset textAsset)
        {
            var asText = textAsset.text;
            var reader = new StringReader(asText);

            string line;
            var tasks = new List<Level.Task>();
            // Key lines before the first "[task]" line fill in this task, which is never added to
            // the list, so they do not change the result.
            var currentTask = new Level.Task();
            while ((line = reader.ReadLine()) != null)
            {
                if (string.IsNullOrEmpty(line))
                {
                    continue;
                }
                if (line.StartsWith("#"))
                {
                    continue;
                }

                // Only the exact line "[task]" starts a task. The new task is added at once and
                // then filled in by the lines that follow.
                if (line.Equals("[task]"))
                {
                    currentTask = new Level.Task();
                    tasks.Add(currentTask);
                    continue;
                }
                string key, value;
                if (!ReadKeyValue(line, out key, out value))
                {
                    continue;
                }

                // Unknown keys are ignored, and a repeated key overwrites the earlier value in the
                // same task. Text that does not parse falls back to 0 or false.
                switch (key)
                {
                    case "caption":
                        currentTask.caption = value;
                        break;

                    case "excess":
                        currentTask.excess = value;
                        break;

                    case "barriers":
                        currentTask.barriers = ParseInt(value, 0);
                        break;

                    case "ants":
                        currentTask.ants = ParseInt(value, 0);
                        break;

                    case "random":
                        currentTask.random = ParseBool(value, false);
                        break;
                }
            }

            var level = new Level
            {
                tasks = tasks.ToArray()
            };
            return level;
        }

        private bool ParseBool(string value, bool def)
        {
            bool result;
            if (bool.TryParse(value, out result))
            {
                return result;
            }
            return def;
        }

        private int ParseInt(string value, int def)
        {
            int result;
            if (int.TryParse(value, out result))
            {
                return result;
            }
            return def;
        }

        /// <summary>
        /// Splits at the first '=' and trims both sides, so "caption = a=b" gives key "caption" and
        /// value "a=b". Lines without '=' return false and are skipped.
        /// </summary>
        private bool ReadKeyValue(string line, out string key, out string value)
        {
            var index = line.IndexOf('=');
            if (index != -1)
            {
                key = line.Substring(0, index).Trim();
                value = line.Substring(index + 1, line.Length - index - 1).Trim();
                return true;
            }

            key = null;
            value = null;
            return false;
        }

        /// <summary>
        /// Drops the asset references but not the cached levels, which stay until Invalidate is
        /// called.
        /// </summary>
        public void Clear()
        {
            levelGroups = null;
            trainingTextAsset = null;
        }

    }
}
