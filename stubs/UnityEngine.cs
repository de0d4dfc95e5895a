// Plain stand-in for the Unity engine (headless, one scene, one thread): objects with Unity's null
// semantics, GameObject/Component/Transform, MonoBehaviour messages, coroutines, Invoke and
// Instantiate (a copy of the serialized fields, as Unity's serializer does).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        [NonSerialized] internal int id = ++nextId;
        [NonSerialized] internal bool destroyed;
        [NonSerialized] string _name;
        public virtual string name { get => _name; set => _name = value; }
        public override string ToString() => name + " (" + GetType().Name + ")";
        static bool Alive(Object o) => !ReferenceEquals(o, null) && !o.destroyed;
        public static implicit operator bool(Object o) => Alive(o);
        public static bool operator ==(Object a, Object b) => Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true;
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object x ? this == x : o == null && !Alive(this);
        public override int GetHashCode() => id;

        /// <summary>
        /// Only a component can be cloned here, since Cloner casts the original to Component;
        /// Unity's Instantiate also takes a GameObject or any other Object.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Instantiate(original);
        /// <summary>
        /// Destroying a component only queues it: DestroyNow passes over anything but a game
        /// object, so the component stays attached, whereas Unity removes it at the end of the
        /// frame.
        /// </summary>
        public static void Destroy(Object obj) { if (obj) Engine.destroys.Add(obj); }
        /// <summary>
        /// Does nothing, as the stub has one scene; in Unity it keeps the object alive through
        /// later scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) { }
        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (var g in Engine.objects)
                if (g.activeInHierarchy)
                    foreach (var c in g.comps) if (c is T t) return t;
            return null;
        }
        public static T[] FindObjectsOfType<T>() where T : Object =>
            Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.comps.OfType<T>()).ToArray();
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal List<Component> comps = new List<Component>();
        [NonSerialized] internal Transform _t;
        [NonSerialized] internal bool active = true;
        public string tag = "Untagged";
        public int layer;
        public Transform transform => _t;
        public GameObject gameObject => this;
        public bool activeSelf => active;
        public bool activeInHierarchy => active && (_t._parent == null || _t._parent.go.activeInHierarchy);

        public GameObject(string name, params Type[] components) : this(name, true)
        {
            Attach(components.FirstOrDefault(typeof(Transform).IsAssignableFrom) ?? typeof(Transform));
            foreach (var t in components) if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
        }
        internal GameObject(string name, bool bare) { this.name = name; Engine.objects.Add(this); }

        internal Component Attach(Type t)
        {
            var c = (Component)Activator.CreateInstance(t, true);
            c.go = this;
            comps.Add(c);
            if (c is Transform tr && _t == null) _t = tr;
            if (c is MonoBehaviour b) Engine.behaviours.Add(b);
            if (c is Collider2D col) Engine.colliders.Add(col);
            return c;
        }
        public Component AddComponent(Type t)
        {
            var c = Attach(t);
            (c as MonoBehaviour)?.Sync();
            return c;
        }
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public void SetActive(bool value)
        {
            if (destroyed || active == value) return;
            active = value;
            Engine.SyncTree(_t);
        }
        public T GetComponent<T>() { foreach (var c in comps) if (c is T t) return t; return default; }
        public T[] GetComponents<T>() => comps.OfType<T>().ToArray();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var l = new List<T>();
            Collect(_t, includeInactive, l);
            return l.ToArray();
        }
        static void Collect<T>(Transform t, bool all, List<T> l)
        {
            if (!all && !t.go.activeInHierarchy) return;
            l.AddRange(t.go.comps.OfType<T>());
            foreach (var k in t.kids) Collect(k, all, l);
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject go;
        public GameObject gameObject => go;
        public Transform transform => go._t;
        public override string name { get => go.name; set => go.name = value; }
        public string tag => go.tag;
        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponents<T>() => go.GetComponents<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
    }

    public class Behaviour : Component
    {
        bool m_Enabled = true;
        public bool enabled
        {
            get => m_Enabled;
            set { if (m_Enabled == value) return; m_Enabled = value; (this as MonoBehaviour)?.Sync(); }
        }
        public bool isActiveAndEnabled => m_Enabled && go.activeInHierarchy;
    }

    /// <summary>Position is kept in world space; moving a parent moves its children by the same
    /// offset. Rotation and scale of parents do not affect children.</summary>
    public class Transform : Component
    {
        [NonSerialized] internal Transform _parent;
        [NonSerialized] internal List<Transform> kids = new List<Transform>();
        Vector3 _pos;
        public Vector3 localScale = Vector3.one;
        public Quaternion rotation = Quaternion.identity;

        public Vector3 position { get => _pos; set => Shift(value - _pos); }
        void Shift(Vector3 d) { _pos += d; foreach (var k in kids) k.Shift(d); }
        public Vector3 localPosition
        {
            get => _parent == null ? _pos : _pos - _parent._pos;
            set => position = (_parent == null ? Vector3.zero : _parent._pos) + value;
        }
        public Vector3 lossyScale
        {
            get { var s = localScale; for (var p = _parent; p != null; p = p._parent) s = Vector3.Scale(s, p.localScale); return s; }
        }
        public Transform parent => _parent;
        public void SetPositionAndRotation(Vector3 position, Quaternion rotation) { this.position = position; this.rotation = rotation; }
        public void SetParent(Transform p)
        {
            _parent?.kids.Remove(this);
            _parent = p;
            p?.kids.Add(this);
            Engine.SyncTree(this);
        }
    }

    public class RectTransform : Transform { }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started, live;

        internal void Sync()
        {
            if (destroyed || go.destroyed) return;
            if (!awoken && go.activeInHierarchy) { awoken = true; Engine.Send(this, "Awake"); }
            if (destroyed) return;
            bool act = go.activeInHierarchy;
            if (!act) Engine.StopCoroutines(this);
            bool on = act && enabled;
            if (on == live) return;
            live = on;
            Engine.Send(this, on ? "OnEnable" : "OnDisable");
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = this };
            c.stack.Push(routine);
            Engine.coroutines.Add(c);
            c.Step();
            return c;
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
        public void StopAllCoroutines() => Engine.StopCoroutines(this);
        public void Invoke(string methodName, float time) => Engine.timers.Add(new Engine.Timer { owner = this, method = methodName, at = Time.time + time });
        public void CancelInvoke() => Engine.timers.RemoveAll(t => t.owner == this);
        public void CancelInvoke(string methodName) => Engine.timers.RemoveAll(t => t.owner == this && t.method == methodName);
        public static void print(object message) => Debug.Log(message);
    }

    public class YieldInstruction { }
    public class WaitForSeconds : YieldInstruction
    {
        internal float s;
        public WaitForSeconds(float seconds) { s = seconds; }
    }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public virtual void Reset() { }
    }
    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        float s, until = -1;
        public WaitForSecondsRealtime(float time) { s = time; }
        public override bool keepWaiting
        {
            get
            {
                if (until < 0) until = Time.unscaledTime + s;
                if (Time.unscaledTime < until) return true;
                until = -1;
                return false;
            }
        }
    }
    public sealed class WaitUntil : CustomYieldInstruction
    {
        Func<bool> p;
        public WaitUntil(Func<bool> predicate) { p = predicate; }
        public override bool keepWaiting => !p();
    }

    /// <summary>A running coroutine: a stack of nested enumerators and what the top one waits for.</summary>
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal int frame;
        object wait;
        float at;

        internal bool Ready() => wait is Coroutine c ? c.done : !(wait is WaitForSeconds) || Time.time >= at;
        internal void Step()
        {
            frame = Time.frameCount;
            while (!done)
            {
                var e = stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); done = true; return; }
                if (done) return;
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0) done = true;
                    continue;
                }
                wait = e.Current;
                if (wait is IEnumerator n) { stack.Push(n); continue; }
                if (wait is WaitForSeconds w) at = Time.time + w.s;
                return;
            }
        }
    }

    public static class Time
    {
        public static float deltaTime, unscaledDeltaTime, time, unscaledTime, timeScale = 1f;
        public static int frameCount;
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    /// <summary>
    /// The header text is dropped, whereas Unity's HeaderAttribute keeps it in its public header
    /// field.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public sealed class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Method)] public sealed class ContextMenu : Attribute
    {
        public readonly string menuItem;
        public ContextMenu(string itemName) { menuItem = itemName; }
    }

    /// <summary>Unity's serializer rules, used by Instantiate and JsonUtility.</summary>
    static class Cloner
    {
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<Type, FieldInfo[]> cache = new Dictionary<Type, FieldInfo[]>();

        static bool Unity(Type t) => t.Namespace != null && t.Namespace.StartsWith("UnityEngine");
        static bool Element(Type t) => !t.IsArray && !IsList(t) && Serializable(t);
        static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        internal static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && Element(t.GetElementType());
            if (IsList(t)) return Element(t.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface) return false;
            return Unity(t) || t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System");
        }
        /// <summary>Serialized fields of t and its bases: public or [SerializeField], not static,
        /// readonly or [NonSerialized], of a serializable type (engine types keep all their state).</summary>
        internal static FieldInfo[] Fields(Type type)
        {
            if (cache.TryGetValue(type, out var r)) return r;
            var l = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(Object) && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
                foreach (var f in t.GetFields(All))
                    if (!f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly && (f.IsPublic || Unity(t) || f.IsDefined(typeof(SerializeField))) && Serializable(f.FieldType))
                        l.Add(f);
            return cache[type] = l.ToArray();
        }

        static object Copy(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var m) ? m : o;
                case string _: return v;
                case Array a:
                    var r = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) r.SetValue(Copy(a.GetValue(i), map), i);
                    return r;
                case IList l:
                    var n = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var x in l) n.Add(Copy(x, map));
                    return n;
            }
            var t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || t.IsValueType && Unity(t)) return v;
            var c = t.IsValueType || t.GetConstructor(All, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
            CopyFields(v, c, map);
            return c;
        }
        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (var f in Fields(from.GetType())) f.SetValue(to, Copy(f.GetValue(from), map));
        }

        internal static Object Instantiate(Object orig)
        {
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var root = ((Component)orig).go;
            var gos = root.GetComponentsInChildren<Transform>(true).Select(t => t.go).ToList();
            foreach (var g in gos)
            {
                var n = new GameObject(g.name, true) { tag = g.tag, layer = g.layer, active = g.active };
                map[g] = n;
                foreach (var c in g.comps) map[c] = n.Attach(c.GetType());
            }
            foreach (var g in gos)
            {
                foreach (var c in g.comps) CopyFields(c, map[c], map);
                if (g == root) continue;
                var nt = ((GameObject)map[g])._t;
                nt._parent = (Transform)map[g._t._parent];
                nt._parent.kids.Add(nt);
            }
            var nr = (GameObject)map[root];
            nr.name = root.name + "(Clone)";
            Engine.SyncTree(nr._t);
            return map[orig];
        }
    }
}
