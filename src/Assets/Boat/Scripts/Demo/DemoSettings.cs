/*
 * Strips the full game down to a demo from the editor, since it also runs in edit mode. Awake
 * fills any reference left empty by searching the scene. Execute then rewrites other components:
 * it sets the background prefabs and demo flags and keeps two levels per group. Finally it removes
 * every mnemonic and sound-library entry not used by the remaining levels, the voice phrases or
 * the include lists.
 */
using Assets.Boat.Scripts;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Boat.Scripts.Demo
{
    [ExecuteInEditMode]
    public class DemoSettings : MonoBehaviour
    {
        public TextAsset[][] levelTextAssets;
        public GameObject[] bgPrefabs;
        public string[] includeMnemonics;
        public string[] includeSounds;

        public int[] showPayPanelAfterLevels;

        public Main main;
        public LevelLoader levelLoader;
        public CameraController cameraController;
        public LevelController levelController;
        public Mnemonics mnemonics;
        public SoundLibrary soundLibrary;

        public VoicePhrases voicePhrases;

        void Awake()
        {
            FindAndSet(ref main);
            FindAndSet(ref levelLoader);
            FindAndSet(ref cameraController);
            FindAndSet(ref levelController);
            FindAndSet(ref mnemonics);
            FindAndSet(ref soundLibrary);
        }

        void FindAndSet<T>(ref T link) where T : MonoBehaviour
        {
            // Only empty references are searched for, so inspector assignments win; voicePhrases
            // is never searched for and must be set by hand.
            if (!link)
            {
                link = FindObjectOfType(typeof(T)) as T;
            }
        }

        public void Execute()
        {
            // The children are copied to an array first, so destroying them does not change the
            // collection being walked. DestroyImmediate is used because Destroy is not allowed in
            // edit mode.
            Transform[] children = cameraController.bgRoot.transform.Cast<Transform>().ToArray();
            foreach (Transform child in children)
            {
                DestroyImmediate(child.gameObject);
            }

            cameraController.bgPrefabs = bgPrefabs;

            main.playLastOpenedLevel = true;

            main.showPayPanelAfterLevels = showPayPanelAfterLevels;

            levelController.antSpecies = 1;

            main.endGameMenu.isDemo = true;

            foreach (LevelGroupList lgl in levelLoader.levelGroups)
            {
                TextAsset[] old = lgl.textAssets;
                // Keeps the first and the middle level of each group: seven assets keep indices 0
                // and 3, and a single asset is kept twice.
                lgl.textAssets = new TextAsset[] { old[0], old[old.Length / 2] };
            }

            HashSet<string> usedMnemonics = new HashSet<string>();
            HashSet<string> usedSounds = new HashSet<string>();

            levelLoader.Invalidate();
            Level[][] levelGroups = levelLoader.levels;
            foreach (Level[] levelGroup in levelGroups)
            {
                foreach (Level level in levelGroup)
                {
                    foreach (Level.Task task in level.tasks)
                    {
                        string[] captions = LevelUtils.SplitCaption(task.caption);
                        foreach (string caption in captions)
                        {
                            // A caption whose whole text tests true in mnemonics is kept as one
                            // key; otherwise each piece from LevelUtils.Split is kept. The whole
                            // caption is always kept as a sound.
                            if (mnemonics[caption])
                            {
                                usedMnemonics.Add(caption);
                            }
                            else
                            {
                                string[] letters = LevelUtils.Split(caption);
                                foreach (string letter in letters)
                                {
                                    usedMnemonics.Add(letter);
                                }
                            }

                            usedSounds.Add(caption);
                        }

                        // The letters of task.excess are kept as mnemonics but not as sounds.
                        string[] excess = LevelUtils.Split(task.excess);
                        foreach (string letter in excess)
                        {
                            usedMnemonics.Add(letter);
                        }

                    }
                }
            }

            foreach (VoicePhrases.Phrase phrase in this.voicePhrases.phrases)
            {
                string[] values = phrase.values;
                foreach (string s in values)
                {
                    // Each phrase value is split on spaces into sound keys, so "a b" gives a and
                    // b.
                    string[] sounds = s.Split(new char[] { ' ' });
                    foreach (string sound in sounds)
                    {
                        usedSounds.Add(sound);
                    }
                }
            }

            // The include lists add keys that are kept whatever the levels use.
            usedMnemonics.UnionWith(includeMnemonics);
            usedSounds.UnionWith(includeSounds);

            string[] keys = mnemonics.Keys;
            foreach (string key in keys)
            {
                if (!usedMnemonics.Contains(key))
                {
                    mnemonics.Remove(key);
                }
            }

            keys = soundLibrary.Keys;
            foreach (string key in keys)
            {
                if (!usedSounds.Contains(key))
                {
                    soundLibrary.Remove(key);
                }
            }
        }
    }
}
