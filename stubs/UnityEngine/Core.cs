// Stand-in for UnityEngine's object model: Object, GameObject, Component, Transform, Behaviour, MonoBehaviour, coroutines, and the frame loop the host steps (EngineHost).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objName = "";
        public virtual string name { get => objName; set => objName = value; }
        public static bool operator ==(Object a, Object b) => (a is null || a.destroyed) ? (b is null || b.destroyed) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
        public override bool Equals(object o) => o is null ? destroyed : ReferenceEquals(this, o);
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        public override string ToString() => name + " (" + GetType().Name + ")";

        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, false, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, false, null);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Clone(original, parent, worldPositionStays, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Clone(original, null, false, (position, rotation));
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Clone(original, parent, false, (position, rotation));

        static Object Clone(Object original, Transform parent, bool stays, (Vector3 p, Quaternion r)? at)
        {
            GameObject src = original is Component c ? c.gameObject : (GameObject)original;
            var map = new Dictionary<Object, Object>();
            GameObject copy = src.CloneTree(map, null);
            copy.name = src.name + "(Clone)";
            Transform t = copy.transform;
            if (parent != null) t.SetParent(parent, false);
            if (at != null) { t.position = at.Value.p; t.rotation = at.Value.r; }
            else if (parent == null || stays) { t.position = src.transform.position; t.rotation = src.transform.rotation; }
            foreach (var pair in map) if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
            if (copy.activeInHierarchy) copy.Activate();
            return map[original];
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            // Copies every instance field below MonoBehaviour not marked NonSerialized, private
            // fields without SerializeField and fields of types Unity cannot serialize included,
            // whereas Unity's Instantiate copies only serialized fields and the others keep what
            // the constructor gave them.
            for (Type ty = from.GetType(); ty != typeof(MonoBehaviour) && ty != typeof(Behaviour) && ty != typeof(Component); ty = ty.BaseType)
                foreach (var f in ty.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsDefined(typeof(NonSerializedAttribute))) f.SetValue(to, Remap(f.GetValue(from), map));
            if (from is Behaviour b) ((Behaviour)to).enabledFlag = b.enabledFlag;
        }

        static object Remap(object v, Dictionary<Object, Object> map)
        {
            switch (v)
            {
                case Object o: return map.TryGetValue(o, out var n) ? n : o;
                case Array a:
                    var arr = (Array)a.Clone();
                    for (int i = 0; i < arr.Length; i++) arr.SetValue(Remap(arr.GetValue(i), map), i);
                    return arr;
                case IList l when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var nl = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var e in l) nl.Add(Remap(e, map));
                    return nl;
                case Events.UnityEventBase ev: return ev.Copy(map);
                default: return v;
            }
        }

        static readonly List<(Object o, float at)> pendingDestroy = new List<(Object, float)>();
        public static void Destroy(Object obj, float t = 0f) { if (obj) pendingDestroy.Add((obj, Time.time + t)); }
        public static void DestroyImmediate(Object obj) { if (obj) DestroyNow(obj); }
        internal static void FlushDestroy(bool all)
        {
            var due = pendingDestroy.Where(p => all || p.at <= Time.time).ToList();
            pendingDestroy.RemoveAll(p => all || p.at <= Time.time);
            foreach (var p in due) if (p.o) DestroyNow(p.o);
        }
        static void DestroyNow(Object obj)
        {
            if (obj is GameObject go) go.DestroyTree(true);
            else if (obj is Transform tr) tr.gameObject.DestroyTree(true);
            else if (obj is Component c) { c.gameObject.components.Remove(c); c.Dispose(); }
            else obj.destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target is Component c ? c.gameObject : target as GameObject;
            if (go != null) go.transform.root.gameObject.keepOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (var go in GameObject.all.ToList())
                if (go.activeInHierarchy)
                {
                    if (type.IsInstanceOfType(go)) found.Add(go);
                    found.AddRange(go.components.Where(type.IsInstanceOfType));
                }
            var arr = (Object[])Array.CreateInstance(type, found.Count);
            found.CopyTo(arr);
            return arr;
        }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
    public enum Space { World, Self }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal bool keepOnLoad;
        bool active = true;
        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; private set; }
        public GameObject gameObject => this;

        public GameObject(string name = "New Game Object", params Type[] components)
        {
            this.name = name;
            all.Add(this);
            transform = Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
            Attach(transform);
            foreach (var t in components) if (t != typeof(Transform) && t != typeof(RectTransform)) AddComponent(t);
        }
        GameObject() { }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public bool CompareTag(string t) => tag == t;

        public void SetActive(bool value)
        {
            if (value == active) return;
            bool was = activeInHierarchy;
            active = value;
            if (!was && activeInHierarchy) Activate();
            else if (was && !activeInHierarchy) Deactivate();
        }

        internal IEnumerable<GameObject> Tree()
        {
            yield return this;
            foreach (var ch in transform.children.ToList()) foreach (var g in ch.gameObject.Tree()) yield return g;
        }
        IEnumerable<GameObject> ActiveTree() => Tree().Where(g => g.activeInHierarchy);

        internal void Activate()
        {
            foreach (var g in ActiveTree().ToList())
                foreach (var b in g.components.OfType<Behaviour>().ToList())
                    if (g.activeInHierarchy && !b.destroyed) b.OnActivated();
        }
        internal void Deactivate()
        {
            foreach (var g in Tree().ToList())
                if (g.active || g == this)
                    foreach (var b in g.components.OfType<Behaviour>().ToList()) b.OnDeactivated();
        }

        void Attach(Component c) { c.gameObject = this; components.Add(c); }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
            if (type == typeof(RectTransform))
            {
                if (transform is RectTransform) return transform;
                var rt = new RectTransform();
                rt.TakeOver(transform);
                components[components.IndexOf(transform)] = rt;
                rt.gameObject = this;
                transform.destroyed = true;
                transform = rt;
                return rt;
            }
            var c = (Component)Activator.CreateInstance(type, true);
            Attach(c);
            if (c is Behaviour b && activeInHierarchy) b.OnActivated();
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
        public T[] GetComponents<T>() => components.OfType<T>().ToArray();
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) =>
            Tree().Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();

        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            if (!activeInHierarchy) return;
            bool got = false;
            foreach (var mb in components.OfType<MonoBehaviour>().ToList()) got |= mb.Call(methodName, value);
            if (!got && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        /// <summary>
        /// Matches a whole name only here, while Unity also treats a name containing '/' as a path
        /// through the hierarchy.
        /// </summary>
        public static GameObject Find(string name) => all.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        /// <summary>
        /// Any tag string is accepted here and compared as it stands, while Unity throws a
        /// UnityException for a tag that is not defined.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => all.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();

        internal GameObject CloneTree(Dictionary<Object, Object> map, Transform parent)
        {
            var go = new GameObject { name = name, tag = tag, layer = layer, active = active };
            all.Add(go);
            map[this] = go;
            foreach (var c in components)
            {
                var nc = c is Transform tr ? tr.CloneTransform() : (Component)Activator.CreateInstance(c.GetType(), true);
                if (nc is Transform nt) go.transform = nt;
                go.Attach(nc);
                map[c] = nc;
            }
            if (parent != null) go.transform.AttachTo(parent);
            foreach (var ch in transform.children) ch.gameObject.CloneTree(map, go.transform);
            return go;
        }

        internal void DestroyTree(bool detach)
        {
            if (destroyed) return;
            if (activeInHierarchy) Deactivate();
            foreach (var g in Tree().Reverse().ToList())
            {
                foreach (var c in g.components.ToList()) c.Dispose();
                g.destroyed = true;
                all.Remove(g);
            }
            if (detach && transform.parent != null) transform.parent.children.Remove(transform);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public bool CompareTag(string t) => gameObject.tag == t;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => gameObject.SendMessage(methodName, value, options);
        internal virtual void Dispose() => destroyed = true;
    }

    public class Behaviour : Component
    {
        internal bool enabledFlag = true;
        public bool enabled
        {
            get => enabledFlag;
            set
            {
                if (enabledFlag == value) return;
                enabledFlag = value;
                if (gameObject.activeInHierarchy) { if (value) OnActivated(); else Disable(); }
            }
        }
        internal virtual void OnActivated() { }
        internal virtual void Disable() { }
        internal virtual void OnDeactivated() => Disable();
        public bool isActiveAndEnabled => enabledFlag && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal static readonly List<MonoBehaviour> live = new List<MonoBehaviour>();
        internal bool awoken, started, onEnableCalled;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        internal static MethodInfo Method(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out var m)) return m;
            for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
            return methods[(type, name)] = m;
        }

        internal bool Call(string name, object arg)
        {
            var m = Method(GetType(), name);
            if (m == null) return false;
            try
            {
                object r = m.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { arg });
                // Any message whose method returns an IEnumerator is run as a coroutine here,
                // Update included, while Unity allows this only for some messages such as Start
                // and logs an error for an Update coroutine.
                if (r is IEnumerator e) StartCoroutine(e);
            }
            catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException); }
            return true;
        }

        internal override void OnActivated()
        {
            if (!awoken) { awoken = true; live.Add(this); Call("Awake", null); }
            if (enabledFlag && !destroyed && gameObject.activeInHierarchy && !onEnableCalled) { onEnableCalled = true; Call("OnEnable", null); }
        }
        internal override void OnDeactivated() { StopAllCoroutines(); Disable(); }
        internal override void Disable() { if (onEnableCalled) { onEnableCalled = false; Call("OnDisable", null); } }
        internal override void Dispose()
        {
            if (destroyed) return;
            if (gameObject.activeInHierarchy) OnDeactivated();
            StopAllCoroutines();
            EngineHost.invokes.RemoveAll(i => i.target == this);
            if (awoken) Call("OnDestroy", null);
            live.Remove(this);
            base.Dispose();
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!gameObject.activeInHierarchy) { Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!"); return null; }
            var co = new Coroutine(this, routine);
            coroutines.Add(co);
            co.Advance();
            if (!co.done) EngineHost.coroutines.Add(co);
            return co;
        }
        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.Stop(); }
        public void StopCoroutine(IEnumerator routine) { foreach (var c in coroutines.Where(c => c.root == routine).ToList()) c.Stop(); }
        public void StopAllCoroutines() { foreach (var c in coroutines.ToList()) c.Stop(); }

        public void Invoke(string methodName, float time) => EngineHost.invokes.Add(new EngineHost.Invocation { target = this, method = methodName, at = Time.time + time, repeat = -1f });
        /// <summary>
        /// A repeat rate of zero or less is accepted here and later treated as 1e-4 seconds when
        /// the call recurs, while Unity throws for a rate that small.
        /// </summary>
        public void InvokeRepeating(string methodName, float time, float repeatRate) => EngineHost.invokes.Add(new EngineHost.Invocation { target = this, method = methodName, at = Time.time + time, repeat = repeatRate });
        public void CancelInvoke() => EngineHost.invokes.RemoveAll(i => i.target == this);
        public void CancelInvoke(string methodName) => EngineHost.invokes.RemoveAll(i => i.target == this && i.method == methodName);
        public bool IsInvoking(string methodName) => EngineHost.invokes.Any(i => i.target == this && i.method == methodName);
    }

    public class YieldInstruction { }
    public class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public class WaitForSecondsRealtime : YieldInstruction { internal float seconds; public WaitForSecondsRealtime(float time) { seconds = time; } }
    public class WaitForEndOfFrame : YieldInstruction { }
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }

    public sealed class Coroutine : YieldInstruction
    {
        readonly MonoBehaviour owner;
        internal readonly IEnumerator root;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        float waitUntil = float.MinValue, waitRealUntil = float.MinValue;
        object waitFor;
        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; root = routine; stack.Push(routine); }

        internal void Stop() { done = true; owner.coroutines.Remove(this); }

        internal bool Ready => Time.time >= waitUntil && Time.unscaledTime >= waitRealUntil
            && !(waitFor is Coroutine c && !c.done) && !(waitFor is CustomYieldInstruction y && y.keepWaiting);

        internal void Advance()
        {
            waitFor = null; waitUntil = waitRealUntil = float.MinValue;
            while (!done)
            {
                bool more;
                try { more = stack.Peek().MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); Stop(); return; }
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0) { Stop(); return; }
                    continue;
                }
                switch (stack.Peek().Current)
                {
                    case WaitForSeconds w: waitUntil = Time.time + w.seconds; return;
                    case WaitForSecondsRealtime w: waitRealUntil = Time.unscaledTime + w.seconds; return;
                    case CustomYieldInstruction y: waitFor = y; if (y.keepWaiting) return; break;
                    case Coroutine c: waitFor = c; if (!c.done) return; break;
                    case IEnumerator e: stack.Push(e); break;
                    // null, WaitForEndOfFrame and any other yielded value all wait for the next
                    // Step's coroutine pass here, while Unity resumes WaitForEndOfFrame at the end
                    // of the same frame.
                    default: return;
                }
            }
        }
    }

    public static class EngineHost
    {
        public static Action<string> sceneBuilder;
        public static int frameCount;
        internal class Invocation { public MonoBehaviour target; public string method; public float at, repeat; }
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static bool inFrame;
        internal static string pendingScene;

        public static void Step(float deltaTime = 1f / 30f)
        {
            inFrame = true;
            frameCount++;
            Time.Advance(deltaTime);
            var behaviours = MonoBehaviour.live.ToList();
            foreach (var mb in behaviours)
                if (!mb.started && mb.isActiveAndEnabled && !mb.destroyed) { mb.started = true; mb.Call("Start", null); }
            foreach (var mb in behaviours) if (mb.started && mb.isActiveAndEnabled && !mb.destroyed) mb.Call("Update", null);
            foreach (var co in coroutines.ToList()) if (!co.done && co.Ready) co.Advance();
            coroutines.RemoveAll(c => c.done);
            foreach (var inv in invokes.Where(i => i.at <= Time.time).ToList())
            {
                if (!invokes.Contains(inv)) continue;
                if (inv.repeat >= 0f) inv.at += Math.Max(inv.repeat, 1e-4f); else invokes.Remove(inv);
                if (!inv.target.destroyed) inv.target.Call(inv.method, null);
            }
            foreach (var mb in behaviours) if (mb.started && mb.isActiveAndEnabled && !mb.destroyed) mb.Call("LateUpdate", null);
            Object.FlushDestroy(false);
            inFrame = false;
            if (pendingScene != null) { string s = pendingScene; pendingScene = null; SceneManager.Load(s); }
            Input.EndFrame();
        }

        public static void Run(float seconds, float deltaTime = 1f / 30f)
        {
            for (float t = 0f; t < seconds - 1e-5f; t += deltaTime) Step(deltaTime);
        }

        public static void Reset()
        {
            List<GameObject> roots; // again while destroying made new objects (a tween's runner)
            while ((roots = GameObject.all.Where(g => g.transform.parent == null).ToList()).Count > 0) foreach (var go in roots) go.DestroyTree(false);
            GameObject.all.Clear();
            Object.FlushDestroy(true);
            MonoBehaviour.live.Clear();
            invokes.Clear();
            coroutines.Clear();
            pendingScene = null;
            frameCount = 0;
            Time.Reset();
            Input.EndFrame();
            Input.Clear();
            SceneManager.active = new Scene();
            Application.openedURLs.Clear();
            Analytics.Analytics.sentEvents.Clear();
            AudioSource.playedClips.Clear();
        }
    }
}
