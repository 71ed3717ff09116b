// Stand-in for UnityEngine's MonoBehaviour, Coroutine and yield instructions (Unity engine is not available here).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Messages (Awake, OnEnable, Start, FixedUpdate, Update, OnDisable, OnDestroy) are found by name
    /// through reflection, private ones too. `new` of one is allowed; its gameObject stays null.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, onEnabledCalled, started;

        public Coroutine StartCoroutine(IEnumerator routine) => Coroutines.Start(this, routine, null);

        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo m = Messages.Find(GetType(), methodName);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            return Coroutines.Start(this, m.Invoke(this, null) as IEnumerator, methodName);
        }

        public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
        public void StopCoroutine(string methodName) => Coroutines.Stop(this, methodName);

        public static void print(object message) => Debug.Log(message);

        /// <summary>Brings Awake/OnEnable/OnDisable in line with the object's state.</summary>
        internal void Sync()
        {
            if (destroyed) return;
            bool live = go == null || go.Live;
            if (go != null && go.Live && !awoken)
            {
                awoken = true;
                Messages.Send(this, "Awake");
                if (destroyed) return;
                live = go.Live;
            }
            bool en = go != null && live && enabled && awoken;
            if (en && !onEnabledCalled) { onEnabledCalled = true; Messages.Send(this, "OnEnable"); }
            else if (!en && onEnabledCalled) { onEnabledCalled = false; Messages.Send(this, "OnDisable"); }
            if (!live) Coroutines.StopAll(this);
        }
    }

    /// <summary>Finds and calls Unity messages by name.</summary>
    internal static class Messages
    {
        static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo Find(Type type, string name)
        {
            if (cache.TryGetValue((type, name), out MethodInfo m)) return m;
            for (Type t = type; t != null && t != typeof(object) && m == null; t = t.BaseType)
                m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            cache[(type, name)] = m;
            return m;
        }

        /// <summary>Calls the message if the behaviour has it; an IEnumerator result runs as a coroutine; exceptions are logged, as Unity does.</summary>
        internal static void Send(MonoBehaviour mb, string name)
        {
            MethodInfo m = Find(mb.GetType(), name);
            if (m == null) return;
            int depth = Cloner.fillDepth;
            Cloner.fillDepth = 0;
            try
            {
                if (m.Invoke(mb, null) is IEnumerator e) Coroutines.Start(mb, e, null);
            }
            catch (TargetInvocationException ex) { EngineLoop.LogException(ex.InnerException ?? ex); }
            finally { Cloner.fillDepth = depth; }
        }
    }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;
        internal object waitFor;      // Coroutine or AsyncOperation being waited on
        internal bool endOfFrame;     // waiting for the end of frame number resumeFrame
        internal int resumeFrame;     // earliest frame to resume in
        internal double resumeTime;   // earliest game time to resume at
    }

    /// <summary>
    /// Coroutine scheduler. A coroutine runs to its first yield when started; then `null` (or any
    /// other value) resumes it next frame, WaitForSeconds once that much game time has passed,
    /// WaitForEndOfFrame at the end of the current frame, an IEnumerator is run nested and a
    /// Coroutine/AsyncOperation waited for. Coroutines stop when their object is destroyed or deactivated.
    /// </summary>
    internal static class Coroutines
    {
        internal static readonly List<Coroutine> running = new List<Coroutine>();

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (routine == null) return null;
            if (owner.go != null && !owner.go.Live)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner, methodName = name };
            co.stack.Push(routine);
            running.Add(co);
            Step(co);
            return co;
        }

        static bool OwnerAlive(Coroutine co) => !co.owner.destroyed && (co.owner.go == null || co.owner.go.Live);

        internal static void Step(Coroutine co)
        {
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception ex) { EngineLoop.LogException(ex); co.done = true; break; }
                if (co.done) break;
                if (!moved)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) co.done = true;
                    continue;
                }
                object y = top.Current;
                co.waitFor = null; co.endOfFrame = false; co.resumeTime = 0;
                co.resumeFrame = EngineLoop.frameCount + 1;
                if (y is IEnumerator nested) { co.stack.Push(nested); continue; }
                if (y is WaitForSeconds ws) co.resumeTime = EngineLoop.now + ws.seconds;
                else if (y is WaitForEndOfFrame)
                {
                    co.endOfFrame = true;
                    co.resumeFrame = EngineLoop.inFrame && !EngineLoop.pastEndOfFrame ? EngineLoop.frameCount : EngineLoop.frameCount + 1;
                }
                else if (y is Coroutine c) { if (c.done) continue; co.waitFor = c; }
                else if (y is AsyncOperation op) { if (op.isDone) continue; co.waitFor = op; }
                return;
            }
            running.Remove(co);
        }

        static bool Ready(Coroutine co)
        {
            if (co.waitFor is Coroutine c) return c.done;
            if (co.waitFor is AsyncOperation op) return op.isDone;
            return EngineLoop.frameCount >= co.resumeFrame && EngineLoop.now + 1e-6 >= co.resumeTime;
        }

        /// <summary>Resumes the coroutines that are due (endOfFrame: the WaitForEndOfFrame ones).</summary>
        internal static void Resume(bool endOfFrame)
        {
            foreach (Coroutine co in running.ToArray())
            {
                if (co.done) { running.Remove(co); continue; }
                if (!OwnerAlive(co)) { co.done = true; running.Remove(co); continue; }
                if (co.endOfFrame != endOfFrame || !Ready(co)) continue;
                Step(co);
            }
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine co in running.ToArray())
                if (co.owner == (object)owner) { co.done = true; running.Remove(co); }
        }

        internal static void Stop(MonoBehaviour owner, string name)
        {
            foreach (Coroutine co in running.ToArray())
                if (co.owner == (object)owner && co.methodName == name) { co.done = true; running.Remove(co); }
        }
    }
}
