using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.CommonB
{
    /// <summary>
    /// Loads scenes and remembers the ones to go back to.
    /// </summary>
    public class SceneLoader : MonoBehaviour
    {
        public Lang lang;

        private static Stack<string> scenes = new Stack<string>();

        public static void LoadScene(string name, bool addCurrentToStack)
        {
            if (addCurrentToStack)
            {
                AddCurrentSceneToStack();
            }
            Application.LoadLevel(name);
        }

        /// <summary>
        /// Pushes the loaded scene, so a later Back returns to it.
        /// </summary>
        public static void AddCurrentSceneToStack()
        {
            string current = Application.loadedLevelName;
            if (!string.IsNullOrEmpty(current))
            {
                scenes.Push(current);
            }
        }

        /// <summary>
        /// Loads the last pushed scene; does nothing when the stack is empty.
        /// </summary>
        public static void Back()
        {
            if (scenes.Count > 0)
            {
                Application.LoadLevel(scenes.Pop());
            }
        }

        /// <summary>
        /// Loads the last pushed scene, or defaultScene when the stack is empty.
        /// </summary>
        public static void Back(string defaultScene)
        {
            if (scenes.Count > 0)
            {
                Back();
            }
            else
            {
                Application.LoadLevel(defaultScene);
            }
        }
    }
}
