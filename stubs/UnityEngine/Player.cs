// A stand-in for the Unity player loop: the live objects of the loaded scene, the messages in Unity's order,
// coroutines, destroy, instantiate and level loads. The host program drives it (RegisterScene, Load, Step, Run).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Player
    {
        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Component> components = new List<Component>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<string> sceneOrder = new List<string>();
        static readonly List<KeyValuePair<float, Object>> destroyQueue = new List<KeyValuePair<float, Object>>();
        static readonly List<Routine> routines = new List<Routine>();
        static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();
        static List<KeyValuePair<FieldInfo, object>> scriptStatics;
        static List<Component> deferred;
        static string pendingLevel;
        static bool inFrame;
        internal static bool creatingAssets;

        /// <summary>Where the game's log, sounds, loads and URLs are printed.</summary>
        public static TextWriter Out = Console.Out;
        /// <summary>Exceptions thrown by the scripts' messages (logged, as Unity does, and kept for tests).</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();
        public static bool QuitRequested { get; internal set; }
        public static int FrameCount { get; private set; }

        internal static void Print(string line) { Out.WriteLine(line); }

        #region [ Host calls ]
        public static void RegisterScene(string name, Action setup) { scenes[name] = setup; if (!sceneOrder.Contains(name)) sceneOrder.Add(name); }

        /// <summary>Clears every object, routine and time and reloads the scripts, as a fresh start of the player.</summary>
        public static void Reset()
        {
            foreach (var go in objects.ToList()) DestroyNow(go, false);
            ReloadScripts();
            objects.Clear(); components.Clear(); routines.Clear(); destroyQueue.Clear();
            pendingLevel = null; QuitRequested = false; inFrame = false; Exceptions.Clear();
            Time.Reset(); Input.Reset(); Application.loadedLevelName = ""; Application.loadedLevel = 0;
        }

        /// <summary>The game's static fields (its assembly is Assembly-CSharp, as Unity names it) go back to the values
        /// they had at the first reset, before any scene ran, as when a new player process loads the scripts.</summary>
        static void ReloadScripts()
        {
            if (scriptStatics != null)
            {
                foreach (var s in scriptStatics) s.Key.SetValue(null, s.Value);
                return;
            }
            Type[] types = Assembly.Load("Assembly-CSharp").GetTypes();
            var bases = types.Select(t => t.BaseType).Where(b => b != null && b.IsConstructedGenericType && types.Contains(b.GetGenericTypeDefinition()));
            scriptStatics = types.Concat(bases).Where(t => !t.ContainsGenericParameters).Distinct()
                .SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .Where(f => !f.IsLiteral && !f.IsInitOnly)
                .Select(f => new KeyValuePair<FieldInfo, object>(f, f.GetValue(null))).ToList();
        }

        /// <summary>Loads a level at once, as the player does with the first scene.</summary>
        public static void Load(string name) { DoLoad(name); }

        /// <summary>Runs one frame.</summary>
        public static void Step()
        {
            inFrame = true;
            Time.Advance();
            FrameCount++;
            Input.BeginFrame();
            RunStarts();
            // Here FixedUpdate and the physics step run exactly once in every Step, whatever the
            // frame's delta time, whereas Unity runs them zero or more times per frame to keep a
            // fixed timestep.
            foreach (var c in Live()) if (c is MonoBehaviour mb && Runs(mb) && mb.started) Send(mb, "FixedUpdate");
            Physics.Simulate();
            ResumeRoutines(r => r.wait is WaitForFixedUpdate);
            Input.SendMouseDown();
            RunStarts();
            foreach (var c in Live()) if (c is MonoBehaviour mb && Runs(mb) && mb.started) Send(mb, "Update");
            ResumeRoutines(r => !(r.wait is WaitForFixedUpdate));
            // After the coroutines, Unity would send LateUpdate to each running script, but this
            // loop never sends it.
            Animator.UpdateAll(Time.deltaTime);
            AudioSource.UpdateAll();
            // OnGUI is called once per frame here, whereas Unity calls it several times per frame,
            // once for each GUI event such as layout and repaint.
            foreach (var c in Live()) if (c is MonoBehaviour mb && Runs(mb) && mb.started) Send(mb, "OnGUI");
            GUI.EndFrame();
            EndOfFrame();
            Input.EndFrame();
            inFrame = false;
        }

        /// <summary>Runs frames for the given simulated seconds (or until the game quits).</summary>
        public static void Run(float seconds)
        {
            float end = Time.time + seconds - 0.0001f;
            while (Time.time < end && !QuitRequested) Step();
        }

        public static IEnumerable<GameObject> Objects() { return objects.Where(g => !g.destroyed).ToList(); }
        #endregion

        #region [ Objects ]
        internal static void Register(GameObject go) { objects.Add(go); }
        static IEnumerable<Component> Live() { return components.Where(c => !c.destroyed).ToList(); }
        static bool Runs(MonoBehaviour mb) { return !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy; }

        internal static IEnumerable<Object> FindObjects(Type type)
        {
            if (type == typeof(GameObject) || type == typeof(Object)) return objects.Where(g => !g.destroyed && g.activeInHierarchy);
            return components.Where(c => !c.destroyed && type.IsInstanceOfType(c) && c.gameObject.activeInHierarchy);
        }

        internal static void ComponentAdded(Component c)
        {
            if (c.gameObject.isAsset) return;
            components.Add(c);
            if (deferred != null) deferred.Add(c);
            else if (c.gameObject.activeInHierarchy) Wake(c);
        }

        static void Wake(Component c)
        {
            if (!(c is MonoBehaviour mb) || mb.awoken || mb.destroyed || !mb.gameObject.activeInHierarchy) return;
            mb.awoken = true;
            Send(mb, "Awake");
            if (mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Send(mb, "OnEnable");
        }

        internal static void ActiveChanged(GameObject go, bool nowActive)
        {
            var list = go.GetComponentsInChildren<MonoBehaviour>(true).Where(c => c.gameObject.activeInHierarchy == nowActive).ToList();
            foreach (var mb in list)
            {
                if (nowActive) { if (!mb.awoken) { if (deferred == null) Wake(mb); } else if (mb.enabled) Send(mb, "OnEnable"); }
                else
                {
                    routines.RemoveAll(r => r.owner == mb);
                    if (mb.awoken && mb.enabled) Send(mb, "OnDisable");
                }
            }
        }

        static void RunStarts()
        {
            foreach (var c in Live())
                if (c is MonoBehaviour mb && !mb.started && mb.awoken && Runs(mb)) { mb.started = true; Send(mb, "Start"); }
        }

        internal static void ScheduleDestroy(Object obj, float delay) { destroyQueue.Add(new KeyValuePair<float, Object>(Time.time + delay, obj)); }

        static void EndOfFrame()
        {
            // Destroys that are due happen here, after OnGUI, so an object destroyed with no delay
            // still gets this frame's OnGUI; Unity destroys it after the Update loop and before
            // rendering.
            var due = destroyQueue.Where(d => d.Key <= Time.time + 0.00001f).ToList();
            foreach (var d in due) { destroyQueue.Remove(d); DestroyNow(d.Value); }
            if (QuitRequested) DestroyRoots(true);
            else if (pendingLevel != null) { string level = pendingLevel; pendingLevel = null; DoLoad(level); }
        }

        /// <summary>Destroys the scene's root objects with their messages; all of them, or those not kept across loads.</summary>
        static void DestroyRoots(bool all)
        {
            foreach (var go in objects.Where(g => !g.destroyed && g.transform.parent == null && (all || !g.keep)).ToList()) DestroyNow(go);
        }

        /// <summary>Quits as the player does: the loaded objects are destroyed (OnDestroy runs) at the frame's end,
        /// or at once between frames.</summary>
        internal static void Quit()
        {
            Print("[quit]");
            // No OnApplicationQuit message is sent before the objects go, unlike Unity, which
            // sends it to every game object when the player quits.
            QuitRequested = true;
            if (!inFrame) DestroyRoots(true);
        }

        internal static void DestroyNow(Object obj) { DestroyNow(obj, true); }
        static void DestroyNow(Object obj, bool messages)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform) DestroyNow(child.gameObject, messages);
                foreach (var c in go.components.ToList()) if (!(c is Transform)) DestroyNow(c, messages);
                go.destroyed = true;
                go.transform.destroyed = true;
                go.transform.SetParentLocal(null);
                objects.Remove(go);
            }
            else if (obj is Component c)
            {
                if (c is Transform) { DestroyNow(c.gameObject, messages); return; }
                if (messages && c is MonoBehaviour mb && mb.awoken)
                {
                    if (mb.enabled && mb.gameObject.activeInHierarchy) Send(mb, "OnDisable");
                    Send(mb, "OnDestroy");
                }
                c.destroyed = true;
                routines.RemoveAll(r => r.owner == c);
                components.Remove(c);
            }
            else obj.destroyed = true;
        }
        #endregion

        #region [ Messages ]
        internal static MethodInfo FindMethod(Type type, string name, int args)
        {
            string key = type.FullName + ":" + name + ":" + args;
            if (methodCache.TryGetValue(key, out MethodInfo m)) return m;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
            methodCache[key] = m;
            return m;
        }

        /// <summary>Sends a message to a component, as Unity does: a throw is logged and the frame goes on.</summary>
        public static object Send(Component c, string message, params object[] args)
        {
            MethodInfo m = FindMethod(c.GetType(), message, args.Length);
            if (m == null) return null;
            try { return m.Invoke(c, args); }
            catch (TargetInvocationException e) { LogException(e.InnerException); return null; }
        }

        /// <summary>Sends a message to every script on a game object.</summary>
        public static void SendMessage(GameObject go, string message, params object[] args)
        {
            // No error is logged when no script has the method, whereas Unity's default,
            // SendMessageOptions.RequireReceiver, logs one.
            foreach (var c in go.components.ToList()) if (c is MonoBehaviour mb && !mb.destroyed && mb.enabled) Send(mb, message, args);
        }

        static void LogException(Exception e)
        {
            Exceptions.Add(e);
            Print("Exception: " + e.GetType().Name + ": " + e.Message + Environment.NewLine + e.StackTrace);
        }
        #endregion

        #region [ Coroutines ]
        class Routine
        {
            public MonoBehaviour owner;
            public string method;
            public Stack<IEnumerator> stack = new Stack<IEnumerator>();
            public object wait;
            public float waitUntil;
            public Coroutine handle;
            public bool started;
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            var r = new Routine { owner = owner, method = method, handle = new Coroutine() };
            r.stack.Push(routine);
            routines.Add(r);
            Advance(r);
            return r.handle;
        }

        internal static void StopCoroutines(MonoBehaviour owner, string method)
        {
            foreach (var r in routines.Where(r => r.owner == owner && (method == null || r.method == method)).ToList()) { routines.Remove(r); r.handle.done = true; }
        }

        static bool Ready(Routine r)
        {
            switch (r.wait)
            {
                case WaitForSeconds _: return Time.time >= r.waitUntil - 0.00001f;
                case Coroutine c: return c.done;
                case AsyncOperation op: return op.isDone;
                default: return true;
            }
        }

        static void ResumeRoutines(Func<Routine, bool> phase)
        {
            foreach (var r in routines.ToList())
                if (routines.Contains(r) && r.started && phase(r) && Ready(r) && !r.owner.destroyed) Advance(r);
            foreach (var r in routines) r.started = true;
        }

        static void Advance(Routine r)
        {
            r.started = false;
            while (r.stack.Count > 0)
            {
                IEnumerator top = r.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { LogException(e); more = false; r.stack.Clear(); break; }
                if (!routines.Contains(r)) return;
                if (!more) { r.stack.Pop(); continue; }
                object y = top.Current;
                if (y is IEnumerator nested) { r.stack.Push(nested); continue; }
                r.wait = y;
                if (y is WaitForSeconds w) r.waitUntil = Time.time + w.seconds;
                return;
            }
            routines.Remove(r);
            r.handle.done = true;
        }
        #endregion

        #region [ Levels ]
        internal static void RequestLoad(string name) { pendingLevel = name; }

        internal static AsyncOperation RequestLoadAsync(string name) { return RunAsync(op => LoadSteps(op, name)); }
        internal static AsyncOperation UnloadUnused() { return RunAsync(UnloadSteps); }

        /// <summary>Runs an operation's steps as a coroutine on a kept helper object, gone when they end.</summary>
        static AsyncOperation RunAsync(Func<AsyncOperation, IEnumerator> steps)
        {
            var op = new AsyncOperation();
            var runner = new GameObject("~Async") { keep = true }.AddComponent<AsyncRunner>();
            runner.StartCoroutine(runner.Run(steps(op)));
            return op;
        }

        class AsyncRunner : MonoBehaviour
        {
            public IEnumerator Run(IEnumerator steps) { yield return steps; Destroy(gameObject); }
        }

        static IEnumerator LoadSteps(AsyncOperation op, string name)
        {
            yield return null;
            while (!op.allowSceneActivation) yield return null;
            pendingLevel = name;
            yield return null;
            op.isDone = true;
        }

        static IEnumerator UnloadSteps(AsyncOperation op) { yield return null; op.isDone = true; }

        static void DoLoad(string name)
        {
            DestroyRoots(false);
            Application.loadedLevelName = name;
            // A name never given to RegisterScene still loads here, as an empty scene with index
            // 0; Unity logs an error and loads nothing for a scene that is not in the build
            // settings.
            Application.loadedLevel = Math.Max(0, sceneOrder.IndexOf(name));
            Print("[scene] " + name);
            RunDeferred(() => { if (scenes.TryGetValue(name, out Action setup)) setup(); });
            foreach (var c in Live()) if (c is MonoBehaviour mb && Runs(mb)) Send(mb, "OnLevelWasLoaded", Application.loadedLevel);
        }

        /// <summary>Builds objects as a scene or a prefab is built: Awake and OnEnable come once all are made.</summary>
        public static void RunDeferred(Action build)
        {
            var outer = deferred;
            deferred = new List<Component>();
            try { build(); }
            finally
            {
                var list = deferred;
                deferred = outer;
                foreach (var c in list) if (outer != null) outer.Add(c); else Wake(c);
            }
        }

        /// <summary>Builds objects that stay outside the scene, as prefab assets do.</summary>
        public static T BuildAsset<T>(Func<T> build)
        {
            bool was = creatingAssets;
            creatingAssets = true;
            try { return build(); } finally { creatingAssets = was; }
        }
        #endregion

        #region [ Instantiate ]
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>();
            GameObject copy = null;
            RunDeferred(() =>
            {
                copy = CopyTree(source, null, map);
                copy.name = source.name + "(Clone)";
                if (position.HasValue) copy.transform.position = position.Value;
                if (rotation.HasValue) copy.transform.rotation = rotation.Value;
                foreach (var pair in map.ToList())
                    if (pair.Key is Component src && !(src is Transform)) CopyFields(src, (Component)pair.Value, map);
            });
            return original is GameObject ? copy : (Object)map[original];
        }

        static GameObject CopyTree(GameObject src, Transform parent, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name, false) { layer = src.layer, tag = src.tag, activeSelfFlag = src.activeSelfFlag };
            map[src] = go; map[src.transform] = go.transform;
            go.transform.SetParentLocal(parent);
            go.transform.localPosition = src.transform.localPosition;
            go.transform.localRotation = src.transform.localRotation;
            go.transform.localScale = src.transform.localScale;
            foreach (var c in src.components)
            {
                if (c is Transform || c.destroyed) continue;
                var nc = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(nc);
                map[c] = nc;
            }
            foreach (Transform child in src.transform) CopyTree(child.gameObject, go.transform, map);
            foreach (var c in go.components) if (!(c is Transform)) ComponentAdded(c);
            return go;
        }

        static void CopyFields(Component src, Component dst, Dictionary<object, object> map)
        {
            bool engine = src.GetType().Assembly == typeof(Object).Assembly;
            for (Type t = src.GetType(); t != null && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (!engine && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (!engine && f.IsNotSerialized) continue;
                    f.SetValue(dst, CopyValue(f.GetValue(src), map, engine));
                }
            if (src is Behaviour b) ((Behaviour)dst).enabled = b.enabled;
        }

        static object CopyValue(object v, Dictionary<object, object> map, bool engine)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out object mapped) ? mapped : o;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType) return v;
            if (v is Array a)
            {
                var na = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, engine), i);
                return na;
            }
            // Any generic IList is copied here, whereas Unity serializes only arrays and List<T>.
            if (v is IList list && t.IsGenericType)
            {
                var nl = (IList)Activator.CreateInstance(t);
                foreach (var item in list) nl.Add(CopyValue(item, map, engine));
                return nl;
            }
            if (t.IsSerializable && !engine && t.GetConstructor(Type.EmptyTypes) != null)
            {
                object n = Activator.CreateInstance(t);
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (!typeof(Delegate).IsAssignableFrom(f.FieldType)) f.SetValue(n, CopyValue(f.GetValue(v), map, engine));
                return n;
            }
            // Other class references, such as a Dictionary or a class without [Serializable], are
            // shared by original and copy here; Unity does not serialize such a field, so its
            // clone keeps what the field's initializer gives.
            return v;
        }
        #endregion
    }

    public class YieldInstruction { }
    public sealed class Coroutine : YieldInstruction { internal bool done; }
    public sealed class WaitForSeconds : YieldInstruction { internal float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public class AsyncOperation : YieldInstruction { public bool isDone { get; internal set; } public bool allowSceneActivation = true; }
}
