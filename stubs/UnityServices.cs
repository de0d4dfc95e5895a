// Plain stand-in for the Unity engine (headless, one scene, one thread): logging, PlayerPrefs (a
// JSON file), JsonUtility, Resources (JSON files beside the program), Application, audio,
// placeholder rendering components and 2D trigger physics.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
        public static void LogException(Exception exception) => Console.WriteLine("Exception: " + exception);
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> d;
        static string file;
        static Dictionary<string, string> D
        {
            get
            {
                if (d != null && file == Engine.PlayerPrefsFile) return d;
                file = Engine.PlayerPrefsFile;
                return d = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
            }
        }
        public static int GetInt(string key, int defaultValue = 0) =>
            D.TryGetValue(key, out var v) && int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out var i) ? i : defaultValue;
        /// <summary>
        /// Each Set call and DeleteAll writes the whole file at once, unlike Unity, which keeps
        /// changes in memory until Save is called or the application quits.
        /// </summary>
        public static void SetInt(string key, int value) { D[key] = value.ToString(CultureInfo.InvariantCulture); Save(); }
        public static string GetString(string key, string defaultValue = "") => D.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetString(string key, string value) { D[key] = value; Save(); }
        public static void DeleteAll() { D.Clear(); Save(); }
        public static void Save() => File.WriteAllText(Engine.PlayerPrefsFile, JsonSerializer.Serialize(D));
    }

    /// <summary>System.Text.Json over the fields Unity serializes (references to engine objects are
    /// left out); enums as numbers.</summary>
    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = Options(false), pretty = Options(true);
        static JsonSerializerOptions Options(bool indent) => new JsonSerializerOptions
        {
            WriteIndented = indent,
            TypeInfoResolver = new DefaultJsonTypeInfoResolver { Modifiers = { OnlyFields } }
        };
        static bool Ref(Type t) => typeof(Object).IsAssignableFrom(t.IsArray ? t.GetElementType() : t.IsGenericType ? t.GetGenericArguments()[0] : t);
        static void OnlyFields(JsonTypeInfo ti)
        {
            if (ti.Kind != JsonTypeInfoKind.Object) return;
            ti.Properties.Clear();
            foreach (var f in Cloner.Fields(ti.Type))
            {
                if (Ref(f.FieldType)) continue;
                var p = ti.CreateJsonPropertyInfo(f.FieldType, f.Name);
                p.Get = f.GetValue;
                p.Set = f.SetValue;
                ti.Properties.Add(p);
            }
        }
        public static string ToJson(object obj, bool prettyPrint = false) => obj == null ? "" : JsonSerializer.Serialize(obj, obj.GetType(), prettyPrint ? pretty : options);
        /// <summary>
        /// This accepts types derived from UnityEngine.Object, which Resources.Load relies on.
        /// Unity's FromJson does not support those types and needs FromJsonOverwrite instead.
        /// </summary>
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }

    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            var f = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
            if (!File.Exists(f)) return null;
            var o = JsonUtility.FromJson<T>(File.ReadAllText(f));
            o.name = Path.GetFileName(path);
            return o;
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }

    public enum RuntimePlatform { OSXEditor = 0, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    public static class Application
    {
        /// <summary>
        /// This always reports LinuxPlayer, whatever the host, while Unity reports the platform it
        /// actually runs on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.LinuxPlayer;
        /// <summary>
        /// This only logs the URL, where Unity opens it.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
    }

    /// <summary>Only so Android-only code compiles; never reached off Android.</summary>
    public class AndroidJavaObject
    {
        public AndroidJavaObject(string className, params object[] args) => throw new PlatformNotSupportedException(className);
        public T Call<T>(string methodName, params object[] args) => throw new PlatformNotSupportedException(methodName);
        public T GetStatic<T>(string fieldName) => throw new PlatformNotSupportedException(fieldName);
    }
    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }

    public static class Animator
    {
        public static int StringToHash(string name)
        {
            uint h = 2166136261;
            foreach (char c in name) h = (h ^ c) * 16777619;
            return (int)h;
        }
    }

    public class AudioClip : Object
    {
        /// <summary>
        /// Every clip lasts one second unless this is set, where Unity gives the duration of the
        /// loaded audio.
        /// </summary>
        public float length = 1f;
    }

    /// <summary>Plays nothing; isPlaying holds for the clip's length (unscaled) unless looping.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop, mute;
        public float volume = 1f;
        [NonSerialized] bool playing;
        [NonSerialized] float start;
        public bool isPlaying => playing && isActiveAndEnabled && clip && (loop || Time.unscaledTime < start + clip.length);
        public void Play() { playing = true; start = Time.unscaledTime; }
    }

    public class Sprite : Object { }

    public class Material : Object
    {
        public Vector2 mainTextureOffset;
    }

    public class Renderer : Component
    {
        public Material material;
        public int sortingOrder;
    }
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }
    public class MeshRenderer : Renderer { }
    public class LineRenderer : Renderer
    {
        public Color startColor = Color.white, endColor = Color.white;
        Vector3[] positions = new Vector3[0];
        public int positionCount { get => positions.Length; set => Array.Resize(ref positions, value); }
        public void SetPosition(int index, Vector3 position) => positions[index] = position;
    }

    public class ParticleSystem : Component
    {
        MinMaxGradient startColor;
        public MainModule main => new MainModule { ps = this };
        public struct MainModule
        {
            internal ParticleSystem ps;
            public MinMaxGradient startColor { get => ps.startColor; set => ps.startColor = value; }
        }
        public struct MinMaxGradient
        {
            public Color color;
            public MinMaxGradient(Color color) { this.color = color; }
        }
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Transform transform => collider ? collider.transform : null;
        public static implicit operator bool(RaycastHit2D hit) => hit.collider;
    }

    /// <summary>A box is size/offset scaled by lossyScale and turned by the object's own z rotation
    /// (as the box around the turned one); a circle is its radius scaled by the larger scale.</summary>
    public class Collider2D : Behaviour
    {
        public Vector2 offset;
        internal Vector2 Center
        {
            get { var s = transform.lossyScale; var p = transform.position; return (Vector2)p + Turn(new Vector2(offset.x * s.x, offset.y * s.y), false); }
        }
        /// <summary>v turned by the z rotation; abs gives the half extents of the turned box.</summary>
        internal Vector2 Turn(Vector2 v, bool abs)
        {
            var q = transform.rotation;
            float a = 2 * MathF.Atan2(q.z, q.w), c = MathF.Cos(a), n = MathF.Sin(a);
            if (abs) { c = Math.Abs(c); n = Math.Abs(n); return new Vector2(c * v.x + n * v.y, n * v.x + c * v.y); }
            return new Vector2(c * v.x - n * v.y, n * v.x + c * v.y);
        }
        internal virtual Vector2 Half => default;
        internal virtual float Radius => -1;
        internal bool Live => this && enabled && go.activeInHierarchy;
    }
    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
        internal override Vector2 Half { get { var s = transform.lossyScale; return Turn(new Vector2(Math.Abs(size.x * s.x) / 2, Math.Abs(size.y * s.y) / 2), true); } }
    }
    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override float Radius { get { var s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); } }
    }

    public static class Physics2D
    {
        internal static readonly HashSet<long> pairs = new HashSet<long>();

        static bool Hit(Vector2 c1, Vector2 h1, float r1, Vector2 c2, Vector2 h2, float r2)
        {
            if (r1 >= 0 && r2 >= 0) return (c1 - c2).sqrMagnitude < (r1 + r2) * (r1 + r2);
            if (r1 >= 0) return Hit(c2, h2, r2, c1, h1, r1);
            var d = c2 - c1;
            if (r2 >= 0) return (d - new Vector2(Mathf.Clamp(d.x, -h1.x, h1.x), Mathf.Clamp(d.y, -h1.y, h1.y))).sqrMagnitude < r2 * r2;
            return Math.Abs(d.x) < h1.x + h2.x && Math.Abs(d.y) < h1.y + h2.y;
        }
        static bool Related(Transform a, Transform b)
        {
            for (var t = a; t != null; t = t._parent) if (t == b) return true;
            for (var t = b; t != null; t = t._parent) if (t == a) return true;
            return false;
        }

        /// <summary>Finds pairs of live colliders (not on the same object or its parents/children)
        /// that began to overlap since the last frame and sends OnTriggerEnter2D to both objects.</summary>
        internal static void Triggers()
        {
            // Any overlapping pair of live colliders counts, with no isTrigger flag or Rigidbody2D
            // needed. Unity sends OnTriggerEnter2D only when one collider of the pair is a trigger
            // and a Rigidbody2D is involved.
            var cs = Engine.colliders.Where(c => c.Live).ToArray();
            var ps = cs.Select(c => (c: c.Center, h: c.Half, r: c.Radius)).ToArray();
            float Lo(int i) => ps[i].c.y - (ps[i].r >= 0 ? ps[i].r : ps[i].h.y);
            var order = Enumerable.Range(0, cs.Length).OrderBy(Lo).ToArray();
            var fresh = new List<(Collider2D, Collider2D)>();
            var now = new HashSet<long>();
            for (int x = 0; x < order.Length; x++)
                for (int y = x + 1, i = order[x]; y < order.Length; y++)
                {
                    int j = order[y];
                    if (Lo(j) >= 2 * ps[i].c.y - Lo(i)) break;
                    Collider2D a = cs[i], b = cs[j];
                    if (!Hit(ps[i].c, ps[i].h, ps[i].r, ps[j].c, ps[j].h, ps[j].r) || Related(a.transform, b.transform)) continue;
                    long k = (long)Math.Min(a.id, b.id) << 32 | (uint)Math.Max(a.id, b.id);
                    now.Add(k);
                    if (!pairs.Contains(k)) fresh.Add((a, b));
                }
            pairs.Clear();
            pairs.UnionWith(now);
            foreach (var (a, b) in fresh) { Send(a, b); Send(b, a); }
        }
        static void Send(Collider2D self, Collider2D other)
        {
            foreach (var c in self.go.comps.ToArray())
                if (c is MonoBehaviour m && self.Live) Engine.Send(m, "OnTriggerEnter2D", other);
        }

        /// <summary>The live collider on a layer of the mask that the box swept along direction
        /// touches, nearest to origin.</summary>
        public static RaycastHit2D BoxCast(Vector2 origin, Vector2 size, float angle, Vector2 direction, float distance, int layerMask = -5)
        {
            // angle is never read, so the swept box stays axis-aligned, where Unity turns it by
            // that many degrees. The hit is also the collider whose centre is nearest origin, not
            // the first one the box reaches along direction.
            var move = direction.normalized * distance;
            var c = origin + move / 2;
            var h = new Vector2((size.x + Math.Abs(move.x)) / 2, (size.y + Math.Abs(move.y)) / 2);
            var hit = Engine.colliders.Where(x => x.Live && (layerMask & 1 << x.go.layer) != 0 && Hit(c, h, -1, x.Center, x.Half, x.Radius))
                .OrderBy(x => (x.Center - origin).sqrMagnitude).FirstOrDefault();
            return new RaycastHit2D { collider = hit };
        }
    }
}
