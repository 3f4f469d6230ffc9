// Stand-in for Unity's player loop: object registry, lifecycle messages, coroutines, invokes, destroy, Instantiate copies, scene loads.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine {

    internal static class Engine {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly List<Component> deferred = new List<Component>();
        internal static readonly ConcurrentQueue<Action> posted = new ConcurrentQueue<Action>();
        internal static readonly List<KeyValuePair<int, Action>> later = new List<KeyValuePair<int, Action>>();
        internal static readonly List<WWW> pendingWww = new List<WWW>();

        internal static int building;           // > 0 while a scene's build action runs
        internal static int frame;              // current (or last run) frame number
        internal static bool inFrame, inEndPhase;
        internal static bool quitRequested, quitDone;

        // Clock: real time since Reset plus what the host advanced.
        internal static Stopwatch clock = Stopwatch.StartNew();
        internal static double offset;
        internal static double frameTime, deltaTime;
        internal static double Now { get { return clock.Elapsed.TotalSeconds + offset; } }

        internal class InvokeEntry {
            public MonoBehaviour owner; public string method; public double due; public float rate; public bool cancelled;
        }

        internal static void ResetAll() {
            foreach (GameObject g in objects.ToArray()) {
                g.destroyed = true;
                foreach (Component c in g.components) { c.destroyed = true; c.live = false; }
            }
            objects.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear();
            destroyQueue.Clear(); deferred.Clear(); later.Clear();
            while (posted.TryDequeue(out _)) { }
            lock (pendingWww) pendingWww.Clear();
            building = 0; frame = 0; inFrame = inEndPhase = false; quitRequested = quitDone = false;
            clock = Stopwatch.StartNew(); offset = 0; frameTime = 0; deltaTime = 0;
            methodCache.Clear();
        }

        // ---------- registry ----------
        internal static void Register(GameObject g) { objects.Add(g); }

        internal static IEnumerable<GameObject> LiveObjects() {
            foreach (GameObject g in objects.ToArray()) if (!g.destroyed) yield return g;
        }


        internal static IEnumerable<Object> FindAll(Type type) {
            foreach (GameObject g in LiveObjects()) {
                if (!g.activeInHierarchy) continue;
                // Asked for type Object, this stub yields only the active GameObjects and none of
                // their components. In Unity, a search by type Object also returns components,
                // since they are Objects too.
                if (type == typeof(GameObject) || type == typeof(Object)) { yield return g; continue; }
                foreach (Component c in g.components.ToArray()) if (!c.destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        internal static IEnumerable<T> InChildren<T>(GameObject g, bool includeInactive) {
            if (!includeInactive && !g.activeInHierarchy) yield break;
            foreach (Component c in g.components.ToArray()) if (c is T t) yield return t;
            foreach (Transform child in g.transform.children.ToArray())
                foreach (T t in InChildren<T>(child.gameObject, includeInactive)) yield return t;
        }

        static void Tree(GameObject g, List<GameObject> into) {
            into.Add(g);
            foreach (Transform c in g.transform.children) Tree(c.gameObject, into);
        }
        internal static List<GameObject> Tree(GameObject g) { var l = new List<GameObject>(); Tree(g, l); return l; }

        // ---------- components and lifecycle ----------
        internal static Component AddComponent(GameObject g, Type type, bool holdAwake) {
            if (type == typeof(Transform) || type == typeof(RectTransform)) return g.transform;
            if (type.IsAbstract || !typeof(Component).IsAssignableFrom(type)) throw new ArgumentException("Cannot add component of type " + type);
            var c = (Component)Activator.CreateInstance(type, true);
            AttachComponent(g, c, holdAwake);
            return c;
        }

        internal static void AttachComponent(GameObject g, Component c, bool holdAwake) {
            c.owner = g;
            g.components.Add(c);
            if (c is MonoBehaviour mb) behaviours.Add(mb);
            if (building > 0) { c.deferred = true; deferred.Add(c); }
            else if (!holdAwake) Refresh(c);
        }

        internal static void RefreshTree(GameObject g) {
            foreach (GameObject o in Tree(g)) {
                foreach (Component c in o.components.ToArray()) Refresh(c);
                if (!o.activeInHierarchy)
                    foreach (Component c in o.components) if (c is MonoBehaviour mb) StopCoroutines(mb);
            }
        }

        // Brings a component's Awake / OnEnable / OnDisable up to date with its object's state.
        internal static void Refresh(Component c) {
            if (c.destroyed || c.deferred || c.owner == null) return;
            if (!c.awakened) {
                if (!c.owner.activeInHierarchy) return;
                c.awakened = true;
                Call(c, "Awake");
                if (c.destroyed) return;
            }
            bool shouldLive = c.IsEnabled && c.owner.activeInHierarchy;
            if (shouldLive && !c.live) {
                c.live = true;
                Call(c, "OnEnable");
            } else if (!shouldLive && c.live) {
                c.live = false;
                Call(c, "OnDisable");
            }
        }

        // Objects made during a scene build wake up together once it returns, in creation order.
        internal static void WakeDeferred() {
            var list = deferred.ToArray();
            deferred.Clear();
            foreach (Component c in list) c.deferred = false;
            foreach (Component c in list) Refresh(c);
        }

        static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();

        // Finds a method by name as Unity's messages do: any access, declared on the type or a base;
        // with an argument a one-parameter overload that takes it is preferred, else the parameterless one.
        internal static MethodInfo FindMethod(Type type, string name, object arg) {
            string key = type.FullName + "|" + name + "|" + (arg == null ? "" : arg.GetType().FullName);
            lock (methodCache) {
                if (methodCache.TryGetValue(key, out MethodInfo cached)) return cached;
                MethodInfo found = null;
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType) {
                    MethodInfo zero = null, one = null;
                    foreach (MethodInfo m in t.GetMethods(flags)) {
                        if (m.Name != name || m.IsGenericMethodDefinition) continue;
                        var ps = m.GetParameters();
                        if (ps.Length == 0) zero = m;
                        else if (ps.Length == 1 && (arg != null ? ps[0].ParameterType.IsInstanceOfType(arg) : !ps[0].ParameterType.IsValueType)) one = m;
                    }
                    found = arg != null ? (one ?? zero) : (zero ?? one);
                }
                methodCache[key] = found;
                return found;
            }
        }

        internal static object Call(Component c, string name, object arg = null) {
            if (!(c is MonoBehaviour)) return null;
            MethodInfo m = FindMethod(c.GetType(), name, arg);
            if (m == null) return null;
            try {
                object r = m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg });
                // Awake and OnEnable that return an IEnumerator are also started as coroutines in
                // this stub, unlike Unity, where of these three only Start can run as a coroutine.
                if (r is IEnumerator e && (name == "Start" || name == "Awake" || name == "OnEnable")) StartCoroutine((MonoBehaviour)c, e);
                return r;
            } catch (TargetInvocationException e) {
                LogException(e.InnerException ?? e);
                return null;
            }
        }

        internal static void LogException(Exception e) {
            Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
        }

        internal static void SendMessage(GameObject g, string name, object value) {
            bool received = false;
            foreach (Component c in g.components.ToArray()) {
                if (!(c is MonoBehaviour) || c.destroyed) continue;
                MethodInfo m = FindMethod(c.GetType(), name, value);
                if (m == null) continue;
                received = true;
                try {
                    m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { value });
                } catch (TargetInvocationException e) {
                    LogException(e.InnerException ?? e);
                }
            }
            if (!received)
                Debug.LogError("SendMessage " + name + " has no receiver!");
        }

        // ---------- destroy ----------
        internal static void Destroy(Object o) {
            if ((object)o == null || o.destroyed) return;
            if (o.destroyQueued) return;
            o.destroyQueued = true;
            destroyQueue.Add(o);
        }

        internal static void DestroyNow(Object o) {
            if ((object)o == null || o.destroyed) return;
            if (o is GameObject g) DestroyTree(g);
            else if (o is Transform tr) Debug.LogError("Destroying the transform component is not allowed: " + tr.name);
            else if (o is Component c) DestroyComponents(new List<Component> { c });
            else o.destroyed = true;
        }

        static void DestroyTree(GameObject g) {
            var tree = Tree(g);
            var comps = new List<Component>();
            foreach (GameObject o in tree) comps.AddRange(o.components);
            DestroyComponents(comps);
            foreach (GameObject o in tree) o.destroyed = true;
            if (g.transform.parentValue != null) g.transform.parentValue.children.Remove(g.transform);
            g.transform.parentValue = null;
        }

        static void DestroyComponents(List<Component> comps) {
            foreach (Component c in comps) {
                if (c.destroyed || !c.live) continue;
                c.live = false;
                Call(c, "OnDisable");
            }
            foreach (Component c in comps) {
                if (c.destroyed) continue;
                c.destroyed = true;
                if (c.awakened) Call(c, "OnDestroy");
                if (c is MonoBehaviour mb) { StopCoroutines(mb); CancelInvokes(mb); }
                if (!(c is Transform)) c.owner.components.Remove(c);
            }
        }

        static void ProcessDestroys() {
            while (destroyQueue.Count > 0) {
                var list = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (Object o in list) DestroyNow(o);
            }
        }

        internal static void Keep(Object target) {
            GameObject g = target as GameObject ?? (target as Component)?.gameObject;
            if (g == null) return;
            if (g.transform.parentValue != null) {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            g.keep = true;
        }

        // ---------- Instantiate ----------
        internal static Object Clone(Object original) {
            if (IsNullRef(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null) return CloneAsset(original);
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var pairs = new List<KeyValuePair<Component, Component>>();
            building++;    // hold Awake until every field is copied
            GameObject copy;
            try {
                copy = CopyObject(src, map, pairs);
                copy.name = src.name + "(Clone)";
                if (src.prefab) copy.activeSelfValue = src.copyActive;
                foreach (var p in pairs) CopyFields(p.Value, p.Key, map);
            } finally { building--; }
            foreach (var p in pairs) deferred.Remove(p.Value);
            if (building > 0) {
                foreach (var p in pairs) { p.Value.deferred = true; deferred.Add(p.Value); }
            } else {
                foreach (var p in pairs) p.Value.deferred = false;
                foreach (var p in pairs) Refresh(p.Value);
            }
            return original is GameObject ? copy : (Object)map[original];
        }

        static bool IsNullRef(Object o) { return (object)o == null || o.destroyed; }

        static GameObject CopyObject(GameObject src, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> made) {
            var g = new GameObject(src.name);
            g.activeSelfValue = src.activeSelfValue;
            map[src] = g;
            map[src.transform] = g.transform;
            made.Add(new KeyValuePair<Component, Component>(src.transform, g.transform));
            foreach (Component c in src.components) {
                if (c is Transform || c.destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                AttachComponent(g, nc, true);
                map[c] = nc;
                made.Add(new KeyValuePair<Component, Component>(c, nc));
            }
            foreach (Transform child in src.transform.children) {
                GameObject cc = CopyObject(child.gameObject, map, made);
                cc.transform.parentValue = g.transform;
                g.transform.children.Add(cc.transform);
            }
            return g;
        }

        static Object CloneAsset(Object original) {
            var copy = (Object)Activator.CreateInstance(original.GetType(), true);
            CopyFields(copy, original, new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
            copy.name = original.name + "(Clone)";
            return copy;
        }

        // Copies the fields Unity would serialize (public or [SerializeField], not static/readonly/[NonSerialized]),
        // remapping references to objects inside the copied hierarchy.
        static void CopyFields(object to, object from, Dictionary<object, object> map, int depth = 0) {
            for (Type t = from.GetType(); t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType) {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
                    if (!IsSerialized(f)) continue;
                    f.SetValue(to, CopyValue(f.GetValue(from), f.FieldType, map, depth));
                }
            }
        }

        static bool IsSerialized(FieldInfo f) {
            if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false)) return false;
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) return false;
            return IsSerializableType(f.FieldType);
        }

        internal static bool IsPlainSerializableClass(Type t) {
            return t.IsClass && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t) && !typeof(Object).IsAssignableFrom(t)
                && t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly && !(t.Namespace ?? "").StartsWith("System")
                && !t.IsGenericTypeDefinition;
        }

        static bool IsPlainStruct(Type t) {
            return t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly != typeof(object).Assembly && !(t.Namespace ?? "").StartsWith("System");
        }

        static bool IsSerializableType(Type t) {
            // Here every value type counts as serialized, so a public field holding a struct
            // without [Serializable] keeps its value in an Instantiate copy. Unity does not
            // serialize such a struct, so that field's value would not be carried over to the
            // copy.
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializableType(t.GetGenericArguments()[0]);
            return IsPlainSerializableClass(t);
        }

        static object CopyValue(object v, Type type, Dictionary<object, object> map, int depth) {
            if (v == null) return null;
            if (v is Object uo) return map.TryGetValue(uo, out object m) ? m : v;
            Type vt = v.GetType();
            if (v is string || vt.IsPrimitive || vt.IsEnum) return v;
            if (vt.IsValueType) {
                // [Serializable] structs of the app may hold references into the hierarchy.
                if (vt.Assembly == typeof(Engine).Assembly || !IsPlainStruct(vt)) return v;
                object s = Activator.CreateInstance(vt);
                CopyFields(s, v, map, depth + 1);
                return s;
            }
            if (v is Array arr) {
                Type et = vt.GetElementType();
                Array na = Array.CreateInstance(et, arr.Length);
                for (int i = 0; i < arr.Length; i++) na.SetValue(CopyValue(arr.GetValue(i), et, map, depth), i);
                return na;
            }
            if (v is IList list && vt.IsGenericType && vt.GetGenericTypeDefinition() == typeof(List<>)) {
                Type et = vt.GetGenericArguments()[0];
                var nl = (IList)Activator.CreateInstance(vt);
                foreach (object o in list) nl.Add(CopyValue(o, et, map, depth));
                return nl;
            }
            if (v is Events.UnityEventBase ev) return ev.CopyFor(map);
            if (depth >= 10 || !IsPlainSerializableClass(vt)) return null;
            object n = Activator.CreateInstance(vt, true);
            CopyFields(n, v, map, depth + 1);
            return n;
        }

        // ---------- coroutines ----------
        const int WaitFrame = 0, WaitTime = 1, WaitEnd = 2, WaitWww = 3, WaitChild = 4, WaitCustom = 5;

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine) {
            if (routine == null) return null;
            if (owner.destroyed || !owner.gameObject.activeInHierarchy) {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, routine = routine };
            coroutines.Add(co);
            Step(co);
            return co;
        }

        static void Step(Coroutine co) {
            while (!co.done) {
                bool more;
                try {
                    more = co.routine.MoveNext();
                } catch (Exception e) {
                    LogException(e);
                    more = false;
                }
                if (co.done) return;
                if (!more) { co.done = true; return; }
                if (SetWait(co, co.routine.Current)) return;
            }
        }

        // Returns false when the yielded value is already satisfied (the coroutine goes on at once).
        static bool SetWait(Coroutine co, object y) {
            co.resumeFrame = frame + 1;
            co.child = null; co.www = null; co.custom = null;
            switch (y) {
                case WaitForSeconds w:
                    co.waitKind = WaitTime; co.deadline = frameTime + w.seconds; return true;
                case WaitForEndOfFrame _:
                    co.waitKind = WaitEnd; co.resumeFrame = inFrame && !inEndPhase ? frame : frame + 1; return true;
                case WWW www:
                    co.waitKind = WaitWww; co.www = www; return true;
                case CustomYieldInstruction cy:
                    co.waitKind = WaitCustom; co.custom = cy; return true;
                case Coroutine c:
                    if (c.done) return false;
                    co.waitKind = WaitChild; co.child = c; return true;
                case IEnumerator e:
                    Coroutine child = StartCoroutine(co.owner, e);
                    if (child == null || child.done) return false;
                    co.waitKind = WaitChild; co.child = child; return true;
                default:
                    co.waitKind = WaitFrame; return true;
            }
        }

        static bool Ready(Coroutine co) {
            switch (co.waitKind) {
                case WaitTime: return frame >= co.resumeFrame && frameTime >= co.deadline;
                case WaitEnd: return false;
                case WaitWww: return co.www.isDone;
                case WaitChild: return co.child.done;
                case WaitCustom: return frame >= co.resumeFrame && !co.custom.keepWaiting;
                default: return frame >= co.resumeFrame;
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner) {
            foreach (Coroutine co in coroutines.ToArray())
                if (co.owner == (object)owner && !co.done) co.done = true;
        }

        // ---------- invokes ----------
        internal static void AddInvoke(MonoBehaviour owner, string method, float time, float rate) {
            invokes.Add(new InvokeEntry { owner = owner, method = method, due = frameTime + time, rate = rate });
        }
        internal static void CancelInvokes(MonoBehaviour owner) {
            foreach (InvokeEntry e in invokes) if (e.owner == (object)owner) e.cancelled = true;
        }

        // ---------- frames ----------
        internal static void RunFrame() {
            frame++;
            inFrame = true;
            double now = Now;
            deltaTime = frame == 1 ? 1.0 / 30 : Math.Max(0.0, now - frameTime);
            frameTime = now;
            Input.BeginFrame();
            try {
                lock (pendingWww) {
                    foreach (WWW w in pendingWww) w.Poll();
                    pendingWww.RemoveAll(w => w.isDone);
                }
                int n = posted.Count;
                for (int i = 0; i < n && posted.TryDequeue(out Action a); i++) Safe(a);
                List<Action> dueNow = new List<Action>();
                lock (later) {
                    for (int i = 0; i < later.Count; i++)
                        if (later[i].Key <= frame) { dueNow.Add(later[i].Value); later.RemoveAt(i); i--; }
                }
                foreach (Action a in dueNow) Safe(a);
                // A load asked between frames: the destroys asked with it go first, as at a frame's end.
                if (SceneManager.pending != null) { ProcessDestroys(); SceneManager.LoadPending(); }

                foreach (MonoBehaviour b in behaviours.ToArray()) {
                    if (b.live && !b.started && !b.destroyed) { b.started = true; Call(b, "Start"); }
                }
                foreach (MonoBehaviour b in behaviours.ToArray()) {
                    if (b.live && b.started && !b.destroyed) Call(b, "Update");
                }
                foreach (InvokeEntry e in invokes.ToArray()) {
                    if (e.cancelled || e.due > frameTime) continue;
                    if (e.owner.destroyed) { e.cancelled = true; continue; }
                    if (e.rate >= 0f) e.due = frameTime + Math.Max(e.rate, 0.0001f); else e.cancelled = true;
                    MethodInfo m = FindMethod(e.owner.GetType(), e.method, null);
                    if (m == null) { Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.method + " couldn't be called."); continue; }
                    try { m.Invoke(e.owner, null); } catch (TargetInvocationException x) { LogException(x.InnerException ?? x); }
                }
                invokes.RemoveAll(e => e.cancelled);
                foreach (Coroutine co in coroutines.ToArray()) {
                    if (!co.done && co.waitKind != WaitEnd && Ready(co)) Step(co);
                }

                inEndPhase = true;
                foreach (Coroutine co in coroutines.ToArray()) {
                    if (!co.done && co.waitKind == WaitEnd && frame >= co.resumeFrame) Step(co);
                }
                ProcessDestroys();
                if (SceneManager.pending != null) SceneManager.LoadPending();
                if (quitRequested && !quitDone) {
                    quitDone = true;
                    foreach (MonoBehaviour b in behaviours.ToArray()) if (!b.destroyed && b.awakened) Call(b, "OnApplicationQuit");
                }
                coroutines.RemoveAll(c => c.done);
                objects.RemoveAll(g => g.destroyed);
                behaviours.RemoveAll(b => b.destroyed);
            } finally {
                inFrame = inEndPhase = false;
            }
        }

        internal static void Safe(Action a) {
            try { a(); } catch (Exception e) { LogException(e is TargetInvocationException t && t.InnerException != null ? t.InnerException : e); }
        }

        internal static void Broadcast(string message, bool value) {
            foreach (MonoBehaviour b in behaviours.ToArray())
                if (b.live && !b.destroyed) Call(b, message, value);
        }
    }
}
