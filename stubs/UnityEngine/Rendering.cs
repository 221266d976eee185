// Part of the stand-in of Unity 4 (not Unity itself): orthographic cameras, renderers and plain asset data.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>
        /// Cameras start orthographic here, and the mapping below is orthographic whatever this
        /// flag says; a new Unity camera starts in perspective and projects that way when the flag
        /// is false.
        /// </summary>
        public bool orthographic = true;
        public float orthographicSize = 5, depth, nearClipPlane = 0.3f, farClipPlane = 1000;
        public Color backgroundColor = Color.black;
        float? _aspect;
        public float aspect { get => _aspect ?? (float)Screen.width / Screen.height; set => _aspect = value; }

        public static Camera main => Host.Live<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));

        float unit => 2 * orthographicSize / Screen.height;   // world units per screen pixel

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3(c.x + (p.x - Screen.width / 2f) * unit, c.y + (p.y - Screen.height / 2f) * unit, c.z + p.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3((p.x - c.x) / unit + Screen.width / 2f, (p.y - c.y) / unit + Screen.height / 2f, p.z - c.z);
        }
        public Ray ScreenPointToRay(Vector3 p)
        {
            var w = ScreenToWorldPoint(p);
            return new Ray(new Vector3(w.x, w.y, transform.position.z), Vector3.forward);
        }

        internal Bounds view
        {
            get
            {
                var c = transform.position;
                return new Bounds(c, new Vector3(2 * orthographicSize * aspect, 2 * orthographicSize, 0));
            }
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material _material;
        [NonSerialized] bool ownMaterial;
        [NonSerialized] internal bool visible;

        public bool isVisible => visible;
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
        public Material sharedMaterial { get => _material; set { _material = value; ownMaterial = false; } }
        // The renderer's own copy of the shared material, made on the first read.
        public Material material
        {
            get
            {
                if (!ownMaterial)
                {
                    _material = _material ? new Material(_material) : new Material((Shader)null);
                    ownMaterial = true;
                }
                return _material;
            }
            set { _material = value; ownMaterial = true; }
        }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public override Bounds bounds => new Bounds(transform.position,
            sprite ? Vector3.Scale(sprite.bounds.size, BoxCollider.Abs(transform.lossyScale)) : Vector3.zero);
    }

    public class MeshRenderer : Renderer
    {
        public override Bounds bounds
        {
            get
            {
                var mesh = GetComponent<MeshFilter>()?.mesh;
                if (!mesh) return base.bounds;
                var s = transform.lossyScale;
                return new Bounds(transform.position + Vector3.Scale(mesh.bounds.center, s), Vector3.Scale(mesh.bounds.size, BoxCollider.Abs(s)));
            }
        }
    }

    public class TrailRenderer : Renderer
    {
        public float time = 5, startWidth = 1, endWidth;
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
        /// <summary>
        /// mesh and sharedMesh are one field here; in Unity, reading mesh first gives the filter
        /// its own copy of the shared mesh.
        /// </summary>
        public Mesh sharedMesh { get => mesh; set => mesh = value; }
    }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
        public int fontSize;
        public float characterSize = 1;
    }

    public class ParticleSystem : Component
    {
        public float emissionRate = 10, startSpeed = 5;
        bool playing, paused;
        public bool isPlaying => playing;
        public bool isPaused => paused;
        public void Play() { playing = true; paused = false; }
        public void Pause() { if (playing) { playing = false; paused = true; } }
        public void Stop() { playing = paused = false; }
    }

    [Serializable]
    public class AnimationState
    {
        public string name = "";
        public float speed = 1, time;
        public AnimationClip clip;
        public float length => clip ? clip.length : 0;
    }

    // A clip here is its length and its events only; nothing is animated.
    public sealed class AnimationClip : Object
    {
        public AnimationClip(string name, float length) { this.name = name; this.length = length; }
        public float length { get; private set; }
        internal readonly List<AnimationEvent> events = new List<AnimationEvent>();
        public void AddEvent(AnimationEvent evt) => events.Add(evt);
    }

    public sealed class AnimationEvent
    {
        public string functionName = "";
        public float time;
    }

    // Plays its clip once: time runs at the state's speed, and each event passed is sent by name to the object's scripts.
    public class Animation : Behaviour, IEnumerable
    {
        public AnimationClip clip;
        public bool playAutomatically = true;
        internal List<AnimationState> states = new List<AnimationState>();
        [NonSerialized] AnimationState playing;
        public bool isPlaying => playing != null;
        public bool Play()
        {
            if (!clip) return false;
            playing = states.FirstOrDefault(s => s.clip == clip);
            if (playing == null) states.Add(playing = new AnimationState { name = clip.name, clip = clip });
            playing.time = 0;
            return true;
        }
        public void Stop() { playing = null; }
        /// <summary>
        /// Only states made by Play are listed; Unity's Animation already holds a state for its
        /// clip before any Play.
        /// </summary>
        public IEnumerator GetEnumerator() => states.ToList().GetEnumerator();

        internal override void TurnedOn() { if (playAutomatically) Play(); }

        internal void Advance(float dt)
        {
            var s = playing;
            if (s == null || !enabled) return;
            var from = s.time;
            s.time += dt * s.speed;
            foreach (var e in s.clip.events.Where(e => e.time > from && e.time <= s.time).ToList())
                Host.Send(gameObject, e.functionName, null);
            if (s.time >= s.length) playing = null;
        }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        /// <summary>
        /// This does nothing here; in Unity it uploads the changed pixels to the GPU.
        /// </summary>
        public void Apply() { }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Bounds bounds { get; private set; }
        public float pixelsPerUnit { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100);
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            var size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0);
            var center = new Vector3((0.5f - pivot.x) * size.x, (0.5f - pivot.y) * size.y, 0);
            return new Sprite { texture = texture, rect = rect, pixelsPerUnit = pixelsPerUnit, bounds = new Bounds(center, size), name = texture ? texture.name : "" };
        }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> found = new Dictionary<string, Shader>();
        public static Shader Find(string name)
        {
            // Any name gives a shader, made on the first request; Unity's Shader.Find returns null
            // for a name it cannot find.
            if (!found.TryGetValue(name, out var s) || !s) found[name] = s = new Shader { name = name };
            return s;
        }
    }

    public class Material : Object
    {
        public Shader shader;
        public Color color = Color.white;
        public Texture mainTexture;
        public Vector2 mainTextureOffset, mainTextureScale = Vector2.one;

        public Material(Shader shader) { this.shader = shader; name = shader ? shader.name : ""; }
        // A copy of another material (Unity names it "<name> (Instance)" when a renderer makes it).
        public Material(Material source)
        {
            shader = source.shader; color = source.color; mainTexture = source.mainTexture;
            mainTextureOffset = source.mainTextureOffset; mainTextureScale = source.mainTextureScale;
            name = source.name + " (Instance)";
        }
    }

    public class Mesh : Object
    {
        /// <summary>
        /// The arrays are handed out directly, so editing one in place changes the mesh; Unity's
        /// getters return copies, and assigning triangles there also recalculates bounds, which
        /// here change only through RecalculateBounds.
        /// </summary>
        public Vector3[] vertices = new Vector3[0];
        public Vector2[] uv = new Vector2[0];
        public int[] triangles = new int[0];
        public Bounds bounds;
        public void RecalculateNormals() { }
        public void RecalculateBounds()
        {
            if (vertices.Length == 0) { bounds = default; return; }
            var min = vertices.Aggregate(Vector3.Min);
            var max = vertices.Aggregate(Vector3.Max);
            bounds = new Bounds((min + max) * 0.5f, max - min);
        }
    }

    public class TextAsset : Object
    {
        public TextAsset() : this("") { }
        public TextAsset(string text) { this.text = text; }
        public string text { get; private set; }
    }
}
