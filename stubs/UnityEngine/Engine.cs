// Stand-in for the Unity player loop: not the engine.
// Keeps the live objects, calls the script messages in Unity's order, runs frames, coroutines,
// Invoke timers and deferred destruction. The host (example/, tests/) drives it with Frame/Run.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public static class Engine
    {
        internal enum Phase { Fixed, Update, EndOfFrame }
        internal sealed class PendingInvoke
        {
            public readonly MonoBehaviour target; public readonly string method; public float due; public readonly float repeat;
            public PendingInvoke(MonoBehaviour t, string m, float due, float repeat) { target = t; method = m; this.due = due; this.repeat = repeat; }
        }

        internal static readonly object NextFrame = new object();
        internal static int currentSceneHandle = 1;
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
        static readonly List<(Object obj, float due)> destroyQueue = new List<(Object, float)>();
        static int deferDepth;
        static readonly List<Component> deferred = new List<Component>();
        static float fixedAccumulator;

        /// <summary>Seconds of game time one Frame() call advances by default.</summary>
        public static float frameTime = 1f / 60f;
        /// <summary>Raised when a GameObject's own active flag changes (the host prints panels shown and hidden).</summary>
        public static event Action<GameObject, bool> ActiveChanged;
        /// <summary>Raised after each frame.</summary>
        public static event Action FrameEnded;

        internal static void RaiseActiveChanged(GameObject go, bool value) => ActiveChanged?.Invoke(go, value);

        public static IEnumerable<GameObject> AllObjects() => objects.Where(o => !o.destroyed).ToList();
        public static IEnumerable<GameObject> RootObjects() => objects.Where(o => !o.destroyed && o.transform.parent == null).ToList();
        internal static void Register(GameObject go) => objects.Add(go);
        internal static int RootIndex(GameObject go) => RootObjects().ToList().IndexOf(go);

        // ----- lifecycle -----
        /// <summary>Holds Awake/OnEnable of new components until EndDeferred, as a scene or prefab is set up first.</summary>
        public static void BeginDeferred() => deferDepth++;
        public static void EndDeferred()
        {
            if (--deferDepth > 0) return;
            var list = deferred.ToList(); deferred.Clear();
            foreach (var c in list) if (!c.destroyed && c.gameObject.activeInHierarchy) Awaken(c);
        }

        internal static void ComponentAdded(Component c)
        {
            if (c is MonoBehaviour mb) { behaviours.Add(mb); if (c.GetType().Assembly != standIn) InitSerialized(c, 0); }
            if (deferDepth > 0) { deferred.Add(c); return; }
            if (c.gameObject.activeInHierarchy) Awaken(c);
        }

        static void Awaken(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb.destroyed) return;
            if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
            if (mb.enabled && !mb.enableCalled && mb.isActiveAndEnabled) { mb.enableCalled = true; Call(mb, "OnEnable"); }
        }

        static void Disable(MonoBehaviour mb, bool stopRoutines)
        {
            if (mb.enableCalled) { mb.enableCalled = false; Call(mb, "OnDisable"); }
            if (stopRoutines) mb.StopAllCoroutines();
        }

        static IEnumerable<Component> Subtree(GameObject go, bool skipInactiveChildren)
        {
            foreach (var c in go.components.ToList()) yield return c;
            foreach (var ch in go.transform.children.ToList())
                if (!skipInactiveChildren || ch.gameObject.activeSelf)
                    foreach (var c in Subtree(ch.gameObject, skipInactiveChildren)) yield return c;
        }

        internal static void HierarchyActivationChanged(GameObject go, bool active)
        {
            foreach (var c in Subtree(go, true).ToList())
            {
                if (active) { if (deferDepth > 0) { if (!deferred.Contains(c)) deferred.Add(c); } else Awaken(c); }
                else if (c is MonoBehaviour mb) Disable(mb, true);
                else if (c is Animator a) a.ResetState();
            }
        }

        internal static void EnabledChanged(Behaviour b, bool value)
        {
            if (b is Animator a && !value) a.ResetState();
            if (!(b is MonoBehaviour mb) || !mb.gameObject.activeInHierarchy || deferDepth > 0 && !mb.awoken) return;
            if (value) Awaken(mb); else Disable(mb, false);
        }

        /// <summary>Fills the null serialized fields as Unity's serializer does: "" for strings, empty arrays
        /// and lists, and a new instance of each serializable class (UnityEvents included).</summary>
        static void InitSerialized(object obj, int depth)
        {
            for (Type t = obj.GetType(); t != null && t.Assembly != standIn && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!Serialized(f) || f.GetValue(obj) != null) continue;
                    Type ft = f.FieldType;
                    object v = null;
                    if (ft == typeof(string)) v = "";
                    else if (ft.IsArray) v = Array.CreateInstance(ft.GetElementType(), 0);
                    else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) v = Activator.CreateInstance(ft);
                    else if (depth < 7 && ft.IsClass && !ft.IsAbstract && !typeof(Object).IsAssignableFrom(ft) && ft.IsSerializable && ft.GetConstructor(Type.EmptyTypes) != null)
                    {
                        v = Activator.CreateInstance(ft);
                        InitSerialized(v, depth + 1);
                    }
                    if (v != null) f.SetValue(obj, v);
                }
        }

        // ----- messages -----
        static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();
        static MethodInfo FindMethod(Type type, string name)
        {
            if (methodCache.TryGetValue((type, name), out var m)) return m;
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(flags).FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
            return methodCache[(type, name)] = m;
        }

        internal static object Invoke(MonoBehaviour mb, string name, object arg, out bool found)
        {
            var m = FindMethod(mb.GetType(), name);
            found = m != null;
            if (m == null) return null;
            try { return m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg }); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
        }

        /// <summary>Calls a message on a script; an IEnumerator result starts as a coroutine, as Unity does for Start and the like.</summary>
        internal static bool Call(MonoBehaviour mb, string name, object arg = null)
        {
            var result = Invoke(mb, name, arg, out bool found);
            // Any message may become a coroutine here, Awake and Update included; Unity rejects
            // those with a script error and starts coroutines only for messages such as Start.
            if (result is IEnumerator e && mb.gameObject.activeInHierarchy) mb.StartCoroutine(e);
            return found;
        }

        // ----- frames -----
        public static void Frame() => Frame(frameTime);
        public static void Frame(float dt)
        {
            Time.BeginFrame(dt);
            SceneManagement.SceneManager.ProcessPending();
            InputSystem.InputSystem.FrameUpdate();

            // Nothing caps the step as Unity's Time.maximumDeltaTime does, so a long frame runs
            // every fixed step it covers: with a fixed step of 0.02 and time scale 1, Frame(1f)
            // runs 50 FixedUpdate steps.
            fixedAccumulator += dt * Time.timeScale;
            while (fixedAccumulator >= Time.fixedDeltaTime)
            {
                fixedAccumulator -= Time.fixedDeltaTime;
                RunStarts();
                Time.inFixedStep = true;
                Time.fixedTime += Time.fixedDeltaTime;
                foreach (var mb in behaviours.ToList()) if (!mb.startPending && mb.isActiveAndEnabled) Call(mb, "FixedUpdate");
                Physics2D.Step(Time.fixedDeltaTime);
                Time.inFixedStep = false;
                ResumeCoroutines(Phase.Fixed);
            }

            RunStarts();
            foreach (var mb in behaviours.ToList()) if (!mb.startPending && mb.isActiveAndEnabled) Call(mb, "Update");
            RunInvokes();
            ResumeCoroutines(Phase.Update);
            Animator.UpdateAll(Time.deltaTime);
            foreach (var mb in behaviours.ToList()) if (!mb.startPending && mb.isActiveAndEnabled) Call(mb, "LateUpdate");
            ResumeCoroutines(Phase.EndOfFrame);
            ProcessDestroyQueue();
            FrameEnded?.Invoke();
        }

        /// <summary>Runs frames until the given seconds of real (unscaled) time have passed.</summary>
        public static void Run(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Round(seconds / frameTime));
            for (int i = 0; i < frames; i++) Frame();
        }

        static void RunStarts()
        {
            foreach (var mb in behaviours.ToList())
                if (mb.startPending && mb.isActiveAndEnabled) { mb.startPending = false; Call(mb, "Start"); }
        }

        static void RunInvokes()
        {
            foreach (var inv in invokes.ToList())
            {
                if (inv.due > Time.time || !invokes.Contains(inv)) continue;
                if (inv.target.destroyed) { invokes.Remove(inv); continue; }
                if (inv.repeat > 0) inv.due += inv.repeat; else invokes.Remove(inv);
                // A due method that takes one parameter is still called, with null, whereas
                // Unity's Invoke calls only parameterless methods.
                Invoke(inv.target, inv.method, null, out _);
            }
        }

        static void ResumeCoroutines(Phase phase)
        {
            coroutines.RemoveAll(c => c.done);
            foreach (var co in coroutines.ToList())
                if (!co.done && !co.owner.destroyed && co.Ready(phase)) co.Step();
        }

        // ----- destruction -----
        internal static void ScheduleDestroy(Object obj, float delay) => destroyQueue.Add((obj, Time.time + delay));

        static void ProcessDestroyQueue()
        {
            foreach (var entry in destroyQueue.ToList())
            {
                if (entry.due > Time.time) continue;
                destroyQueue.Remove(entry);
                if (!entry.obj.destroyed) DestroyNow(entry.obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            switch (obj)
            {
                case GameObject go:
                    foreach (var c in Subtree(go, false).ToList())
                        if (c is MonoBehaviour mb && mb.enableCalled) Disable(mb, true);
                    foreach (var c in Subtree(go, false).ToList()) DestroyComponent(c);
                    go.transform.parentT?.children.Remove(go.transform);
                    MarkDestroyed(go);
                    break;
                case Transform _:
                    Debug.LogError("Destroying the transform component is not permitted.");
                    break;
                case Component c:
                    if (c is MonoBehaviour m && m.enableCalled) Disable(m, true);
                    DestroyComponent(c);
                    c.gameObject.components.Remove(c);
                    break;
                default:
                    obj.destroyed = true;
                    break;
            }
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb)
            {
                mb.StopAllCoroutines();
                invokes.RemoveAll(i => i.target == mb);
                if (mb.awoken) Call(mb, "OnDestroy");
                behaviours.Remove(mb);
            }
            c.destroyed = true;
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            objects.Remove(go);
            foreach (var ch in go.transform.children.ToList()) MarkDestroyed(ch.gameObject);
        }

        /// <summary>Destroys every object not kept with DontDestroyOnLoad (a scene change).</summary>
        internal static void UnloadScene()
        {
            foreach (var go in RootObjects().Where(g => !g.persistent).ToList()) DestroyNow(go);
            destroyQueue.RemoveAll(e => e.obj.destroyed);
        }

        /// <summary>Destroys everything and resets the clock, for a fresh start (tests).</summary>
        public static void Reset()
        {
            foreach (var go in RootObjects().ToList()) DestroyNow(go);
            objects.Clear(); behaviours.Clear(); coroutines.Clear(); invokes.Clear(); destroyQueue.Clear(); deferred.Clear();
            deferDepth = 0; fixedAccumulator = 0;
            Time.Reset();
            SceneManagement.SceneManager.Reset();
            Application.ResetQuit();
            InputSystem.InputSystem.Reset();
        }

        // ----- Instantiate -----
        internal static T Clone<T>(T original, Transform parent, Vector3? position, Quaternion? rotation) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null) throw new ArgumentException("Instantiate needs a GameObject or Component");
            var map = new Dictionary<Object, Object>();
            BeginDeferred();
            GameObject copy;
            try
            {
                copy = CloneTree(source, map);
                copy.name = source.name + "(Clone)";
                foreach (var pair in map.ToList())
                    if (pair.Key is Component c && !(c is Transform)) CopyFields(c, (Component)pair.Value, map);
                if (parent != null) copy.transform.SetParent(parent, false);
                if (position.HasValue) copy.transform.position = position.Value;
                if (rotation.HasValue) copy.transform.rotation = rotation.Value;
            }
            finally { EndDeferred(); }
            return (T)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, src.transform is RectTransform ? new[] { typeof(RectTransform) } : null);
            go.activeSelfFlag = src.activeSelfFlag; go.tag = src.tag; go.layer = src.layer;
            var t = go.transform; var st = src.transform;
            t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
            if (st is RectTransform srt && t is RectTransform rt) CopyFields(srt, rt, map, typeof(RectTransform));
            map[src] = go; map[st] = t;
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                go.components.Add(nc); nc.Attach(go);
                map[c] = nc;
                ComponentAdded(nc);
            }
            foreach (var ch in st.children)
            {
                var cc = CloneTree(ch.gameObject, map);
                cc.transform.parentT = t; t.children.Add(cc.transform);
            }
            return go;
        }

        static readonly Assembly standIn = typeof(Engine).Assembly;
        static bool Serialized(FieldInfo f) =>
            !f.IsNotSerialized && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsDefined(typeof(CompilerGeneratedAttribute));

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, Type only = null)
        {
            for (Type t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                if (only != null && t != only) continue;
                bool engineType = t.Assembly == standIn;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || (!engineType && !Serialized(f))) continue;
                    if (TryClone(f.GetValue(src), map, out object v)) f.SetValue(dst, v);
                }
            }
            if (src is Behaviour sb && dst is Behaviour db && only == null) db.enabled = sb.enabled;
        }

        static bool TryClone(object v, Dictionary<Object, Object> map, out object result)
        {
            result = v;
            if (v == null || v is string) return true;
            if (v is Object uo) { if (map.TryGetValue(uo, out var m)) result = m; return true; }
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum) return true;
            if (v is Coroutine) { result = null; return true; }
            // Unity's serializer keeps no delegate fields, so a Unity clone gets only what its
            // initializers make; here a serialized delegate field is copied, each call aimed at a
            // cloned object being retargeted to its copy.
            if (v is Delegate d)
            {
                result = Delegate.Combine(d.GetInvocationList().Select(x =>
                    x.Target is Object o && map.TryGetValue(o, out var nt) ? Delegate.CreateDelegate(x.GetType(), nt, x.Method) : x).ToArray());
                return true;
            }
            if (v is Array a)
            {
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) if (TryClone(a.GetValue(i), map, out var e)) na.SetValue(e, i);
                result = na; return true;
            }
            if (v is IList list && t.IsGenericType)
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var e in list) { TryClone(e, map, out var ne); nl.Add(ne); }
                result = nl; return true;
            }
            // Unity does not serialize dictionaries, so its clones keep only their initializer's
            // entries; here the entries are copied, values cloned and keys shared.
            if (v is IDictionary dict && t.IsGenericType)
            {
                var nd = (IDictionary)Activator.CreateInstance(t);
                foreach (DictionaryEntry e in dict) { TryClone(e.Value, map, out var ne); nd[e.Key] = ne; }
                result = nd; return true;
            }
            // A struct from a script assembly is copied even without [Serializable], which Unity's
            // serializer would skip; a reference type without it is left as the constructor made
            // it.
            if (t.Assembly != standIn && !t.IsSerializable) return t.IsValueType;
            if (t.Namespace != null && t.Namespace.StartsWith("System")) return true;
            object copy = t.IsValueType ? v : RuntimeHelpers.GetUninitializedObject(t);
            if (!t.IsValueType)
                for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
                    foreach (var f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (TryClone(f.GetValue(v), map, out var fv)) f.SetValue(copy, fv);
            result = copy;
            return true;
        }
    }
}
