// Part of the stand-in of Unity 4 (not Unity itself): Host does the Unity player's part (scenes, frames, input, messages).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        public static RuntimePlatform platform = RuntimePlatform.Android;
        public static bool isEditor;
        public static int screenWidth = 1024, screenHeight = 768;
        public static float dpi;
        public static Vector3 mousePosition;
        public static readonly List<string> Log = new List<string>();

        static string _prefsFile;
        public static string prefsFile
        {
            get => _prefsFile;
            set { _prefsFile = value; if (value != null) PlayerPrefs.Attach(value); }
        }

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> components = new List<Component>();
        internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly List<(string path, Object asset)> resources = new List<(string, Object)>();
        internal static readonly List<Object> pendingDestroy = new List<Object>();
        internal static string pendingLevel;
        internal static AsyncOperation pendingAsync;
        internal static int hold;   // above 0: messages are held back (scene build, Instantiate)
        static readonly Queue<bool> buttons = new Queue<bool>();
        static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

        public static void Reset()
        {
            foreach (var g in objects) g.destroyed = true;
            foreach (var c in components) c.destroyed = true;
            objects.Clear(); components.Clear(); scenes.Clear(); resources.Clear(); pendingDestroy.Clear();
            pendingLevel = null; pendingAsync = null; hold = 0;
            Coroutine.Clear(); Physics.Reset(); PlayerPrefs.Clear(); _prefsFile = null;
            buttons.Clear(); keys.Clear(); Input.keys.Clear(); Input.down = Input.held = Input.up = false; mousePosition = default;
            Time.t = Time.rt = 0; Time.deltaTime = 0; Time.frameCount = 0; Time.timeScale = 1;
            Log.Clear();
            screenWidth = 1024; screenHeight = 768; dpi = 0; platform = RuntimePlatform.Android; isEditor = false;
            Random.seed = 0;
            Application.loadedLevelName = "";
        }

        public static void RegisterScene(string name, Action build) => scenes[name] = build;
        public static void RegisterResource(string path, Object asset) => resources.Add((path.Trim('/'), asset));
        public static GameObject CreatePrefab(string name) => new GameObject(name) { isPrefabAsset = true };
        public static int frameCount => Time.frameCount;
        public static IEnumerable<GameObject> Roots() =>
            objects.Where(g => !g.destroyed && g.transform.parent == null && !g.isPrefabAsset).ToList();

        public static void MouseButton(bool pressed) => buttons.Enqueue(pressed);
        public static void PressKey(KeyCode key) => keys.Add(key);

        // Destroys the scene's objects newest first, builds the named scene with messages held back, then wakes it:
        // the scripts first, so that an Awake which turns a source off keeps it from playing on awake.
        public static void LoadScene(string name)
        {
            if (!scenes.TryGetValue(name, out var build)) throw new ArgumentException($"Scene '{name}' is not registered.");
            foreach (var g in Roots().Reverse()) DestroyNow(g);
            Application.loadedLevelName = name;
            Debug.Log("scene: " + name);
            hold++;
            try { build(); }
            finally { hold--; }
            foreach (var c in components.OrderBy(c => c is MonoBehaviour ? 0 : 1).ToList()) Refresh(c);
        }

        // The editor's part, for a tool that runs on a scene being built: only the [ExecuteInEditMode] scripts wake first.
        public static void EditMode(Action tool)
        {
            int held = hold;
            hold = 0;
            try
            {
                foreach (var c in components.Where(c => c.GetType().IsDefined(typeof(ExecuteInEditMode), false)).ToList()) Refresh(c);
                tool();
            }
            finally { hold = held; }
        }

        public static void Step(float dt)
        {
            float sdt = dt * Time.timeScale;
            Time.frameCount++;
            Time.t += sdt;
            Time.rt += dt;
            Time.deltaTime = sdt;

            // Input: at most one button change a frame, so a press and a release fall in different frames.
            Input.down = Input.up = false;
            if (buttons.Count > 0)
            {
                bool pressed = buttons.Dequeue();
                if (pressed && !Input.held) Input.down = Input.held = true;
                else if (!pressed && Input.held) { Input.up = true; Input.held = false; }
            }
            Input.keys.UnionWith(keys);
            keys.Clear();

            StartPass();
            // Physics.Step is called once per Step with the frame's whole scaled dt; Unity steps
            // physics in fixed steps of Time.fixedDeltaTime, none or several in a frame.
            Physics.Step(sdt);
            Coroutine.Pass(Coroutine.Fixed);
            CallAll("Update");
            Coroutine.Pass(Coroutine.NextFrame);
            CallAll("LateUpdate");
            // Clips advance by the scaled dt, so they slow with Time.timeScale and stand still at
            // 0; in Unity, timeScale does not change audio playback.
            foreach (var a in Live<AudioSource>()) a.Advance(sdt);
            foreach (var a in Live<Animation>()) a.Advance(sdt);
            Visibility();
            Coroutine.Pass(Coroutine.EndOfFrame);

            while (pendingDestroy.Count > 0)
            {
                var list = pendingDestroy.ToList();
                pendingDestroy.Clear();
                foreach (var o in list) DestroyNow(o);
            }
            var op = pendingAsync;
            if (pendingLevel != null)
            {
                var level = pendingLevel;
                pendingLevel = null;
                LoadScene(level);
            }
            else if (op != null && --op.framesLeft < 0)
            {
                pendingAsync = null;
                LoadScene(op.level);
                op.progress = 1;
                op.isDone = true;
            }
            else if (op != null) op.progress += 0.3f;

            Input.down = Input.up = false;
            Input.keys.Clear();
        }

        // ---- the world: messages, activation, destruction ----

        internal static List<T> Live<T>() where T : Component =>
            components.OfType<T>().Where(c => !c.destroyed && c.gameObject.activeInHierarchy && c.gameObject.inScene).ToList();

        static void StartPass()
        {
            for (int round = 0; round < 100; round++)
            {
                var todo = components.OfType<MonoBehaviour>().Where(m => m.onState && !m.started).ToList();
                if (todo.Count == 0) return;
                foreach (var m in todo)
                {
                    if (!m.onState || m.started || m.destroyed) continue;
                    m.started = true;
                    if (Call(m, "Start") is IEnumerator e) m.StartCoroutine(e);
                }
            }
        }

        // Unity leaves the order between scripts undefined; here the newest component runs first.
        static void CallAll(string message)
        {
            foreach (var c in Enumerable.Reverse(components.ToList()))
                if (c is MonoBehaviour m && m.started && m.onState && !m.destroyed && FindMethod(m.GetType(), message) != null)
                    Call(m, message);
        }

        // A renderer gets OnBecameVisible when its bounds start to overlap an enabled camera's view, OnBecameInvisible when they stop.
        static void Visibility()
        {
            var views = Live<Camera>().Where(c => c.enabled).Select(c => c.view).ToList();
            foreach (var r in components.OfType<Renderer>().ToList())
            {
                if (r.destroyed || !r.gameObject.inScene) continue;
                bool active = r.gameObject.activeInHierarchy;
                bool visible = r.enabled && active && views.Any(v => Physics.OverlapXY(v, r.bounds));
                if (visible == r.visible) continue;
                r.visible = visible;
                if (active) Send(r.gameObject, visible ? "OnBecameVisible" : "OnBecameInvisible", null);
            }
        }

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        // A script's method of that name with at most one parameter, of any access, on its type or a base type.
        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var found)) return found;
            for (var t = type; t != null && t.Assembly != typeof(Object).Assembly && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1);
            return methods[(type, name)] = found;
        }

        internal static object Call(MonoBehaviour target, string name, object arg = null)
        {
            var m = FindMethod(target.GetType(), name);
            if (m == null) return null;
            try { return m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
            catch (ArgumentException e) { Debug.LogException(e); }
            return null;
        }

        // A message to every script on the object, enabled or not.
        internal static void Send(GameObject go, string name, object arg)
        {
            foreach (var c in go.components.ToList())
                if (c is MonoBehaviour m && !m.destroyed) Call(m, name, arg);
        }

        // Brings a script's messages up to date with its state: Awake once active, OnEnable/OnDisable as it turns on or off.
        // A built-in behaviour does its own part when it is turned on (play on awake, play automatically).
        internal static void Refresh(Component c)
        {
            if (hold > 0 || c.destroyed || !c.gameObject.inScene) return;
            if (!(c is MonoBehaviour m))
            {
                if (c is Behaviour b)
                {
                    bool was = b.on;
                    b.on = b.enabled && c.gameObject.activeInHierarchy;
                    if (b.on && !was) b.TurnedOn();
                }
                return;
            }
            bool active = c.gameObject.activeInHierarchy;
            if (active && !m.awoken)
            {
                m.awoken = true;
                Call(m, "Awake");
                if (m.destroyed) return;
                active = c.gameObject.activeInHierarchy;
            }
            bool on = active && m.enabled;
            if (on && !m.onState) { m.onState = true; Call(m, "OnEnable"); }
            else if (!on && m.onState) { m.onState = false; Call(m, "OnDisable"); }
            if (!active) Coroutine.Stop(m, null);
        }

        internal static void RefreshTree(GameObject go)
        {
            if (hold > 0) return;
            foreach (var c in go.components.ToList()) Refresh(c);
            foreach (var child in go.transform.children.ToList()) RefreshTree(child.gameObject);
        }

        internal static void DestroyNow(Object o)
        {
            if (!o || o is Transform) return;
            if (o is GameObject go)
            {
                var tree = go.Tree(true).ToList();
                var scripts = tree.SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
                foreach (var m in scripts) if (m.onState && !m.destroyed) { m.onState = false; Call(m, "OnDisable"); }
                foreach (var m in scripts) if (m.awoken && !m.destroyed) Call(m, "OnDestroy");
                foreach (var g in tree)
                {
                    foreach (var c in g.components) Gone(c);
                    g.destroyed = true;
                    objects.Remove(g);
                }
                go.transform.SetParentRaw(null);
            }
            else if (o is Component c)
            {
                if (c is MonoBehaviour m)
                {
                    if (m.onState) { m.onState = false; Call(m, "OnDisable"); }
                    if (m.awoken) Call(m, "OnDestroy");
                }
                Gone(c);
                c.gameObject.components.Remove(c);
            }
            else o.destroyed = true;
        }

        static void Gone(Component c)
        {
            c.destroyed = true;
            components.Remove(c);
            if (c is MonoBehaviour m) Coroutine.Stop(m, null);
        }
    }
}
