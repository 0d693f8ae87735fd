// Stand-in for the Unity engine: scenes (SceneManager, Scene); a scene is the view Resources/Scenes/<name>.json.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        internal int h, bi;
        internal string n;
        public string name => n;
    }

    public class SceneManager
    {
        static readonly List<string> buildOrder = new List<string>();
        static readonly List<string> pending = new List<string>();
        static Scene active;
        static int nextHandle = 1;

        public static Scene GetActiveScene() => active;
        public static void LoadScene(string sceneName) => pending.Add(sceneName);
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            pending.Add(sceneName);
            return new AsyncOperation();
        }

        // Loads are done at the start of the next frame, in request order.
        internal static void ProcessPending()
        {
            while (pending.Count > 0)
            {
                var name = pending[0];
                pending.RemoveAt(0);
                DoLoad(name);
            }
        }

        static void DoLoad(string name)
        {
            bool boot = active.h == 0;
            if (!buildOrder.Contains(name)) buildOrder.Add(name);
            var sc = new Scene { h = nextHandle++, n = name, bi = buildOrder.IndexOf(name) };
            foreach (var g in Life.LiveObjects().ToArray())
                if (g.tf.parent0 == null && g.scene != Life.DdolScene) Life.Kill(g);
            active = sc;
            Life.ActiveSceneHandle = sc.h;
            Time.levelLoadTime = (float)Time.t;
            RenderSettings.fog = false; // fog is a setting of the scene, off in every scene view
            Loader.LoadScene(name, sc.h);
            if (!boot)
                foreach (var c in Life.ActiveComponents().ToArray()) if (!c.dead) Life.Call(c, "OnLevelWasLoaded", sc.bi, false);
        }
    }
}
