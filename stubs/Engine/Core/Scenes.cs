// Stand-in for the Unity engine: scenes (SceneManager, Scene, LoadSceneMode); a scene is the view Resources/Scenes/<name>.json.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene : IEquatable<Scene>
    {
        internal int h, bi;
        internal string n;
        public string name => n;
        public int buildIndex => h == 0 ? -1 : bi;
        public int handle => h;
        public string path => h == 0 ? "" : "Assets/Scenes/" + n + ".unity";
        public bool isLoaded { get { var me = h; return SceneManager.loaded.Any(s => s.h == me); } }
        public bool IsValid() => h != 0;
        public int rootCount => GetRootGameObjects().Length;
        public GameObject[] GetRootGameObjects() { var me = h; return Life.LiveObjects().Where(g => g.tf.parent0 == null && g.scene == me).ToArray(); }
        public bool Equals(Scene o) => h == o.h;
        public override bool Equals(object o) => o is Scene s && Equals(s);
        public override int GetHashCode() => h;
        public static bool operator ==(Scene a, Scene b) => a.h == b.h;
        public static bool operator !=(Scene a, Scene b) => a.h != b.h;
    }

    public class SceneManager
    {
        internal static readonly List<Scene> loaded = new List<Scene>();
        static readonly List<string> buildOrder = new List<string>();
        static readonly List<(string name, LoadSceneMode mode, AsyncOperation op)> pending = new List<(string, LoadSceneMode, AsyncOperation)>();
        static Scene active;
        static int nextHandle = 1;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        public static int sceneCount => loaded.Count;
        public static int sceneCountInBuildSettings => buildOrder.Count;
        public static Scene GetActiveScene() => active;
        public static Scene GetSceneByName(string name) => loaded.FirstOrDefault(s => s.n == name);
        public static Scene GetSceneAt(int index) => loaded[index];
        public static bool SetActiveScene(Scene scene) { if (!scene.isLoaded) return false; active = scene; Life.ActiveSceneHandle = scene.h; return true; }

        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(int sceneBuildIndex) => LoadScene(NameOf(sceneBuildIndex));
        public static void LoadScene(string sceneName, LoadSceneMode mode) => pending.Add((sceneName, mode, new AsyncOperation()));
        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => LoadSceneAsync(NameOf(sceneBuildIndex));
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var op = new AsyncOperation();
            pending.Add((sceneName, mode, op));
            return op;
        }
        static string NameOf(int i) => i >= 0 && i < buildOrder.Count ? buildOrder[i] : throw new ArgumentException("Scene with build index " + i + " is not known");

        // Loads are done at the start of the next frame, in request order.
        internal static void ProcessPending()
        {
            while (pending.Count > 0 && pending[0].op.allowSceneActivation)
            {
                var p = pending[0];
                pending.RemoveAt(0);
                DoLoad(p.name, p.mode);
                p.op.Finish();
            }
        }

        static void DoLoad(string name, LoadSceneMode mode)
        {
            bool boot = active.h == 0;
            if (!buildOrder.Contains(name)) buildOrder.Add(name);
            var sc = new Scene { h = nextHandle++, n = name, bi = buildOrder.IndexOf(name) };
            if (mode == LoadSceneMode.Single)
            {
                foreach (var g in Life.LiveObjects().ToArray())
                    if (g.tf.parent0 == null && g.scene != Life.DdolScene) Life.Kill(g);
                foreach (var old in loaded) sceneUnloaded?.Invoke(old);
                loaded.Clear();
                active = sc;
                Life.ActiveSceneHandle = sc.h;
                Time.levelLoadTime = (float)Time.t;
            }
            loaded.Add(sc);
            Loader.LoadScene(name, sc.h);
            if (!boot && mode == LoadSceneMode.Single)
                foreach (var c in Life.ActiveComponents().ToArray()) if (!c.dead) Life.Call(c, "OnLevelWasLoaded", sc.bi, false);
            sceneLoaded?.Invoke(sc, mode);
        }
    }
}
