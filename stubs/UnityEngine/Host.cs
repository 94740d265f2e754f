// Stand-in for the Unity 4 engine API (UnityEngine): the engine loop (frames, messages, coroutines, scene loads) and EngineHost, the Player's and tests' hooks.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class EngineHost
    {
        // Device side of AndroidJavaClass.CallStatic: (className, method, args) -> result.
        public static Func<string, string, object[], object> AndroidStaticCall { get; set; }

        public static void RegisterScene(string name, Action build) => EngineCore.RegisterScene(name, build);

        public static void Step() => EngineCore.Step();

        public static void Run(int frames)
        {
            for (int i = 0; i < frames; i++) EngineCore.Step();
        }

        public static bool RunUntil(Func<bool> done, int maxFrames)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (done()) return true;
                EngineCore.Step();
            }
            return done();
        }

        public static void Reset() => EngineCore.Reset();

        // Thread-safe: runs a on the main thread at the start of the next frame.
        public static void Post(Action a)
        {
            if (a != null) EngineCore.posted.Enqueue(a);
        }

        public static string DataFolder => EngineCore.DataFolder;
        public static void SetDataFolder(string path) => EngineCore.SetDataFolder(path);

        public static void SendApplicationPause(bool paused) => EngineCore.Broadcast("OnApplicationPause", paused);

        // IMGUI: a control the last OnGUI pass drew ("[Button] Next", "[Toggle x] PlayerAI", "[Slider 1] 0.5",
        // "[Grid VS] STORY|VS", "[Field] abc", "[Label] text").
        public sealed class GuiControl
        {
            public readonly string Kind, Text, Value;
            internal GuiControl(string kind, string text, string value) { Kind = kind; Text = text; Value = value; }
            public override string ToString() => "[" + Kind + (Value != null ? " " + Value : "") + "] " + Text;
        }

        public static IReadOnlyList<GuiControl> GuiControls => GuiPass.shown;

        // Queues a touch for the next OnGUI pass: "click LABEL", "toggle LABEL", "slide N VALUE" (the Nth slider),
        // "pick ENTRY" (a grid entry), "type TEXT" (the first text field). Null for other lines, "" once queued,
        // else what the line waits for (its control drawn by the last pass).
        public static string GuiInput(string line) => GuiPass.Queue(line.Trim());

        // True from a queued touch until a pass after the one that took it.
        public static bool GuiTouchPending => GuiPass.TouchPending;
    }

    internal static class EngineCore
    {
        internal const int RandomSeed = 20140401;
        // How long a frame waits for WWW requests started in earlier frames, so runs do not depend on network speed.
        const int NetworkWaitMilliseconds = 30000;
        static readonly Assembly ours = typeof(EngineCore).Assembly;

        static readonly List<GameObject> sceneObjects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        internal static readonly List<WWW> pendingWww = new List<WWW>();
        internal static readonly ConcurrentQueue<Action> posted = new ConcurrentQueue<Action>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<string> sceneOrder = new List<string>();
        internal static string pendingLevel, loadedLevelName = "";
        static string dataFolder;

        // ---------- data folder, logging

        internal static string DataFolder => dataFolder ??= Path.Combine(Path.GetTempPath(), "unity-standin-data");

        internal static void SetDataFolder(string path)
        {
            dataFolder = Path.GetFullPath(path);
            DataSubfolder("files");
            DataSubfolder("cache");
            PlayerPrefs.Invalidate();
        }

        internal static string DataSubfolder(string name)
        {
            var p = Path.Combine(DataFolder, name);
            Directory.CreateDirectory(p);
            return p;
        }

        internal static void LogWarning(string message) => Console.Error.WriteLine("[engine] " + message);

        // Exceptions thrown by scripts are printed and the frame goes on, as in Unity.
        internal static void ReportException(string where, Exception e) =>
            Console.Error.WriteLine("[engine] exception in " + where + ": " + e);

        // ---------- scenes and frames

        internal static void RegisterScene(string name, Action build)
        {
            if (!scenes.ContainsKey(name)) sceneOrder.Add(name);
            scenes[name] = build;
        }

        // Order: posted actions, finished WWWs, pending Starts, Update, coroutines, LateUpdate, OnGUI,
        // deferred destroys, pending level load.
        internal static void Step()
        {
            Time.frames++;
            Time.elapsed += Time.deltaTime;

            int n = posted.Count;
            for (int i = 0; i < n && posted.TryDequeue(out var a); i++)
            {
                try { a(); }
                catch (Exception e) { ReportException("posted action", e); }
            }

            PollWww();

            var snap = behaviours.ToArray();
            foreach (var mb in snap)
            {
                if (mb.started || !CanRun(mb)) continue;
                mb.started = true;
                var result = Invoke(mb, MessagesOf(mb.GetType()).Start);
                if (result is IEnumerator e && !mb.destroyed) StartCoroutine(mb, e);
            }
            foreach (var mb in snap) if (mb.started && CanRun(mb)) Invoke(mb, MessagesOf(mb.GetType()).Update);
            RunRoutines();
            foreach (var mb in snap) if (mb.started && CanRun(mb)) Invoke(mb, MessagesOf(mb.GetType()).LateUpdate);
            GuiPass.Begin();
            foreach (var mb in snap) if (mb.started && CanRun(mb)) Invoke(mb, MessagesOf(mb.GetType()).OnGUI);
            GuiPass.End();

            ProcessDestroys();
            ProcessLevelLoad();
            sceneObjects.RemoveAll(o => o.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
        }

        static bool CanRun(MonoBehaviour mb) => !mb.destroyed && mb.awoken && mb.enabledFlag && mb.go != null && IsActive(mb.go);

        static void ProcessDestroys()
        {
            while (pendingDestroy.Count > 0)
            {
                var list = pendingDestroy.ToArray();
                pendingDestroy.Clear();
                foreach (var o in list) DestroyNow(o);
            }
        }

        static void ProcessLevelLoad()
        {
            if (pendingLevel == null) return;
            string name = pendingLevel;
            pendingLevel = null;
            // An unregistered level name throws here and stops the frame, where Unity only logs an
            // error that the level couldn't be loaded and carries on.
            if (!scenes.TryGetValue(name, out var build)) throw new InvalidOperationException("no scene builder for '" + name + "'");
            foreach (var o in sceneObjects.ToArray())
                if (!o.destroyed && o.tr.parentTr == null && !o.keepOnLoad) DestroyNow(o);
            ProcessDestroys();
            loadedLevelName = name;
            build?.Invoke();
            Broadcast("OnLevelWasLoaded", sceneOrder.IndexOf(name));
        }

        internal static void Broadcast(string message, object arg)
        {
            foreach (var mb in behaviours.ToArray())
            {
                if (mb.destroyed || !mb.awoken || mb.go == null || !IsActive(mb.go)) continue;
                var m = MessagesOf(mb.GetType());
                Invoke(mb, message == "OnApplicationPause" ? m.OnApplicationPause : m.OnLevelWasLoaded, arg);
            }
        }

        internal static void Reset()
        {
            foreach (var o in sceneObjects.ToArray())
                if (!o.destroyed && o.tr.parentTr == null) DestroyNow(o);
            pendingDestroy.Clear();
            sceneObjects.Clear();
            behaviours.Clear();
            routines.Clear();
            foreach (var w in pendingWww.ToArray()) w.Dispose();
            pendingWww.Clear();
            while (posted.TryDequeue(out _)) { }
            pendingLevel = null;
            loadedLevelName = "";
            Time.frames = 0;
            Time.elapsed = 0;
            Time.timeScale = 1f;
            Random.Reseed();
            GUI.enabled = true;
            GuiPass.Reset();
            RenderTexture.active = null;
            Application.targetFrameRate = -1;
            Caching.ResetSettings();
        }

        static void PollWww()
        {
            if (pendingWww.Count == 0) return;
            var snap = pendingWww.Where(w => w.startFrame < Time.frameCount).ToArray();
            var waiting = snap.Where(w => w.task != null && !w.task.IsCompleted).Select(w => (Task)w.task).ToArray();
            if (waiting.Length > 0)
            {
                // The main thread blocks here for up to NetworkWaitMilliseconds on each request
                // begun in an earlier frame. In Unity, a frame never waits on a WWW, so a slow
                // download there spans several frames.
                try { Task.WaitAll(waiting, NetworkWaitMilliseconds); }
                catch (AggregateException) { }
            }
            foreach (var w in snap)
            {
                if (w.disposed || !w.IsReadyToPublish) continue;
                pendingWww.Remove(w);
                w.Publish();
            }
        }

        // ---------- objects

        internal static void Register(GameObject go)
        {
            if (!go.isAsset) sceneObjects.Add(go);
        }

        internal static T[] FindObjectsOfType<T>() where T : Object
        {
            var list = new List<T>();
            foreach (var o in SceneObjects())
            {
                if (!IsActive(o)) continue;
                if (o is T g) list.Add(g);
                foreach (var c in o.components) if (c is T t && !c.destroyed) list.Add(t);
            }
            return list.ToArray();
        }

        internal static IEnumerable<GameObject> SceneObjects()
        {
            foreach (var o in sceneObjects.ToArray()) if (!o.destroyed) yield return o;
        }

        // activeInHierarchy: the object and all its parents active, and not a bundle template.
        internal static bool IsActive(GameObject o)
        {
            for (var t = o.tr; t != null; t = t.parentTr)
                if (t.go.isAsset || t.go.destroyed || !t.go.activeSelfFlag) return false;
            return true;
        }

        internal static bool ActiveChain(GameObject o)
        {
            for (var t = o.tr; t != null; t = t.parentTr) if (!t.go.activeSelfFlag) return false;
            return true;
        }

        internal static List<GameObject> Subtree(GameObject root)
        {
            var list = new List<GameObject>();
            void Walk(Transform t)
            {
                list.Add(t.go);
                foreach (var c in t.children.ToArray()) Walk(c);
            }
            Walk(root.tr);
            return list;
        }

        internal static Component AddComponent(GameObject go, Type type)
        {
            if (Object.IsNull(go))
            {
                LogWarning("AddComponent on a destroyed GameObject");
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(type)) return go.tr;
            if (!typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type.ContainsGenericParameters)
            {
                LogWarning("AddComponent: cannot add " + type.FullName);
                return null;
            }
            foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (rc.requiredType != null && go.GetComponent(rc.requiredType) == null) AddComponent(go, rc.requiredType);
            Component c;
            try { c = (Component)Activator.CreateInstance(type, true); }
            catch (Exception e)
            {
                ReportException(type.Name + " constructor", (e as TargetInvocationException)?.InnerException ?? e);
                return null;
            }
            c.go = go;
            go.components.Add(c);
            if (c is MonoBehaviour mb)
            {
                behaviours.Add(mb);
                if (IsActive(go)) Awaken(mb);
            }
            return c;
        }

        static void Awaken(MonoBehaviour mb)
        {
            if (mb.awoken || mb.destroyed) return;
            mb.awoken = true;
            Invoke(mb, MessagesOf(mb.GetType()).Awake);
            if (!mb.destroyed) RefreshEnabled(mb);
        }

        // Sends OnEnable/OnDisable when "enabled and active in hierarchy" changes.
        internal static void RefreshEnabled(MonoBehaviour mb)
        {
            bool should = !mb.destroyed && mb.awoken && mb.enabledFlag && mb.go != null && IsActive(mb.go);
            if (should && !mb.onEnableSent)
            {
                mb.onEnableSent = true;
                Invoke(mb, MessagesOf(mb.GetType()).OnEnable);
            }
            else if (!should && mb.onEnableSent)
            {
                mb.onEnableSent = false;
                Invoke(mb, MessagesOf(mb.GetType()).OnDisable);
            }
        }

        internal static void SetActive(GameObject go, bool value)
        {
            if (go.destroyed || go.activeSelfFlag == value) return;
            var sub = Subtree(go);
            var before = sub.Select(IsActive).ToArray();
            go.activeSelfFlag = value;
            ApplyActivation(sub, before);
        }

        // Awake/OnEnable for objects that became active, OnDisable and coroutine stop for those that did not stay.
        static void ApplyActivation(List<GameObject> sub, bool[] before)
        {
            for (int i = 0; i < sub.Count; i++)
            {
                var o = sub[i];
                if (o.destroyed) continue;
                bool now = IsActive(o);
                if (now == before[i]) continue;
                foreach (var c in o.components.ToArray())
                {
                    if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                    if (now)
                    {
                        if (!mb.awoken) Awaken(mb);
                        else RefreshEnabled(mb);
                    }
                    else
                    {
                        RefreshEnabled(mb);
                        StopRoutines(mb);
                    }
                }
            }
        }

        // Keeps the world pose, as Unity's Transform.parent setter does.
        internal static void SetParent(Transform t, Transform p)
        {
            if (ReferenceEquals(t.parentTr, p)) return;
            for (var a = p; a != null; a = a.parentTr)
                if (ReferenceEquals(a, t))
                {
                    LogWarning("cannot parent " + t.name + " under its own child");
                    return;
                }
            var wpos = t.position;
            var wrot = t.rotation;
            var wscale = t.lossyScale;
            var sub = Subtree(t.go);
            var before = sub.Select(IsActive).ToArray();
            t.parentTr?.children.Remove(t);
            t.parentTr = p;
            if (p == null)
            {
                t.lpos = wpos;
                t.lrot = wrot;
                t.lscale = wscale;
            }
            else
            {
                p.children.Add(t);
                t.lpos = p.InverseTransformPoint(wpos);
                t.lrot = Quaternion.InverseInternal(p.rotation) * wrot;
                var ps = p.lossyScale;
                t.lscale = new Vector3(Transform.Div(wscale.x, ps.x), Transform.Div(wscale.y, ps.y), Transform.Div(wscale.z, ps.z));
            }
            ApplyActivation(sub, before);
        }

        internal static void KeepOnLoad(Object target)
        {
            var go = target as GameObject ?? (target as Component)?.go;
            if (Object.IsNull(go)) return;
            var t = go.tr;
            while (t.parentTr != null) t = t.parentTr;
            t.go.keepOnLoad = true;
        }

        internal static void DestroyLater(Object o)
        {
            if (Object.IsNull(o)) return;
            foreach (var p in pendingDestroy) if (ReferenceEquals(p, o)) return;
            pendingDestroy.Add(o);
        }

        internal static void DestroyNow(Object o)
        {
            if (Object.IsNull(o)) return;
            switch (o)
            {
                case GameObject go: DestroyGameObject(go); break;
                case Transform _: LogWarning("destroying a Transform is not permitted; destroy its GameObject"); break;
                case Component c: DestroyComponent(c); break;
                case ScriptableObject so:
                    SendMessageTo(so, "OnDisable");
                    SendMessageTo(so, "OnDestroy");
                    so.destroyed = true;
                    break;
                default: o.destroyed = true; break;
            }
        }

        static void DestroyGameObject(GameObject go)
        {
            if (go.dying) return;
            var sub = Subtree(go);
            foreach (var o in sub) o.dying = true;
            foreach (var o in sub)
                foreach (var c in o.components.ToArray())
                    if (c is MonoBehaviour mb && mb.onEnableSent)
                    {
                        mb.onEnableSent = false;
                        Invoke(mb, MessagesOf(mb.GetType()).OnDisable);
                    }
            foreach (var o in sub)
                foreach (var c in o.components.ToArray())
                    if (c is MonoBehaviour mb)
                    {
                        StopRoutines(mb);
                        if (mb.awoken && !mb.destroyed) Invoke(mb, MessagesOf(mb.GetType()).OnDestroy);
                    }
            foreach (var o in sub)
            {
                foreach (var c in o.components) c.destroyed = true;
                o.destroyed = true;
            }
            go.tr.parentTr?.children.Remove(go.tr);
            go.tr.parentTr = null;
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                if (mb.onEnableSent)
                {
                    mb.onEnableSent = false;
                    Invoke(mb, MessagesOf(mb.GetType()).OnDisable);
                }
                StopRoutines(mb);
                if (mb.awoken && !mb.destroyed) Invoke(mb, MessagesOf(mb.GetType()).OnDestroy);
            }
            c.go?.components.Remove(c);
            c.destroyed = true;
        }

        // ---------- Instantiate

        internal static Object Instantiate(Object original)
        {
            if (Object.IsNull(original))
            {
                LogWarning("Instantiate: the object to instantiate is null");
                return null;
            }
            if (original is GameObject g) return CloneHierarchy(g, out _);
            if (original is Component comp)
            {
                CloneHierarchy(comp.go, out var map);
                return (Object)map[comp];
            }
            var copy = original.CloneObject();
            copy.objName = original.name + "(Clone)";
            return copy;
        }

        static GameObject CloneHierarchy(GameObject src, out Dictionary<object, object> map)
        {
            map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var created = new List<GameObject>();
            var root = CloneNode(src, null, map, created);
            root.objName = src.name + "(Clone)";
            root.tr.lpos = src.tr.position;
            root.tr.lrot = src.tr.rotation;
            foreach (var kv in map.ToArray())
                if (kv.Key is Component c && !(c is Transform) && c.GetType().Assembly != ours) CopyFields(c, (Component)kv.Value, map);
            foreach (var o in created)
            {
                sceneObjects.Add(o);
                foreach (var c in o.components) if (c is MonoBehaviour mb) behaviours.Add(mb);
            }
            foreach (var o in created)
                if (!o.destroyed && IsActive(o))
                    foreach (var c in o.components.ToArray())
                        if (c is MonoBehaviour mb && !mb.awoken) Awaken(mb);
            return root;
        }

        static GameObject CloneNode(GameObject src, GameObject parent, Dictionary<object, object> map, List<GameObject> created)
        {
            var g = new GameObject(src.objName, false) { tag = src.tag, layer = src.layer };
            g.activeSelfFlag = src.activeSelfFlag;
            g.tr.lpos = src.tr.lpos;
            g.tr.lrot = src.tr.lrot;
            g.tr.lscale = src.tr.lscale;
            map[src] = g;
            map[src.tr] = g.tr;
            created.Add(g);
            if (parent != null)
            {
                g.tr.parentTr = parent.tr;
                parent.tr.children.Add(g.tr);
            }
            foreach (var c in src.components.ToArray())
            {
                if (c is Transform || c.destroyed) continue;
                Component nc;
                try
                {
                    nc = c.GetType().Assembly == ours ? (Component)c.CloneObject() : (Component)Activator.CreateInstance(c.GetType(), true);
                }
                catch (Exception e)
                {
                    ReportException(c.GetType().Name + " constructor", (e as TargetInvocationException)?.InnerException ?? e);
                    continue;
                }
                nc.go = g;
                nc.destroyed = false;
                if (nc is Behaviour nb) nb.enabledFlag = ((Behaviour)c).enabledFlag;
                if (nc is MonoBehaviour m) m.awoken = m.started = m.onEnableSent = false;
                g.components.Add(nc);
                map[c] = nc;
            }
            foreach (var child in src.tr.children.ToArray())
                if (!child.go.destroyed) CloneNode(child.go, g, map, created);
            return g;
        }

        // Public and [SerializeField] fields of serializable types; references into the cloned
        // hierarchy point to the clones; arrays and lists are new containers, other objects shared.
        static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
        {
            for (var t = src.GetType(); t != null && t.Assembly != ours; t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
                    if (!IsSerializable(f.FieldType)) continue;
                    f.SetValue(dst, Remap(f.GetValue(src), map));
                }
        }

        static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
            if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && IsSerializable(t.GetGenericArguments()[0]);
            if (t.IsValueType) return true;
            if (t.IsInterface || t.IsAbstract || typeof(Delegate).IsAssignableFrom(t) || t.Assembly == typeof(object).Assembly) return false;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        static object Remap(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (v is Object) return map.TryGetValue(v, out var n) ? n : v;
            if (v is Array a)
            {
                var copy = (Array)a.Clone();
                if (typeof(Object).IsAssignableFrom(a.GetType().GetElementType()))
                    for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(a.GetValue(i), map), i);
                return copy;
            }
            if (v is IList list && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(v.GetType());
                foreach (var item in list) nl.Add(Remap(item, map));
                return nl;
            }
            // Any other reference value, such as an instance of a [Serializable] class, is shared
            // between source and clone here. Unity's Instantiate instead gives the clone its own
            // copy of such a field.
            return v;
        }

        // ---------- messages

        sealed class Messages
        {
            public MethodInfo Awake, Start, Update, LateUpdate, OnGUI, OnEnable, OnDisable, OnDestroy, OnApplicationPause, OnLevelWasLoaded;
        }

        static readonly Dictionary<Type, Messages> messageCache = new Dictionary<Type, Messages>();

        static Messages MessagesOf(Type t)
        {
            if (messageCache.TryGetValue(t, out var m)) return m;
            m = new Messages
            {
                Awake = FindMethod(t, "Awake", Type.EmptyTypes),
                Start = FindMethod(t, "Start", Type.EmptyTypes),
                Update = FindMethod(t, "Update", Type.EmptyTypes),
                LateUpdate = FindMethod(t, "LateUpdate", Type.EmptyTypes),
                OnGUI = FindMethod(t, "OnGUI", Type.EmptyTypes),
                OnEnable = FindMethod(t, "OnEnable", Type.EmptyTypes),
                OnDisable = FindMethod(t, "OnDisable", Type.EmptyTypes),
                OnDestroy = FindMethod(t, "OnDestroy", Type.EmptyTypes),
                OnApplicationPause = FindMethod(t, "OnApplicationPause", new[] { typeof(bool) }),
                OnLevelWasLoaded = FindMethod(t, "OnLevelWasLoaded", new[] { typeof(int) }),
            };
            messageCache[t] = m;
            return m;
        }

        // The most derived declaration, private ones of base classes included.
        static MethodInfo FindMethod(Type t, string name, Type[] parameters)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (var c = t; c != null && c.Assembly != ours; c = c.BaseType)
            {
                var m = c.GetMethod(name, flags, null, parameters, null);
                if (m != null && !m.IsGenericMethodDefinition) return m;
            }
            return null;
        }

        static object Invoke(Object target, MethodInfo m, params object[] args)
        {
            if (m == null) return null;
            try { return m.Invoke(target, m.GetParameters().Length == 0 ? null : args); }
            catch (TargetInvocationException e)
            {
                ReportException(target.GetType().Name + "." + m.Name, e.InnerException ?? e);
                return null;
            }
        }

        internal static void SendMessageTo(Object target, string name) => Invoke(target, FindMethod(target.GetType(), name, Type.EmptyTypes));

        // Every MonoBehaviour of an active object, disabled ones included; a missing receiver is only reported;
        // a receiver returning IEnumerator runs as a coroutine.
        internal static void SendMessage(GameObject go, string name, object value, bool hasValue)
        {
            if (Object.IsNull(go) || !IsActive(go)) return;
            bool any = false;
            foreach (var c in go.components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                var m = FindReceiver(mb.GetType(), name, value, hasValue);
                if (m == null) continue;
                any = true;
                if (Invoke(mb, m, value) is IEnumerator e && !mb.destroyed) StartCoroutine(mb, e);
            }
            if (!any) LogWarning("SendMessage " + name + " has no receiver on '" + go.name + "'");
        }

        static MethodInfo FindReceiver(Type t, string name, object value, bool hasValue)
        {
            MethodInfo zero = null, one = null;
            for (var c = t; c != null && c.Assembly != ours; c = c.BaseType)
                foreach (var m in c.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    var ps = m.GetParameters();
                    if (ps.Length == 0) zero ??= m;
                    else if (ps.Length == 1 && one == null)
                    {
                        var pt = ps[0].ParameterType;
                        if (value == null ? !pt.IsValueType : pt.IsInstanceOfType(value)) one = m;
                    }
                }
            if (hasValue && one != null) return one;
            return zero ?? one;
        }

        internal static Type FindComponentType(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            if (typeCache.TryGetValue(name, out var t)) return t;
            t = SearchLoaded(name);
            if (t == null && !referencesLoaded)
            {
                referencesLoaded = true;
                LoadReferencedAssemblies();
                t = SearchLoaded(name);
            }
            if (t != null) typeCache[name] = t;
            return t;
        }

        static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();
        static bool referencesLoaded;

        static Type SearchLoaded(string name)
        {
            Type bySimpleName = null;
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (asm.IsDynamic) continue;
                Type[] types;
                try { types = asm.GetTypes(); }
                catch (ReflectionTypeLoadException e) { types = e.Types.Where(x => x != null).ToArray(); }
                foreach (var t in types)
                {
                    if (!typeof(Component).IsAssignableFrom(t)) continue;
                    if (t.FullName == name) return t;
                    if (bySimpleName == null && t.Name == name) bySimpleName = t;
                }
            }
            return bySimpleName;
        }

        static void LoadReferencedAssemblies()
        {
            var seen = new HashSet<string>(AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetName().Name));
            var queue = new Queue<Assembly>(AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic));
            while (queue.Count > 0)
                foreach (var r in queue.Dequeue().GetReferencedAssemblies())
                {
                    if (r.Name.StartsWith("System") || r.Name.StartsWith("Microsoft") || r.Name == "netstandard" || !seen.Add(r.Name)) continue;
                    try { queue.Enqueue(Assembly.Load(r)); } catch (Exception) { }
                }
        }

        // ---------- coroutines

        internal sealed class Routine
        {
            internal MonoBehaviour owner;
            internal IEnumerator body;
            internal object wait;
            internal int resumeFrame;
            internal bool done;
            internal List<Routine> waiters;
        }

        // The first step runs now, as in Unity.
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("StartCoroutine: routine is null");
            if (owner.destroyed || owner.go == null || !IsActive(owner.go))
            {
                LogWarning("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            return new Coroutine(Begin(owner, routine));
        }

        static Routine Begin(MonoBehaviour owner, IEnumerator body)
        {
            var r = new Routine { owner = owner, body = body };
            routines.Add(r);
            Advance(r);
            return r;
        }

        static void Advance(Routine r)
        {
            bool more;
            try { more = r.body.MoveNext(); }
            catch (Exception e)
            {
                r.done = true;
                ReportException(r.owner.GetType().Name + " coroutine", e);
                return;
            }
            if (!more)
            {
                r.done = true;
                if (r.waiters != null)
                    foreach (var w in r.waiters.ToArray())
                        if (!w.done && ReferenceEquals(w.wait, r) && OwnerAlive(w)) Advance(w);
                return;
            }
            r.wait = null;
            r.resumeFrame = Time.frameCount + 1;
            switch (r.body.Current)
            {
                case WWW www: r.wait = www; break;
                case Coroutine co when co.routine != null: WaitFor(r, co.routine); break;
                case IEnumerator nested: WaitFor(r, Begin(r.owner, nested)); break;
            }
        }

        static void WaitFor(Routine r, Routine inner)
        {
            r.wait = inner;
            if (!inner.done) (inner.waiters ??= new List<Routine>()).Add(r);
        }

        static bool OwnerAlive(Routine r) => !r.owner.destroyed && r.owner.go != null && IsActive(r.owner.go);

        static bool Ready(Routine r)
        {
            if (Time.frameCount < r.resumeFrame) return false;
            switch (r.wait)
            {
                case WWW www: return www.isDone || www.disposed;
                case Routine inner: return inner.done;
                default: return true;
            }
        }

        static void RunRoutines()
        {
            foreach (var r in routines.ToArray())
            {
                if (r.done) continue;
                if (!OwnerAlive(r)) { r.done = true; continue; }
                if (Ready(r)) Advance(r);
            }
            routines.RemoveAll(r => r.done);
        }

        static void StopRoutines(MonoBehaviour mb)
        {
            foreach (var r in routines) if (ReferenceEquals(r.owner, mb)) r.done = true;
        }

        internal static void StopRoutine(MonoBehaviour mb, IEnumerator body)
        {
            foreach (var r in routines) if (ReferenceEquals(r.owner, mb) && ReferenceEquals(r.body, body)) r.done = true;
        }
    }
}
