using System;
using System.Linq;
using System.Reflection;
using Assets.Common.IKP.Scripts;
using Assets.CommonB;
using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Starts the game the way the start does and reaches into it for the tests.
    /// </summary>
    public static class Game
    {
        public const string Parts = "Gui/Game/Constructor/ItemAnchor/ItemRoot/";
        public const string Dock = "Gui/Game/Constructor/Dock";

        /// <summary>
        /// A fresh engine and fresh static state of the scripts, then the scene loaded and one frame run.
        /// </summary>
        public static void Start(string scene = "scene_start", Action setup = null)
        {
            Host.Reset();
            SetStatic(typeof(SceneLoader), "scenes", new System.Collections.Generic.Stack<string>());
            Prefs.Current = null;
            Analytics.analytics = null;
            IKP.Instance.SignOut();
            Scenes.Demo = false;
            Scenes.Settings.Clear();
            if (setup != null)
            {
                setup();
            }
            Scenes.Register();
            Host.LoadScene(scene);
            Host.Step(Driver.Frame);
        }

        /// <summary>
        /// From the logo through Play into the boat scene; a new profile starts in training.
        /// </summary>
        public static void ToBoat(Action setup = null)
        {
            Start("scene_start", setup);
            Driver.Wait(0.1f);
            Driver.Call("Logo", "Play");
            Driver.Wait(0.5f);
            Assert.Equal("scene_boat_2x", Application.loadedLevelName);
        }

        public static void FitBoat(int index = 0)
        {
            // Outside training the menu turns to the next part's page on its own after a while.
            Driver.Drag(Parts + "base" + index, Dock);
            Driver.Wait(3.2f);
            Driver.Drag(Parts + "mast" + index, Dock);
            Driver.Wait(3.2f);
            Driver.Drag(Parts + "sail" + index, Dock);
        }

        public static T Get<T>(string path) where T : Component
        {
            var go = Driver.Find(path);
            Assert.True(go, "no object " + path);
            return go.GetComponent<T>();
        }

        public static bool Active(string path)
        {
            var go = Driver.Find(path);
            return go && go.activeInHierarchy;
        }

        public static bool Logged(string text)
        {
            return Host.Log.Any(line => line.Contains(text));
        }

        public static T Field<T>(object target, string name)
        {
            var type = target is Type ? (Type)target : target.GetType();
            FieldInfo field = null;
            for (var t = type; field == null && t != null; t = t.BaseType)
            {
                field = t.GetField(name, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            }
            return (T)field.GetValue(target is Type ? null : target);
        }

        public static object Invoke(object target, string method, params object[] args)
        {
            var m = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                null, args.Select(a => a.GetType()).ToArray(), null);
            return m.Invoke(target, args);
        }

        static void SetStatic(Type type, string name, object value)
        {
            type.GetField(name, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, value);
        }
    }
}
