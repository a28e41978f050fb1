// Stand-in for Unity's runtime services: the simulated clock (Time), yield instructions and coroutines, AsyncOperation,
// Debug (prints to standard output with its level), Application (paths that a setting can move), Resources (text
// files under every folder named Resources, the host's prefabs, blank placeholders), scenes and UnityEvents.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        internal static double scaled, unscaled, levelLoaded;
        static float scale = 1f;
        static float delta;
        static int frames;

        internal static void Reset() { scaled = unscaled = levelLoaded = 0; scale = 1f; delta = 0; frames = 0; }

        internal static void Advance(float step)
        {
            frames++;
            unscaled += step;
            delta = step * scale;
            scaled += delta;
        }

        public static float time { get { return (float)scaled; } }
        public static float deltaTime { get { return delta; } }
        public static float unscaledDeltaTime { get { return PlayerLoop.FrameTime; } }
        public static float unscaledTime { get { return (float)unscaled; } }
        /// <summary>
        /// Simulated, not wall-clock: it returns the same unscaled total that Advance adds up.
        /// Unity's realtimeSinceStartup counts real seconds since the player started.
        /// </summary>
        public static float realtimeSinceStartup { get { return (float)unscaled; } }
        public static float timeSinceLevelLoad { get { return (float)(scaled - levelLoaded); } }
        /// <summary>
        /// The setter drops the value, and the getter always returns PlayerLoop.FrameTime. In
        /// Unity, setting fixedDeltaTime changes the interval of the fixed step.
        /// </summary>
        public static float fixedDeltaTime { get { return PlayerLoop.FrameTime; } set { } }
        public static int frameCount { get { return frames; } }
        public static float timeScale { get { return scale; } set { scale = Math.Max(0f, value); } }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSecondsRealtime(float time) { seconds = time; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { Frame, Seconds, Realtime, Fixed, EndOfFrame, Condition }
        internal MonoBehaviour owner;
        internal IEnumerator root;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal Wait wait;
        internal double until;
        internal int frame;
        internal Func<bool> condition;
        internal bool done;
    }

    public class AsyncOperation : YieldInstruction
    {
        internal string sceneName;
        bool done;
        float loaded;
        public virtual bool isDone { get { return done; } internal set { done = value; } }
        public virtual float progress { get { return loaded; } internal set { loaded = value; } }
        public bool allowSceneActivation { get; set; } = true;
        public int priority { get; set; }
    }

    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Debug
    {
        static void Write(LogType type, object message)
        {
            Console.Out.WriteLine("[" + type + "] " + (message == null ? "Null" : message.ToString()));
            Console.Out.Flush();
        }

        public static void Log(object message) { Write(LogType.Log, message); }
        /// <summary>
        /// This overload and the other context overloads below ignore the context object. Unity
        /// uses it to link the console message to that object in the Editor.
        /// </summary>
        public static void Log(object message, Object context) { Write(LogType.Log, message); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogWarning(object message, Object context) { Write(LogType.Warning, message); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        public static void LogError(object message, Object context) { Write(LogType.Error, message); }
        public static void LogException(Exception exception) { Write(LogType.Exception, exception); }
        public static void LogFormat(string format, params object[] args) { Write(LogType.Log, string.Format(format, args)); }
    }

    public enum RuntimePlatform { WindowsPlayer = 2, Android = 11, LinuxPlayer = 13, IPhonePlayer = 8 }

    public static class Application
    {
        static string data, persistent, streaming;

        /// <summary>src/Assets of this checkout (setting UNITY_DATA_PATH moves it).</summary>
        public static string dataPath
        {
            get { return data ?? (data = Environment.GetEnvironmentVariable("UNITY_DATA_PATH") ?? FindAssets()); }
            set { data = value; }
        }

        /// <summary>The player's saved data: ~/.config/unity3d/Game unless setting UNITY_PERSISTENT_DATA_PATH or a test moves it.</summary>
        public static string persistentDataPath
        {
            get
            {
                if (persistent == null)
                    persistent = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH")
                        ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config", "unity3d", "Game");
                Directory.CreateDirectory(persistent);
                return persistent;
            }
            set { persistent = value; }
        }

        /// <summary>src/Assets/StreamingAssets unless setting UNITY_STREAMING_ASSETS_PATH or a test moves it.</summary>
        public static string streamingAssetsPath
        {
            get
            {
                if (streaming == null) streaming = Environment.GetEnvironmentVariable("UNITY_STREAMING_ASSETS_PATH") ?? Path.Combine(dataPath, "StreamingAssets");
                Directory.CreateDirectory(streaming);
                return streaming;
            }
            set { streaming = value; }
        }

        static string FindAssets()
        {
            for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
            {
                string candidate = Path.Combine(dir.FullName, "src", "Assets");
                if (Directory.Exists(candidate)) return candidate;
            }
            return Path.Combine(Directory.GetCurrentDirectory(), "src", "Assets");
        }

        public static string version { get; set; } = "1.0";
        public static bool isPlaying { get { return true; } }
        /// <summary>
        /// This is always LinuxPlayer, whatever the host. Unity reports the platform that is
        /// actually running.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static int targetFrameRate { get; set; }

        /// <summary>
        /// This only logs the URL, while Unity's OpenURL hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("Application.OpenURL " + url); }

        /// <summary>
        /// This only logs, while Unity's Quit shuts the player down.
        /// </summary>
        public static void Quit() { Debug.Log("Application.Quit"); }
    }

    public class TextAsset : Object
    {
        readonly byte[] content;
        public TextAsset() : this("") { }
        public TextAsset(string text) { content = System.Text.Encoding.UTF8.GetBytes(text); }
        internal TextAsset(byte[] bytes) { content = bytes; }
        public string text { get { return System.Text.Encoding.UTF8.GetString(content).TrimStart('\uFEFF'); } }
        public byte[] bytes { get { return content; } }
    }

    public static class Resources
    {
        /// <summary>The file for a path under any folder named Resources below Application.dataPath, whatever its extension.</summary>
        internal static string FindFile(string path)
        {
            if (!Directory.Exists(Application.dataPath)) return null;
            foreach (string dir in Directory.GetDirectories(Application.dataPath, "Resources", SearchOption.AllDirectories))
            {
                string full = Path.Combine(dir, path);
                string folder = Path.GetDirectoryName(full);
                if (!Directory.Exists(folder)) continue;
                string hit = Directory.GetFiles(folder, Path.GetFileName(full) + ".*")
                    .FirstOrDefault(f => !f.EndsWith(".cs") && !f.EndsWith(".meta"));
                if (hit != null) return hit;
            }
            return null;
        }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        /// <summary>The assets at a path: the stand-in knows no atlases, so the one that Load gives (none where it gives null).</summary>
        public static T[] LoadAll<T>(string path) where T : Object { T one = Load<T>(path); return one == null ? new T[0] : new[] { one }; }

        public static Object Load(string path, Type type)
        {
            string file = type == typeof(TextAsset) || type == typeof(Object) ? FindFile(path) : null;
            if (type == typeof(TextAsset) || file != null)
            {
                return file == null ? null : new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileNameWithoutExtension(file) };
            }
            if (type == typeof(Object) || type == typeof(GameObject)) return PlayerLoop.LoadAsset(path);
            if (typeof(Component).IsAssignableFrom(type)) return PlayerLoop.LoadAsset(path).GetComponent(type);
            // For any other type, every path gives a new blank object named after the text after
            // the last '/', so "ui/icon" gives an object named "icon". Unity gives null when no
            // asset exists at the path.
            Object blank = (Object)Activator.CreateInstance(type, true);
            blank.name = path.Substring(path.LastIndexOf('/') + 1);
            return blank;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        public string name { get; internal set; }
        public bool isLoaded { get { return name == PlayerLoop.activeScene; } }
        public bool IsValid() { return !string.IsNullOrEmpty(name); }
    }

    public static class SceneManager
    {
        public static event UnityEngine.Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;

        internal static void RaiseSceneLoaded(string name) { sceneLoaded?.Invoke(new Scene { name = name }, LoadSceneMode.Single); }

        public static Scene GetActiveScene() { return new Scene { name = PlayerLoop.activeScene }; }

        /// <summary>Loads the scene at the end of this frame (the next frame when called between frames).</summary>
        public static void LoadScene(string sceneName) { PlayerLoop.RequestScene(sceneName); }

        public static AsyncOperation LoadSceneAsync(string sceneName) { return PlayerLoop.RequestSceneAsync(sceneName); }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);

    [Serializable]
    public abstract class UnityEventBase
    {
        protected readonly List<Delegate> listeners = new List<Delegate>();
        public void RemoveAllListeners() { listeners.Clear(); }
        public int GetListenerCount() { return listeners.Count; }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { listeners.Add(call); }
        public void RemoveListener(UnityAction call) { listeners.Remove(call); }
        public void Invoke() { foreach (UnityAction a in listeners.ToArray()) a(); }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }
        public void RemoveListener(UnityAction<T0> call) { listeners.Remove(call); }
        public void Invoke(T0 arg0) { foreach (UnityAction<T0> a in listeners.ToArray()) a(arg0); }
    }

    [Serializable]
    public abstract class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { listeners.Add(call); }
        public void RemoveListener(UnityAction<T0, T1> call) { listeners.Remove(call); }
        public void Invoke(T0 arg0, T1 arg1) { foreach (UnityAction<T0, T1> a in listeners.ToArray()) a(arg0, arg1); }
    }
}
