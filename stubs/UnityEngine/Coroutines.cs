// Part of the stand-in of Unity 4 (not Unity itself): coroutines and what they can wait for.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public class AsyncOperation : YieldInstruction
    {
        internal string level;
        internal int framesLeft;
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal const int NextFrame = 0, Fixed = 1, EndOfFrame = 2, Nested = 3;
        static readonly List<Coroutine> running = new List<Coroutine>();
        static int tickNow;

        MonoBehaviour owner;
        IEnumerator routine;
        string name;
        bool done, stopped;
        int kind, frame, tick;
        double until;
        object waitOn;
        List<Coroutine> waiters;

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (routine == null) return null;
            if (!owner.gameObject.activeInHierarchy || !owner.gameObject.inScene)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{owner.name}' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner, routine = routine, name = name };
            running.Add(c);
            c.Resume();
            return c;
        }

        void Resume()
        {
            while (!stopped)
            {
                if (!owner || !owner.gameObject.activeInHierarchy) { End(false); return; }
                bool more;
                try { more = routine.MoveNext(); }
                catch (Exception e) { Debug.LogException(e); more = false; }
                if (stopped) return;
                if (!more) { End(true); return; }
                if (!Wait(routine.Current)) return;
            }
        }

        // Records what the coroutine waits for; true when it can go on at once.
        bool Wait(object y)
        {
            waitOn = y; frame = Time.frameCount; tick = tickNow; until = 0; kind = NextFrame;
            switch (y)
            {
                case WaitForSeconds w: until = Time.t + w.seconds; break;
                // This is resumed by the fixed pass that Host.Step runs exactly once each frame;
                // in Unity it resumes after each fixed step, and a frame may have none or several.
                case WaitForFixedUpdate: kind = Fixed; break;
                case WaitForEndOfFrame: kind = EndOfFrame; break;
                case Coroutine c:
                    if (c.done) return true;
                    kind = Nested;
                    (c.waiters ??= new List<Coroutine>()).Add(this);
                    break;
            }
            return false;
        }

        void End(bool completed)
        {
            done = completed; stopped = true;
            running.Remove(this);
            if (completed && waiters != null)
                foreach (var w in waiters) if (!w.stopped) w.Resume();
        }

        internal static void Stop(MonoBehaviour owner, string name)
        {
            foreach (var c in running.ToList())
                if (ReferenceEquals(c.owner, owner) && (name == null || c.name == name)) { c.stopped = true; running.Remove(c); }
        }

        internal static void Pass(int kind)
        {
            tickNow++;
            foreach (var c in running.ToList())
            {
                if (c.stopped || c.kind != kind) continue;
                bool ready = kind == NextFrame
                    ? Time.frameCount > c.frame && Time.t >= c.until && !(c.waitOn is AsyncOperation op && !op.isDone)
                    : c.tick < tickNow;
                if (ready) c.Resume();
            }
        }

        internal static void Clear()
        {
            foreach (var c in running) c.stopped = true;
            running.Clear();
        }
    }
}
