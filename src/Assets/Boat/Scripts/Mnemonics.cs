/*
 * Maps string keys to GameObjects, stored for serialization as two parallel lists where the same
 * index holds a key and its object. A dictionary is built from the lists on first access through
 * Init. It is not serialized, so it is rebuilt lazily after loading. Every public member except
 * Clear calls Init first, and the setter and Remove keep the lists and dictionary in step.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Boat.Scripts {
    public class Mnemonics : MonoBehaviour
    {
        /// <summary>
        /// NonSerialized, so each loaded instance starts uninitialized and rebuilds dict.
        /// </summary>
        [System.NonSerialized]
        bool inited = false;

        [SerializeField]
        List<string> keys = new List<string>();
        [SerializeField]
        List<GameObject> values = new List<GameObject>();

        Dictionary<string, GameObject> dict = new Dictionary<string, GameObject>();

        void Init() {
            if (!inited) {
                for (int i = 0; i < keys.Count; i++) {
                    // A key listed twice ends up mapped to its later value.
                    dict[keys[i]] = values[i];
                }

                inited = true;
            }
        }

        public GameObject this[string key] {
            get { 
                Init();
                GameObject result;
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

        public IEnumerator<KeyValuePair<string, GameObject>> GetEnumerator () {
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
    }
}
