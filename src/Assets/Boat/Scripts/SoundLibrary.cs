/*
 * Maps string keys to sets of audio clips, stored as serialized parallel lists and mirrored in a
 * lazily built dictionary. Every public member except Clear calls Init first. Init empties both
 * lists, with a warning, if their lengths differ. Value returns a random clip from its set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Boat.Scripts {
    public class SoundLibrary : MonoBehaviour {
        [NonSerialized]
        private bool inited;

        [SerializeField]
        private List<string> keys = new List<string>();

        [SerializeField]
        private List<Value> values = new List<Value>();

        private Dictionary<string, Value> dict = new Dictionary<string, Value>();

        private void Init() {
            if (!inited) {
                // Mismatched lengths mean keys and values no longer pair up by index, so the whole
                // library is emptied rather than mapped wrongly.
                if (keys.Count != values.Count) {
                    Debug.Log(keys.Count + " " + values.Count);
                    keys.Clear();
                    values.Clear();
                    UnityEngine.Debug.LogWarning("SoundLibrary cleared");
                }

                for (var i = 0; i < keys.Count; i++) {
                    // A key listed twice ends up mapped to its later value.
                    dict[keys[i]] = values[i];
                }

                inited = true;
            }
        }

        public Value this[string key] {
            get {
                Init();
                Value result;
                if (dict.TryGetValue(key, out result)) {
                    return result;
                }
                // A missing key yields null instead of throwing.
                return null;
            }

            set {
                Init();
                if (dict.ContainsKey(key)) {
                    var i = keys.IndexOf(key);
                    values[i] = value;
                } else {
                    keys.Add(key);
                    values.Add(value);
                }

                dict[key] = value;
            }
        }

        public void Remove(string key) {
            Init();
            if (dict.ContainsKey(key)) {
                dict.Remove(key);
            }

            // Only the first matching list entry is removed.
            var index = keys.IndexOf(key);
            if (index != -1) {
                keys.RemoveAt(index);
                values.RemoveAt(index);
            }
        }

        public IEnumerator<KeyValuePair<string, Value>> GetEnumerator() {
            Init();
            return dict.GetEnumerator();
        }

        public string[] Keys {
            get {
                Init();
                return dict.Keys.ToArray();
            }
        }

        public void Clear() {
            dict.Clear();
            keys.Clear();
            values.Clear();
        }


        [Serializable] public class Value {
            public List<AudioClip> audioClips = new List<AudioClip>();

            /// <summary>
            /// A uniform pick: Random.Range with ints excludes the upper bound, giving indices 0 to
            /// Count - 1; an empty set gives null.
            /// </summary>
            public AudioClip rndSound {
                get {
                    if (audioClips.Count == 0) {
                        return null;
                    }

                    return audioClips[UnityEngine.Random.Range(0, audioClips.Count)];
                }
            }
        }
    }
}
