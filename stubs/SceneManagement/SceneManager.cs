// Stand-in for Unity's SceneManagement: not the engine.
// Scenes are built in code by the host: it registers each scene's builder by name and build index.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public float progress { get; internal set; }
        public bool isDone { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
        /// <summary>
        /// Priority is stored but never read in this stub; Unity uses it to order queued async
        /// operations.
        /// </summary>
        public int priority { get; set; }
        public event Action<AsyncOperation> completed;
        internal void Complete() { progress = 1f; isDone = true; completed?.Invoke(this); }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal int handle;
        public string name { get; internal set; }
        public int buildIndex { get; internal set; }
        /// <summary>
        /// Here any valid scene counts as loaded; in Unity a scene can be valid yet not loaded.
        /// </summary>
        public bool isLoaded => handle != 0;
        public bool IsValid() => handle != 0;
        public static bool operator ==(Scene a, Scene b) => a.handle == b.handle;
        public static bool operator !=(Scene a, Scene b) => a.handle != b.handle;
        public override bool Equals(object o) => o is Scene s && s.handle == handle;
        public override int GetHashCode() => handle;
    }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        static Scene active;
        static int nextHandle = 1;
        static (int index, AsyncOperation op)? pending;
        static readonly List<(int index, AsyncOperation op)> loading = new List<(int, AsyncOperation)>();

        public static int sceneCountInBuildSettings => scenes.Count;
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        /// <summary>Raised by the stand-in when a scene starts, for the host to print.</summary>
        public static event Action<Scene> SceneStarted;

        /// <summary>Host side: adds a scene to the build list; its index is the order of registration.</summary>
        public static void Register(string name, Action build) => scenes.Add((name, build));
        internal static void Reset() { scenes.Clear(); active = default; pending = null; loading.Clear(); }

        public static Scene GetActiveScene() => active;
        internal static Scene SceneFor(int handle, bool persistent) =>
            persistent ? new Scene { handle = -1, name = "DontDestroyOnLoad", buildIndex = -1 } : active.handle == handle ? active : new Scene { handle = handle };

        static int IndexOf(string name)
        {
            int i = scenes.FindIndex(s => s.name == name || s.name.EndsWith("/" + name));
            if (i < 0) throw new ArgumentException($"Scene '{name}' couldn't be loaded because it has not been added to the build settings");
            return i;
        }

        public static void LoadScene(string name) => LoadScene(IndexOf(name));
        public static void LoadScene(int index) { if (index < 0 || index >= scenes.Count) throw new ArgumentException($"Scene with build index {index} is not in the build settings"); pending = (index, null); }
        /// <summary>
        /// The mode is ignored in this stub, so Additive replaces the scene as Single does, unlike
        /// Unity, which adds it alongside.
        /// </summary>
        public static void LoadScene(string name, LoadSceneMode mode) => LoadScene(name);
        public static AsyncOperation LoadSceneAsync(string name) => LoadSceneAsync(IndexOf(name));
        /// <summary>
        /// Mode is ignored here too: an additive async load also replaces the active scene.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode) => LoadSceneAsync(name);
        public static AsyncOperation LoadSceneAsync(int index)
        {
            var op = new AsyncOperation();
            loading.Add((index, op));
            return op;
        }

        /// <summary>Loads a scene now (host side: the first scene).</summary>
        public static void LoadNow(string name) { pending = null; Load(IndexOf(name)); }

        /// <summary>Called at the start of each frame: applies a LoadScene, and moves background loads on.</summary>
        internal static void ProcessPending()
        {
            if (pending.HasValue) { var p = pending.Value; pending = null; Load(p.index); }
            foreach (var l in loading.ToList())
            {
                // Loading takes a few frames and stops at 0.9 while activation is not allowed.
                l.op.progress = Math.Min(0.9f, l.op.progress + 0.3f);
                if (l.op.progress >= 0.9f && l.op.allowSceneActivation)
                {
                    loading.Remove(l);
                    Load(l.index);
                    l.op.Complete();
                }
            }
        }

        static void Load(int index)
        {
            Engine.UnloadScene();
            active = new Scene { handle = ++nextHandle, name = scenes[index].name, buildIndex = index };
            Engine.currentSceneHandle = active.handle;
            Time.LevelLoaded();
            SceneStarted?.Invoke(active);
            Engine.BeginDeferred();
            try { scenes[index].build(); }
            finally { Engine.EndDeferred(); }
            // sceneLoaded always reports Single, even for an Additive request.
            sceneLoaded?.Invoke(active, LoadSceneMode.Single);
        }
    }
}
