// Stand-in for the Unity engine: coroutines, yield instructions, AsyncOperation and WWW.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction { internal float s; public WaitForSeconds(float seconds) { s = seconds; } }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public abstract class CustomYieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal IEnumerator it;
        internal MonoBehaviour owner;
        internal bool done;
        internal int kind, frame;
        internal double until;
        internal Func<bool> ready;
        internal Coroutine child, waiter;
        internal bool ownsChild;
    }

    /// <summary>
    /// Has no isDone or progress here, unlike Unity's AsyncOperation.
    /// </summary>
    public class AsyncOperation : YieldInstruction { }

    public sealed class WWW : CustomYieldInstruction
    {
        readonly string _url;
        public WWW(string url)
        {
            _url = url ?? "";
            if (!_url.StartsWith("file://") || !File.Exists(_url.Substring(7))) error = "No network in the engine stand-in: " + _url;
        }
        public string error { get; }
        public override bool keepWaiting => false;
        /// <summary>
        /// Always a new blank white 64x64 texture named after the URL's file name, not the
        /// downloaded image.
        /// </summary>
        public Texture2D texture => new Texture2D(64, 64) { name = Path.GetFileNameWithoutExtension(_url) };
    }

    // Coroutine scheduler: resumed in the frame phases of EngineLoop.Step.
    internal static class Coroutines
    {
        internal const int Frame = 0, EndOfFrame = 1, Fixed = 2;
        static readonly List<Coroutine> all = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour mb, IEnumerator routine)
        {
            if (routine == null) return null;
            if (mb.dead || !mb.gameObject.activeInHierarchy)
            {
                Debug.LogWarning("Coroutine couldn't be started because the game object '" + mb.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { it = routine, owner = mb };
            all.Add(co);
            Advance(co);
            return co;
        }

        static void Advance(Coroutine co)
        {
            bool more;
            try { more = co.it.MoveNext(); }
            catch (Exception e) { Life.Report(e); more = false; }
            if (!more || co.done)
            {
                co.done = true;
                var w = co.waiter;
                if (w != null && !w.done && w.child == co && !w.owner.dead) Advance(w);
                return;
            }
            var y = co.it.Current;
            co.frame = EngineLoop.FrameCount;
            co.kind = Frame; co.until = 0; co.ready = null; co.child = null; co.ownsChild = false;
            switch (y)
            {
                case WaitForSeconds w: co.until = Time.t + w.s; co.ready = () => Time.t >= co.until - 1e-6; break;
                case WaitForEndOfFrame _: co.kind = EndOfFrame; break;
                case WaitForFixedUpdate _: co.kind = Fixed; break;
                case Coroutine c: co.child = c; c.waiter = co; co.ready = () => c.done; break;
                case CustomYieldInstruction cy: co.ready = () => !cy.keepWaiting; break;
                case IEnumerator e:
                    var c2 = Start(co.owner, e);
                    co.child = c2; co.ownsChild = true; if (c2 != null) c2.waiter = co; co.ready = () => c2 == null || c2.done; break;
            }
        }

        internal static void Pass(int kind)
        {
            foreach (var co in all.ToArray())
            {
                if (co.done || co.kind != kind || co.owner.dead) continue;
                if (kind == Frame && co.frame >= EngineLoop.FrameCount && co.child == null) continue;
                if (co.ready != null && !co.ready()) continue;
                Advance(co);
            }
        }

        internal static void Stop(Coroutine co)
        {
            if (co == null) return;
            co.done = true;
            if (co.ownsChild) Stop(co.child);
        }
        internal static void StopAll(MonoBehaviour mb) { foreach (var co in all) if (co.owner == (object)mb) co.done = true; }
        internal static void Compact() => all.RemoveAll(c => c.done);
    }
}
