using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.CommonB
{
    /// <summary>
    /// Per-frame handlers with an order: the newest runs first, and an exclusive one hides the
    /// older ones for that frame (for example, Escape closes a panel without leaving the menu).
    /// </summary>
    public static class BEvents
    {
        private class Entry
        {
            public MonoBehaviour owner;
            public Func<bool> handler;
            public bool exclusive;
        }

        /// <summary>
        /// Calls the handlers each frame. Made when needed; a scene load destroys it.
        /// </summary>
        private class Runner : MonoBehaviour
        {
            private void Update()
            {
                BEvents.Run();
            }
        }

        private static List<Entry> entries = new List<Entry>();
        private static Runner runner;

        /// <summary>
        /// A handler that returns false is removed. Adding the same handler again moves it to the
        /// newest place.
        /// </summary>
        public static void AddHandler(MonoBehaviour owner, Func<bool> handler, bool exclusive)
        {
            RemoveHandler(owner, handler);
            Entry entry = new Entry();
            entry.owner = owner;
            entry.handler = handler;
            entry.exclusive = exclusive;
            entries.Add(entry);

            if (!runner)
            {
                GameObject go = new GameObject("BEvents");
                runner = go.AddComponent<Runner>();
            }
        }

        public static void RemoveHandler(MonoBehaviour owner, Func<bool> handler)
        {
            entries.RemoveAll(e => e.owner == owner && e.handler == handler);
        }

        private static void Run()
        {
            // A copy, so handlers may add or remove handlers while they run.
            Entry[] list = entries.ToArray();
            for (int i = list.Length - 1; i >= 0; i--)
            {
                Entry entry = list[i];
                if (!entries.Contains(entry))
                {
                    continue;
                }
                // Unity's == treats a destroyed owner as null.
                if (entry.owner == null)
                {
                    entries.Remove(entry);
                    continue;
                }
                if (!entry.handler())
                {
                    entries.Remove(entry);
                }
                if (entry.exclusive)
                {
                    break;
                }
            }
        }
    }
}
