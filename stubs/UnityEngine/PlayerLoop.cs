// Stand-in for Unity's player loop (not a Unity API): the live objects, their messages (Awake, OnEnable, Start,
// FixedUpdate, Update, LateUpdate, OnDisable, OnDestroy...), coroutines on a simulated clock, destruction at the end
// of a frame and scene loading. The host (example/) and the tests call Start, Step and RunFor, and hand in
// SceneBuilder and PrefabBuilder, which build a scene's root objects and the prefabs that code loads by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class PlayerLoop
    {
        /// <summary>Simulated seconds that one frame lasts.</summary>
        public static float FrameTime = 0.02f;
        /// <summary>Builds the named scene's root objects (the host's scene table).</summary>
        public static Action<string> SceneBuilder;
        /// <summary>Builds the prefab that Resources.Load asks for by path, or gives null when there is none.</summary>
        public static Func<string, GameObject> PrefabBuilder;

        static readonly List<GameObject> live = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, double>> timedDestroys = new List<KeyValuePair<Object, double>>();
        static readonly List<Object> pendingDestroys = new List<Object>();
        static readonly Dictionary<string, GameObject> assets = new Dictionary<string, GameObject>();
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> messages = new Dictionary<Type, Dictionary<string, MethodInfo>>();
        static List<Component> deferred;
        static int deferDepth;
        internal static int buildingAssets;
        internal static string activeScene = "";
        static AsyncOperation pendingLoad;
        static string pendingScene;
        internal static event Action FixedStepEnded;
        internal static event Action FrameEnded;

        /// <summary>Clears the world and loads the first scene.</summary>
        public static void Start(string firstScene)
        {
            Reset();
            LoadSceneNow(firstScene);
        }

        /// <summary>Destroys every object without messages and sets the clock back to zero.</summary>
        public static void Reset()
        {
            foreach (GameObject go in live.ToArray()) { go.destroyed = true; foreach (Component c in go.components) c.destroyed = true; }
            live.Clear(); coroutines.Clear(); timedDestroys.Clear(); pendingDestroys.Clear(); assets.Clear();
            deferred = null; deferDepth = 0; buildingAssets = 0;
            pendingLoad = null; pendingScene = null; activeScene = "";
            Time.Reset();
        }

        /// <summary>Runs whole frames.</summary>
        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++) Frame();
        }

        /// <summary>Runs frames until the given simulated seconds have passed.</summary>
        public static void RunFor(float seconds)
        {
            int frames = Math.Max(1, (int)Math.Ceiling(seconds / FrameTime - 1e-4));
            Step(frames);
        }

        /// <summary>Runs frames until the condition holds, at most the given simulated seconds; tells whether it held.</summary>
        public static bool RunUntil(Func<bool> condition, float maxSeconds)
        {
            double end = Time.unscaled + maxSeconds;
            while (!condition())
            {
                if (Time.unscaled >= end) return false;
                Frame();
            }
            return true;
        }

        static void Frame()
        {
            Time.Advance(FrameTime);
            foreach (var td in timedDestroys.ToArray())
                if (Time.scaled >= td.Value - 1e-6) { timedDestroys.Remove(td); DestroyNow(td.Key); }
            RunStarts();
            // This runs exactly one FixedUpdate step per frame while timeScale is above zero,
            // whatever Time.fixedDeltaTime is. Unity runs as many fixed steps as the elapsed time
            // calls for, which can be none or several in one frame.
            if (Time.timeScale > 0)
            {
                Broadcast("FixedUpdate");
                FixedStepEnded?.Invoke();
                Resume(Coroutine.Wait.Fixed);
            }
            RunStarts();
            Broadcast("Update");
            Resume(Coroutine.Wait.Frame);
            Broadcast("LateUpdate");
            Resume(Coroutine.Wait.EndOfFrame);
            FrameEnded?.Invoke();
            foreach (Object o in pendingDestroys.ToArray()) DestroyNow(o);
            pendingDestroys.Clear();
            if (pendingLoad != null)
            {
                // An asynchronous load reaches 0.9 after the end of a single frame. It finishes in
                // that same frame if activation is allowed, rather than loading over several
                // frames as in Unity.
                pendingLoad.progress = Math.Max(pendingLoad.progress, 0.9f);
                if (pendingLoad.allowSceneActivation)
                {
                    AsyncOperation op = pendingLoad;
                    pendingLoad = null;
                    LoadSceneNow(op.sceneName);
                    op.progress = 1f;
                    op.isDone = true;
                }
            }
            else if (pendingScene != null)
            {
                string s = pendingScene;
                pendingScene = null;
                LoadSceneNow(s);
            }
        }

        internal static void Register(GameObject go)
        {
            if (!go.isAsset) live.Add(go);
        }

        internal static List<GameObject> LiveObjects()
        {
            return live.Where(g => !g.destroyed).ToList();
        }

        /// <summary>The root objects of the world, in the order they were made.</summary>
        public static GameObject[] Roots()
        {
            return live.Where(g => !g.destroyed && g.transform.parent == null).ToArray();
        }

        // ---- scenes ----

        internal static void RequestScene(string name) { pendingScene = name; }

        internal static AsyncOperation RequestSceneAsync(string name)
        {
            pendingLoad = new AsyncOperation { sceneName = name };
            return pendingLoad;
        }

        static void LoadSceneNow(string name)
        {
            foreach (GameObject go in Roots())
                if (!go.dontDestroyOnLoad) DestroyNow(go);
            activeScene = name;
            Time.levelLoaded = Time.scaled;
            Batch(() => SceneBuilder?.Invoke(name), true);
            SceneManagement.SceneManager.RaiseSceneLoaded(name);
        }

        /// <summary>Runs a build (a scene, a prefab, an instantiation) with the new components' messages held back
        /// until it is done, so that their fields are set before Awake and OnEnable.</summary>
        internal static void Batch(Action build, bool fillDefaults)
        {
            List<Component> outer = deferred;
            deferred = new List<Component>();
            deferDepth++;
            List<Component> mine;
            try
            {
                build();
                if (fillDefaults)
                    for (int i = 0; i < deferred.Count; i++) Serialization.FillDefaults(deferred[i]);
            }
            finally
            {
                deferDepth--;
                mine = deferred;
                deferred = outer;
            }
            if (outer != null) outer.AddRange(mine);
            else foreach (Component c in mine) if (!c.destroyed && !c.gameObject.isAsset && c.gameObject.activeInHierarchy) Wake(c);
        }

        /// <summary>The prefab or asset object for a Resources path: the host's prefab, else a blank placeholder.</summary>
        internal static GameObject LoadAsset(string path)
        {
            GameObject go;
            if (assets.TryGetValue(path, out go) && !go.destroyed) return go;
            buildingAssets++;
            try
            {
                Batch(() =>
                {
                    go = PrefabBuilder?.Invoke(path);
                    if (go == null)
                    {
                        // A path with no prefab gives a new blank GameObject named after the last
                        // path segment, cached like a real asset. Unity's Resources.Load gives
                        // null for a path it cannot find. For example, "Enemies/Bat" gives an
                        // object named "Bat".
                        string n = path.Substring(path.LastIndexOf('/') + 1);
                        go = new GameObject(n) { isPlaceholder = true };
                    }
                }, true);
            }
            finally { buildingAssets--; }
            assets[path] = go;
            return go;
        }

        /// <summary>Runs a build whose objects are assets (prefabs): outside every scene, with no messages.</summary>
        public static T BuildAsset<T>(Func<T> build)
        {
            buildingAssets++;
            try { return build(); }
            finally { buildingAssets--; }
        }

        // ---- messages ----

        internal static MethodInfo FindMessage(Type type, string name)
        {
            Dictionary<string, MethodInfo> map;
            if (!messages.TryGetValue(type, out map)) messages[type] = map = new Dictionary<string, MethodInfo>();
            MethodInfo found;
            if (map.TryGetValue(name, out found)) return found;
            for (Type t = type; t != null && t != typeof(Component); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethod)
                    .OrderBy(m => m.GetParameters().Length).FirstOrDefault();
                if (found != null) break;
            }
            map[name] = found;
            return found;
        }

        /// <summary>Calls a message on a component, if it declares it; a message that returns IEnumerator runs as a coroutine.</summary>
        internal static void Send(Component c, string name, params object[] args)
        {
            MethodInfo m = FindMessage(c.GetType(), name);
            if (m == null) return;
            object[] pass = m.GetParameters().Length == 0 ? null : new[] { args.Length > 0 ? args[0] : null };
            try
            {
                object result = m.Invoke(c, pass);
                if (result is IEnumerator e && c is MonoBehaviour mb) StartCoroutine(mb, e);
            }
            catch (TargetInvocationException ex)
            {
                Debug.LogException(ex.InnerException ?? ex);
            }
        }

        internal static void ComponentAdded(Component c)
        {
            if (deferDepth > 0) deferred.Add(c);
            else if (!c.gameObject.isAsset && c.gameObject.activeInHierarchy) Wake(c);
        }

        static bool IsEnabled(Component c) { return !(c is Behaviour b) || b.enabled; }

        static void Wake(Component c)
        {
            if (c.destroyed) return;
            if (!c.awoken)
            {
                c.awoken = true;
                Send(c, "Awake");
            }
            if (!c.destroyed && IsEnabled(c) && !c.onEnableCalled && c.gameObject.activeInHierarchy)
            {
                c.onEnableCalled = true;
                Send(c, "OnEnable");
            }
        }

        static IEnumerable<Component> Hierarchy(GameObject go)
        {
            foreach (Component c in go.components.ToArray()) yield return c;
            foreach (Transform child in go.transform.children.ToArray())
                foreach (Component c in Hierarchy(child.gameObject)) yield return c;
        }

        internal static void Activated(GameObject go)
        {
            if (go.isAsset) return;
            var list = Hierarchy(go).Where(c => c.gameObject.activeInHierarchy).ToList();
            if (deferDepth > 0) { deferred.AddRange(list); return; }
            foreach (Component c in list) if (c.gameObject.activeInHierarchy) Wake(c);
        }

        internal static void Deactivated(GameObject go)
        {
            if (go.isAsset) return;
            foreach (Component c in Hierarchy(go))
            {
                if (c.onEnableCalled)
                {
                    c.onEnableCalled = false;
                    Send(c, "OnDisable");
                }
                coroutines.RemoveAll(co => co.owner == c);
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            if (b.gameObject == null || b.gameObject.isAsset || !b.gameObject.activeInHierarchy) return;
            if (b.enabled)
            {
                if (deferDepth > 0) deferred.Add(b); else Wake(b);
            }
            else if (b.onEnableCalled)
            {
                b.onEnableCalled = false;
                Send(b, "OnDisable");
            }
        }

        static Component[] Running()
        {
            var list = new List<Component>();
            foreach (GameObject go in live.ToArray())
                if (!go.destroyed && go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (c.awoken && !c.destroyed && IsEnabled(c)) list.Add(c);
            return list.ToArray();
        }

        static void RunStarts()
        {
            foreach (Component c in Running())
                if (!c.started && !c.destroyed && c.gameObject.activeInHierarchy && IsEnabled(c))
                {
                    c.started = true;
                    Send(c, "Start");
                }
        }

        static void Broadcast(string message)
        {
            foreach (Component c in Running())
                if (c.started && !c.destroyed && c.gameObject.activeInHierarchy && IsEnabled(c) && FindMessage(c.GetType(), message) != null)
                    Send(c, message);
        }

        // ---- destruction ----

        internal static void ScheduleDestroy(Object obj, float t)
        {
            if (t <= 0) { if (!pendingDestroys.Contains(obj)) pendingDestroys.Add(obj); }
            else timedDestroys.Add(new KeyValuePair<Object, double>(obj, Time.scaled + t));
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (go.activeInHierarchy && !go.isAsset) Deactivated(go);
                foreach (Component c in Hierarchy(go).ToArray())
                {
                    if (c.awoken) Send(c, "OnDestroy");
                    c.destroyed = true;
                    coroutines.RemoveAll(co => co.owner == c);
                }
                foreach (Transform t in Hierarchy(go).OfType<Transform>().ToArray())
                {
                    t.gameObject.destroyed = true;
                    live.Remove(t.gameObject);
                }
                go.transform.SetParentQuiet(null);
            }
            else if (obj is Transform) { DestroyNow(((Transform)obj).gameObject); }
            else if (obj is Component c)
            {
                if (c.onEnableCalled) { c.onEnableCalled = false; Send(c, "OnDisable"); }
                if (c.awoken) Send(c, "OnDestroy");
                c.destroyed = true;
                coroutines.RemoveAll(co => co.owner == c);
                c.gameObject?.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        // ---- coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (owner.gameObject == null || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, root = routine };
            co.stack.Push(routine);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal static void StopCoroutine(MonoBehaviour owner, Coroutine co, IEnumerator routine)
        {
            foreach (Coroutine c in coroutines.Where(x => x.owner == owner && (co == null && routine == null || x == co || x.root == routine)).ToArray())
            {
                c.done = true;
                coroutines.Remove(c);
            }
        }

        internal static IEnumerator InvokeLater(MonoBehaviour mb, string method, float time)
        {
            yield return new WaitForSeconds(time);
            Send(mb, method);
        }

        static void Resume(Coroutine.Wait phase)
        {
            foreach (Coroutine co in coroutines.ToArray())
            {
                if (co.done || !coroutines.Contains(co)) continue;
                bool ready;
                bool later = phase == Coroutine.Wait.Frame && co.frame < Time.frameCount;
                switch (co.wait)
                {
                    case Coroutine.Wait.Frame: ready = later; break;
                    case Coroutine.Wait.Seconds: ready = later && Time.scaled >= co.until - 1e-5; break;
                    case Coroutine.Wait.Realtime: ready = later && Time.unscaled >= co.until - 1e-5; break;
                    case Coroutine.Wait.Condition: ready = later && co.condition(); break;
                    default: ready = co.wait == phase; break;
                }
                if (ready) Advance(co);
            }
        }

        static void Advance(Coroutine co)
        {
            while (true)
            {
                IEnumerator top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception ex)
                {
                    Debug.LogException(ex);
                    moved = false;
                    co.stack.Clear();
                    co.stack.Push(top);
                }
                if (co.done) return;
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0)
                    {
                        co.done = true;
                        coroutines.Remove(co);
                        return;
                    }
                    continue;
                }
                object y = top.Current;
                co.frame = Time.frameCount;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                if (y is WaitForSeconds w) { co.wait = Coroutine.Wait.Seconds; co.until = Time.scaled + w.seconds; }
                else if (y is WaitForSecondsRealtime wr) { co.wait = Coroutine.Wait.Realtime; co.until = Time.unscaled + wr.seconds; }
                else if (y is WaitForFixedUpdate) co.wait = Coroutine.Wait.Fixed;
                else if (y is WaitForEndOfFrame) co.wait = Coroutine.Wait.EndOfFrame;
                else if (y is Coroutine other) { co.wait = Coroutine.Wait.Condition; co.condition = () => other.done; }
                else if (y is AsyncOperation op) { co.wait = Coroutine.Wait.Condition; co.condition = () => op.isDone; }
                else if (y is CustomYieldInstruction ci) { co.wait = Coroutine.Wait.Condition; co.condition = () => !ci.keepWaiting; }
                else co.wait = Coroutine.Wait.Frame;
                return;
            }
        }
    }
}
