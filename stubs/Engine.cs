// Plain stand-in for the Unity engine (headless, one scene, one thread): the host-side driver that
// runs frames (Start, 2D triggers, Update, coroutines, Invoke timers, destroys) and the player's
// input. Not Unity API.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Engine
    {
        public static float FrameTime = 1f / 60f;
        public static event Action Updated;
        public static event Action Resetting;
        public static string PlayerPrefsFile = "PlayerPrefs.json";

        internal class Timer { public MonoBehaviour owner; public string method; public float at; }
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Collider2D> colliders = new List<Collider2D>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Timer> timers = new List<Timer>();
        internal static readonly List<Object> destroys = new List<Object>();
        static double time, unscaledTime;
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>
        /// Runs one frame on the main thread's task scheduler, so task continuations that the game
        /// queues (ContinueWith) run at the start of a later frame, in order, as on a main thread.
        /// </summary>
        public static void Frame()
        {
            var frame = new Task(FrameBody);
            frame.RunSynchronously(mainThread);
            if (frame.IsFaulted) ExceptionDispatchInfo.Capture(frame.Exception.InnerException).Throw();
        }

        static readonly MainThread mainThread = new MainThread();

        sealed class MainThread : TaskScheduler
        {
            readonly Queue<Task> queue = new Queue<Task>();
            protected override void QueueTask(Task task) { lock (queue) queue.Enqueue(task); }
            protected override bool TryExecuteTaskInline(Task task, bool queued) => !queued && TryExecuteTask(task);
            protected override IEnumerable<Task> GetScheduledTasks() { lock (queue) return queue.ToArray(); }
            internal void Drain()
            {
                for (Task task; ; TryExecuteTask(task))
                    lock (queue) { if (queue.Count == 0) return; task = queue.Dequeue(); }
            }
        }

        /// <summary>
        /// Only Start and Update reach the game's behaviours in a frame. Unlike Unity, FixedUpdate
        /// and LateUpdate are never sent.
        /// </summary>
        static void FrameBody()
        {
            mainThread.Drain();
            Time.unscaledDeltaTime = FrameTime;
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.time = (float)(time += Time.deltaTime);
            Time.unscaledTime = (float)(unscaledTime += FrameTime);
            Time.frameCount++;
            var bs = behaviours.ToArray();
            foreach (var b in bs) if (b.live && !b.started) { b.started = true; Send(b, "Start"); }
            // The physics step comes before Update, as in Unity: what spawned last frame is tested
            // where it spawned.
            Physics2D.Triggers();
            foreach (var b in bs) if (b.live && b.started) Send(b, "Update");
            foreach (var c in coroutines.ToArray()) if (!c.done && c.frame != Time.frameCount && c.Ready()) c.Step();
            coroutines.RemoveAll(c => c.done);
            foreach (var t in timers.OrderBy(t => t.at).ToArray())
                if (Time.time >= t.at && timers.Remove(t)) Send(t.owner, t.method);
            if (Updated != null)
                foreach (Action a in Updated.GetInvocationList())
                    try { a(); }
                    catch (Exception e) { Debug.LogException(e); }
            var gone = destroys.ToArray();
            destroys.Clear();
            foreach (var o in gone) DestroyNow(o);
        }

        public static void Run(float seconds)
        {
            for (int i = (int)Math.Round(seconds / FrameTime); i > 0; i--) Frame();
        }

        public static void ApplicationPause(bool paused)
        {
            foreach (var b in behaviours.ToArray())
                if (!b.destroyed && b.go.activeInHierarchy) Send(b, "OnApplicationPause", paused);
        }

        public static void Reset()
        {
            foreach (var g in objects.ToArray()) if (g.transform._parent == null) DestroyNow(g);
            objects.Clear(); behaviours.Clear(); colliders.Clear(); coroutines.Clear(); timers.Clear(); destroys.Clear();
            Physics2D.pairs.Clear();
            Time.time = Time.unscaledTime = Time.deltaTime = Time.unscaledDeltaTime = 0;
            time = unscaledTime = 0;
            Time.timeScale = 1;
            Time.frameCount = 0;
            Input.mousePosition = Vector3.zero;
            Input.held = false;
            Resetting?.Invoke();
        }

        public static void Touch(Vector3 position, bool held)
        {
            Input.mousePosition = position;
            Input.held = held;
        }

        internal static void SyncTree(Transform t)
        {
            foreach (var c in t.go.comps.ToArray()) (c as MonoBehaviour)?.Sync();
            foreach (var k in t.kids.ToArray()) SyncTree(k);
        }

        internal static void StopCoroutines(MonoBehaviour b)
        {
            foreach (var c in coroutines) if (c.owner == (object)b) c.done = true;
        }

        /// <summary>Calls a message method by name (any visibility, the most derived declaration).</summary>
        internal static void Send(MonoBehaviour b, string name, params object[] args)
        {
            var type = b.GetType();
            if (!methods.TryGetValue((type, name), out var m))
            {
                for (var t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args.Length);
                methods[(type, name)] = m;
            }
            if (m == null) return;
            try { m.Invoke(b, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }

        static void DestroyNow(Object o)
        {
            // Only game objects are destroyed (API.cs's Destroy(gameObject), a world reset).
            if (!(o is GameObject g) || !g) return;
            var all = g.GetComponentsInChildren<Transform>(true);
            foreach (var t in all) foreach (var c in t.go.comps.ToArray()) Kill(c);
            foreach (var t in all) { t.go.destroyed = true; objects.Remove(t.go); }
            g.transform._parent?.kids.Remove(g.transform);
        }

        static void Kill(Component c)
        {
            if (c is MonoBehaviour b)
            {
                StopCoroutines(b);
                timers.RemoveAll(t => t.owner == (object)b);
                if (b.live) { b.live = false; Send(b, "OnDisable"); }
                if (b.awoken) Send(b, "OnDestroy");
                behaviours.Remove(b);
            }
            if (c is Collider2D col) colliders.Remove(col);
            c.destroyed = true;
        }
    }

    public static class Input
    {
        internal static bool held;
        public static Vector3 mousePosition;
        /// <summary>
        /// Only button 0 can read as pressed here, and held stands for a single touch. In Unity,
        /// buttons 1 and 2 report the right and middle mouse buttons.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && held;
    }

    public class Camera : Behaviour
    {
        static Camera _main;
        /// <summary>
        /// With no live camera, this stub builds one. Unity instead gives null from Camera.main
        /// unless an enabled camera is tagged MainCamera.
        /// </summary>
        public static Camera main => _main ? _main : _main = new GameObject("Main Camera", typeof(Camera)).GetComponent<Camera>();
        /// <summary>
        /// Hands back the point unchanged, so screen and world coordinates are the same here,
        /// whereas Unity maps screen pixels through the camera's view and projection.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
    }
}
