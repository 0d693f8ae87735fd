// Stand-in for the Unity engine: the frame loop, object registry, lifecycle messages by reflection, and Time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        public static int FrameCount;
        public static bool QuitRequested;
        public static readonly List<string> OpenedUrls = new List<string>();
        // Exceptions thrown by game code inside messages and coroutines, and view loading problems.
        public static readonly List<string> Errors = new List<string>();
        internal static bool inFixed;
        static double fixedAcc;

        public static void Step()
        {
            FrameCount++;
            // Every step advances exactly 1/60 s of unscaled time, however much real time passes;
            // Unity measures the real frame time instead.
            Time.unscaledDeltaTime = 1f / 60f;
            Time.dt = Time.unscaledDeltaTime * Time.timeScale;
            Time.t += Time.dt;
            Time.ut += Time.unscaledDeltaTime;
            Input.NextFrame();
            SceneManager.ProcessPending();
            Life.FlushDestroys();
            Life.RunStarts();
            fixedAcc += Time.dt;
            // Unlike Unity, no Time.maximumDeltaTime cap limits the catch-up: with timeScale 10 a
            // step adds 1/6 s, which runs 8 fixed steps of 0.02 s and carries the rest.
            while (fixedAcc >= Time.fixedDeltaTime - 1e-7 && Time.fixedDeltaTime > 0)
            {
                fixedAcc -= Time.fixedDeltaTime;
                Time.ft += Time.fixedDeltaTime;
                inFixed = true;
                try
                {
                    Life.Tick(Life.FixedUpdate);
                    try { Physics.Simulate(Time.fixedDeltaTime); } catch (Exception e) { Life.Report(e); }
                    Coroutines.Pass(Coroutines.Fixed);
                }
                finally { inFixed = false; }
                Life.FlushDestroys();
            }
            Life.RunStarts();
            Life.Tick(Life.Update);
            Coroutines.Pass(Coroutines.Frame);
            Life.FlushDestroys();
            Life.Tick(Life.LateUpdate);
            Coroutines.Pass(Coroutines.EndOfFrame);
            Life.FlushDestroys();
            Life.Compact();
        }

        public static void Run(float seconds)
        {
            int n = (int)Math.Round(seconds * 60.0);
            for (int i = 0; i < n && !QuitRequested; i++) Step();
        }

        // Sends a message (e.g. OnApplicationPause, true) to every component of every active object.
        public static void Broadcast(string message, object arg = null)
        {
            foreach (var c in Life.ActiveComponents()) Life.Call(c, message, arg, false);
        }

        // All live root objects (scene and DontDestroyOnLoad), in creation order.
        public static GameObject[] Roots() => Life.LiveObjects().Where(g => g.tf.parent0 == null).ToArray();
    }

    public static class Time
    {
        internal static double t, ut, ft;
        internal static float dt, levelLoadTime;
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
        public static float time => inFixedPhase ? (float)ft : (float)t;
        public static float deltaTime => inFixedPhase ? fixedDeltaTime : dt;
        public static float unscaledTime => (float)ut;
        public static float unscaledDeltaTime { get; internal set; }
        /// <summary>
        /// Gives the simulated unscaled clock, not the real time since startup that Unity reports.
        /// </summary>
        public static float realtimeSinceStartup => (float)ut;
        public static float timeSinceLevelLoad => (float)t - levelLoadTime;
        static bool inFixedPhase => EngineLoop.inFixed;
    }

    // Registry of live objects and Unity's lifecycle rules.
    internal static class Life
    {
        internal const int DdolScene = -1;
        internal static int BuildingAsset;
        internal static int ActiveSceneHandle;
        static readonly List<GameObject> live = new List<GameObject>();
        static readonly List<(Component c, MethodInfo m)>[] ticking = { new List<(Component, MethodInfo)>(), new List<(Component, MethodInfo)>(), new List<(Component, MethodInfo)>() };
        static readonly List<Component> startQueue = new List<Component>();
        static readonly List<(Object o, double at)> destroyQueue = new List<(Object, double)>();
        static readonly Dictionary<(Type, string, bool), (MethodInfo m, Type p)[]> cache = new Dictionary<(Type, string, bool), (MethodInfo, Type)[]>();
        internal const int Update = 0, LateUpdate = 1, FixedUpdate = 2;
        static readonly string[] tickNames = { "Update", "LateUpdate", "FixedUpdate" };

        internal static IEnumerable<GameObject> LiveObjects() { foreach (var g in live.ToArray()) if (!g.dead) yield return g; }
        internal static IEnumerable<Component> ActiveComponents()
        {
            foreach (var g in LiveObjects()) if (g.activeInHierarchy) foreach (var c in g.comps.ToArray()) if (!c.dead) yield return c;
        }

        internal static void Register(GameObject g, int scene) { g.scene = scene; live.Add(g); }
        internal static void Track(Component c)
        {
            for (int i = 0; i < 3; i++) foreach (var (m, p) in Find(c.GetType(), tickNames[i], true)) if (p == null) ticking[i].Add((c, m));
        }
        // Turns a built (asset) hierarchy into live scene objects and wakes it up.
        internal static void GoLive(List<GameObject> roots, int scene)
        {
            foreach (var root in roots) foreach (var g in root.Tree(true).ToList()) { g.asset = false; Register(g, scene); foreach (var c in g.comps) Track(c); }
            foreach (var root in roots) Refresh(root);
        }
        internal static void SetScene(GameObject root, int scene) { foreach (var g in root.Tree(true)) g.scene = scene; }

        // Brings every component of the subtree in line with its object's active state.
        internal static void Refresh(GameObject g)
        {
            if (g.dead) return;
            foreach (var c in g.comps.ToArray()) Sync(c);
            foreach (var k in g.tf.kids.ToArray()) Refresh(k.gameObject);
        }
        internal static void Sync(Component c)
        {
            if (c.dead || c.go == null) return;
            if (c.go.activeInHierarchy)
            {
                if (!c.awoken) { c.awoken = true; Send(c, "Awake"); if (c.dead || !c.go.activeInHierarchy) return; }
                if (!c.live && c.On)
                {
                    c.live = true; Send(c, "OnEnable");
                    if (!c.started && !startQueue.Contains(c)) startQueue.Add(c);
                }
                else if (c.live && !c.On) { c.live = false; Send(c, "OnDisable"); }
            }
            else
            {
                if (c.live) { c.live = false; Send(c, "OnDisable"); }
                if (c is MonoBehaviour mb) Coroutines.StopAll(mb);
            }
        }

        internal static void RunStarts()
        {
            while (startQueue.Count > 0)
            {
                var batch = startQueue.ToArray();
                startQueue.Clear();
                foreach (var c in batch)
                    if (!c.started && c.live && !c.dead) { c.started = true; Send(c, "Start"); }
            }
        }

        internal static void Tick(int phase)
        {
            foreach (var (c, m) in ticking[phase].ToArray())
                if (c.started && c.live && !c.dead)
                    try { m.Invoke(c, null); } catch (Exception e) { Report(e); }
        }

        internal static void Compact()
        {
            live.RemoveAll(g => g.dead);
            foreach (var l in ticking) l.RemoveAll(x => x.c.dead);
            Coroutines.Compact();
        }

        internal static void QueueDestroy(Object o, float t) => destroyQueue.Add((o, Time.t + Math.Max(0, t)));
        internal static void FlushDestroys()
        {
            for (int guard = 0; guard < 10; guard++)
            {
                var due = destroyQueue.Where(d => d.at <= Time.t + 1e-6).ToList();
                if (due.Count == 0) return;
                destroyQueue.RemoveAll(d => d.at <= Time.t + 1e-6);
                foreach (var d in due) Kill(d.o);
            }
        }

        internal static void Kill(Object o)
        {
            if (o is null || o.dead) return;
            if (o is GameObject g)
            {
                var all = g.Tree(true).ToList();
                foreach (var x in all) foreach (var c in x.comps.ToArray()) if (c.live) { c.live = false; Send(c, "OnDisable"); }
                foreach (var x in all) foreach (var c in x.comps.ToArray()) if (!c.dead) KillComp(c);
                g.tf.parent0?.kids.Remove(g.tf);
                g.tf.parent0 = null;
                foreach (var x in all) x.dead = true;
            }
            else if (o is Transform) Debug.LogError("Destroying a Transform is not allowed");
            else if (o is Component c)
            {
                if (c.live) { c.live = false; Send(c, "OnDisable"); }
                KillComp(c);
                c.go?.comps.Remove(c);
            }
            else o.dead = true;
        }
        static void KillComp(Component c)
        {
            if (c.awoken) Send(c, "OnDestroy");
            if (c is MonoBehaviour mb) Coroutines.StopAll(mb);
            c.dead = true;
        }

        internal static void Report(Exception e)
        {
            while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
            EngineLoop.Errors.Add(e.ToString());
            Debug.logger.Log("Exception", e);
        }

        // Methods named `name` declared by the component's own classes (not the engine bases), most derived first.
        static (MethodInfo m, Type p)[] Find(Type t, string name, bool lifecycle)
        {
            if (cache.TryGetValue((t, name, lifecycle), out var m)) return m;
            var r = new List<(MethodInfo m, Type p)>();
            for (var x = t; x != null && x != typeof(object); x = x.BaseType)
            {
                if (lifecycle && (x == typeof(MonoBehaviour) || x == typeof(Behaviour) || x == typeof(Component) || x == typeof(Object))) break;
                foreach (var mi in x.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    var ps = mi.GetParameters();
                    if (mi.Name == name && ps.Length <= 1 && !mi.IsGenericMethodDefinition && !r.Any(o => (o.p == null) == (ps.Length == 0))) r.Add((mi, ps.Length == 0 ? null : ps[0].ParameterType));
                }
            }
            return cache[(t, name, lifecycle)] = r.ToArray();
        }

        internal static void Send(Component c, string name, object arg = null) => Call(c, name, arg, false);

        // Calls `name` on c with arg (or with no argument when the method takes none). Returns whether a receiver existed.
        internal static bool Call(Component c, string name, object arg, bool anyBase)
        {
            var ms = Find(c.GetType(), name, !anyBase);
            if (ms.Length == 0) return false;
            MethodInfo m = null; object[] args = null;
            foreach (var (mi, p) in ms)
                if (p != null && (arg == null ? !p.IsValueType : p.IsInstanceOfType(arg))) { m = mi; args = new[] { arg }; break; }
            if (m == null) foreach (var (mi, p) in ms) if (p == null) m = mi;
            if (m == null) return false;
            try
            {
                var r = m.Invoke(c, args);
                if (r is IEnumerator e && c is MonoBehaviour mb) mb.StartCoroutine(e);
            }
            catch (Exception e) { Report(e); }
            return true;
        }
    }
}
