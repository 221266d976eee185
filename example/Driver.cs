/*
 * Turns text commands into simulated player input. Run splits a line and hands it to a wait, key
 * press, tap, hold, drag, swipe, reflective method call or tree dump. Each input action moves the
 * Host's pointer or presses a key, then advances the Host by whole frames of one thirtieth of a
 * second, so every command gets at least one update. Find locates objects by a name path. Taps aim
 * at the screen point given by the highest-depth camera that sees the object. Failures are raised
 * as exceptions, and the command loop in Program prints their messages.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// The player's hands: turns the start's commands into frames and input for the engine
    /// stand-in. Objects are named by path from a scene root, e.g. "Gui/Menu/LevelSelect".
    /// </summary>
    public static class Driver
    {
        public const float Frame = 1f / 30f;

        public static void Wait(float seconds)
        {
            // Rounds to whole frames but never goes below one. For example, 0.1 s becomes 3
            // frames, while 0.01 s rounds to 0 and still steps once.
            var frames = Math.Max(1, (int)Math.Round(seconds / Frame));
            for (var i = 0; i < frames; i++)
            {
                Host.Step(Frame);
            }
        }

        public static void Key(string name)
        {
            // Key names match KeyCode without regard to case, so "escape" means KeyCode.Escape,
            // and an unknown name throws. One frame follows so the press gets processed.
            Host.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), name, true));
            Host.Step(Frame);
        }

        public static GameObject Find(string path)
        {
            // Splits only at the first slash. "Gui/Menu/LevelSelect" gives the root "Gui" and the
            // child path "Menu/LevelSelect", which FindChild follows level by level.
            var parts = path.Split(new[] { '/' }, 2);
            // The truth test skips destroyed roots. If several roots share a name, the first one
            // returned by Host.Roots is used.
            var root = Host.Roots().FirstOrDefault(r => r && r.name == parts[0]);
            if (!root)
            {
                return null;
            }
            if (parts.Length == 1)
            {
                return root;
            }
            // A missing root or child gives null instead of an error; Require turns that null into
            // an exception.
            var child = root.transform.FindChild(parts[1]);
            return child ? child.gameObject : null;
        }

        static GameObject Require(string path)
        {
            var go = Find(path);
            if (!go)
            {
                throw new ArgumentException("no object " + path);
            }
            return go;
        }

        /// <summary>
        /// Screen point of an object: through the deepest active camera whose view holds it.
        /// </summary>
        public static Vector3 ScreenPoint(GameObject go)
        {
            // Uses the world position of the object's pivot, not the bounds of its collider or
            // sprite.
            var p = go.transform.position;
            // Only enabled cameras under active roots count, and they are tried from the highest
            // depth down. In the boat scene this means the GUI camera (depth 1) is tried before
            // the game camera (depth 0).
            var cameras = Host.Roots().Where(r => r && r.activeInHierarchy)
                .SelectMany(r => r.GetComponentsInChildren<Camera>())
                .Where(c => c.enabled).OrderByDescending(c => c.depth);
            foreach (var cam in cameras)
            {
                var s = cam.WorldToScreenPoint(p);
                // The bounds are inclusive, so a point exactly on the screen edge still counts,
                // and the first camera that passes is used.
                if (s.x >= 0 && s.y >= 0 && s.x <= Screen.width && s.y <= Screen.height)
                {
                    return s;
                }
            }
            throw new ArgumentException(go.name + " is on no camera");
        }

        static void Press(Vector3 at)
        {
            // Moves the pointer before pressing so the press lands on the target, then holds the
            // button down for one frame.
            Host.mousePosition = at;
            Host.MouseButton(true);
            Host.Step(Frame);
        }

        static void Release()
        {
            Host.MouseButton(false);
            Host.Step(Frame);
        }

        static void MoveTo(Vector3 to, int steps)
        {
            // Moves from wherever the pointer is now, one frame per step. Because i runs up to
            // steps, the last frame lands exactly on the target. With 10 steps, each frame covers
            // a tenth of the distance.
            var from = Host.mousePosition;
            for (var i = 1; i <= steps; i++)
            {
                Host.mousePosition = from + (to - from) * ((float)i / steps);
                Host.Step(Frame);
            }
        }

        public static void Tap(string path)
        {
            // A tap takes two frames: one with the button pressed, one released.
            Press(ScreenPoint(Require(path)));
            Release();
        }

        public static void Hold(string path, float seconds)
        {
            Press(ScreenPoint(Require(path)));
            // The button stays down for the press frame plus the frames that Wait runs.
            Wait(seconds);
            Release();
        }

        public static void Drag(string from, string to)
        {
            Press(ScreenPoint(Require(from)));
            // The target's screen point is worked out once, after the press frame, and is not
            // updated while the pointer moves.
            MoveTo(ScreenPoint(Require(to)), 10);
            Release();
        }

        /// <summary>
        /// A swipe of dx, dy screen pixels from the middle of the screen.
        /// </summary>
        public static void Swipe(float dx, float dy)
        {
            // Starts at the centre of the screen. For example, "swipe 300 0" moves 60 pixels right
            // per frame over 5 frames.
            Press(new Vector3(Screen.width / 2f, Screen.height / 2f, 0));
            MoveTo(Host.mousePosition + new Vector3(dx, dy, 0), 5);
            Release();
        }

        /// <summary>
        /// What an inspector-wired button does: calls the method on the object's component that
        /// has it, with the argument converted to its parameter type.
        /// </summary>
        public static void Call(string path, string method, string arg = null)
        {
            var go = Require(path);
            foreach (var component in go.GetComponents<Component>())
            {
                // Components are tried in GetComponents order. The first one with a method of this
                // name and parameter count is used, and both public and non-public instance
                // methods count.
                var m = component.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                    .FirstOrDefault(x => x.Name == method && x.GetParameters().Length == (arg == null ? 0 : 1));
                if (m == null)
                {
                    continue;
                }
                var args = arg == null
                    ? new object[0]
                    : new[] { Convert.ChangeType(arg, m.GetParameters()[0].ParameterType, CultureInfo.InvariantCulture) };
                try
                {
                    m.Invoke(component, args);
                }
                catch (TargetInvocationException e)
                {
                    // Errors thrown inside the called method are logged, not rethrown, so a
                    // failing call still advances one frame and does not stop the command.
                    Debug.LogException(e.InnerException);
                }
                Host.Step(Frame);
                return;
            }
            // Reached only when no component has a matching method.
            throw new ArgumentException("no method " + method + " on " + path);
        }

        /// <summary>
        /// The active subtree: names, positions, texts and sprites.
        /// </summary>
        public static string Show(string path)
        {
            var sb = new StringBuilder();
            Show(Require(path).transform, 0, sb);
            return sb.ToString();
        }

        static void Show(Transform t, int depth, StringBuilder sb)
        {
            // An inactive object is left out together with its whole subtree, even if one of its
            // children is active itself.
            if (!t.gameObject.activeSelf)
            {
                return;
            }
            var p = t.position;
            // Indents two spaces per depth level and rounds world x and y to whole numbers. For
            // example, an object named Label at (12.4, -3.6) showing "Hi" prints as Label (12, -4)
            // "Hi".
            sb.Append(new string(' ', depth * 2)).Append(t.name)
                .AppendFormat(CultureInfo.InvariantCulture, " ({0:0}, {1:0})", p.x, p.y);
            var text = t.GetComponent<TextMesh>();
            if (text)
            {
                sb.Append(" \"").Append(text.text).Append('"');
            }
            var sprite = t.GetComponent<SpriteRenderer>();
            if (sprite && sprite.sprite)
            {
                sb.Append(" [").Append(sprite.sprite.name).Append(']');
            }
            sb.AppendLine();
            foreach (Transform child in t)
            {
                Show(child, depth + 1, sb);
            }
        }

        /// <summary>
        /// Runs one command line; returns what it shows, or null.
        /// </summary>
        public static string Run(string line)
        {
            // Repeated spaces collapse into one. Blank lines, and lines whose first word starts
            // with #, are ignored.
            var a = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            if (a.Length == 0 || a[0].StartsWith("#"))
            {
                return null;
            }
            switch (a[0])
            {
                case "wait": Wait(F(a[1])); break;
                case "key": Key(a[1]); break;
                case "tap": Tap(a[1]); break;
                case "hold": Hold(a[1], F(a[2])); break;
                case "drag": Drag(a[1], a[2]); break;
                case "swipe": Swipe(F(a[1]), F(a[2])); break;
                // The words after the method name are joined again with single spaces, so "call X
                // SetText hello world" passes "hello world". With no extra words, the method must
                // take no parameters.
                case "call": Call(a[1], a[2], a.Length > 3 ? string.Join(" ", a.Skip(3)) : null); break;
                // Only show produces output; every other command returns null once its frames have
                // run.
                case "show": return Show(a[1]);
                default: throw new ArgumentException("unknown command " + a[0]);
            }
            return null;
        }

        static float F(string s)
        {
            // The invariant culture keeps "0.5" meaning one half whatever the machine's locale.
            return float.Parse(s, CultureInfo.InvariantCulture);
        }
    }
}
