// Stand-in for the Unity engine (UnityEngine): coroutines, the yield instructions and Invoke. Not the real engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool done;

        // What the running enumerator yielded, and when.
        internal object waitFor;
        internal int waitFrame;
        internal double waitTime;
        internal int waitFixed;
        internal int waitEnd;

        internal Coroutine()
        {
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class WaitForFixedUpdate : YieldInstruction
    {
    }

    // Waits while keepWaiting is true, checked once a frame.
    public abstract class CustomYieldInstruction
    {
        /// <summary>
        /// Unlike Unity's CustomYieldInstruction, this class does not implement IEnumerator, so
        /// only the keepWaiting check below reads it and it cannot be stepped as an enumerator.
        /// </summary>
        public abstract bool keepWaiting { get; }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone
        {
            // Always true in this stub; in Unity, isDone stays false until the operation has
            // finished.
            get { return true; }
        }
    }

    // Resources.LoadAsync: done at once.
    public class ResourceRequest : AsyncOperation
    {
        readonly Object loaded;

        internal ResourceRequest(Object loaded)
        {
            this.loaded = loaded;
        }

        public Object asset
        {
            get { return loaded; }
        }
    }

    internal enum CoroutinePhase
    {
        Frame,
        Fixed,
        EndOfFrame
    }

    // Runs the coroutines and Invoke calls of every MonoBehaviour.
    internal static class Coroutines
    {
        static readonly List<Coroutine> running = new List<Coroutine>();
        static readonly List<InvokeCall> invokes = new List<InvokeCall>();

        class InvokeCall
        {
            public MonoBehaviour owner;
            public string methodName;
            public double due;
        }

        internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null)
            {
                throw new NullReferenceException("routine is null");
            }
            if (owner.IsDestroyed || !owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            Coroutine co = new Coroutine();
            co.owner = owner;
            co.methodName = methodName;
            co.stack.Push(routine);
            running.Add(co);
            Resume(co);
            return co;
        }

        internal static Coroutine StartByName(MonoBehaviour owner, string methodName)
        {
            MethodInfo method = Messages.Find(owner.GetType(), methodName, 0);
            if (method == null || !typeof(IEnumerator).IsAssignableFrom(method.ReturnType))
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            IEnumerator routine = (IEnumerator)method.Invoke(owner, null);
            return Start(owner, routine, methodName);
        }

        internal static void Stop(Coroutine co)
        {
            if (co == null)
            {
                return;
            }
            co.done = true;
            running.Remove(co);
        }

        internal static void StopByName(MonoBehaviour owner, string methodName)
        {
            foreach (Coroutine co in running.ToArray())
            {
                if (co.owner == (object)owner && co.methodName == methodName)
                {
                    Stop(co);
                }
            }
        }

        internal static void StopAll(MonoBehaviour owner)
        {
            foreach (Coroutine co in running.ToArray())
            {
                if (co.owner == (object)owner)
                {
                    Stop(co);
                }
            }
        }

        // When an object is deactivated or destroyed its coroutines end.
        internal static void StopAllOn(GameObject go)
        {
            foreach (Coroutine co in running.ToArray())
            {
                if (co.owner.gameObject == (object)go)
                {
                    Stop(co);
                }
            }
        }

        internal static void Clear()
        {
            foreach (Coroutine co in running)
            {
                co.done = true;
            }
            running.Clear();
            invokes.Clear();
        }

        // Runs the coroutine up to its next yield.
        static void Resume(Coroutine co)
        {
            while (true)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop(co);
                    return;
                }
                if (co.done)
                {
                    return;
                }
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0)
                    {
                        Stop(co);
                        return;
                    }
                    continue;
                }
                object yielded = top.Current;
                if (yielded is IEnumerator)
                {
                    co.stack.Push((IEnumerator)yielded);
                    continue;
                }
                co.waitFor = yielded;
                co.waitFrame = EngineLoop.frame;
                co.waitTime = EngineLoop.now;
                co.waitFixed = EngineLoop.fixedCount;
                co.waitEnd = EngineLoop.endCount;
                return;
            }
        }

        static CoroutinePhase PhaseOf(object waitFor)
        {
            if (waitFor is WaitForFixedUpdate)
            {
                return CoroutinePhase.Fixed;
            }
            if (waitFor is WaitForEndOfFrame)
            {
                return CoroutinePhase.EndOfFrame;
            }
            return CoroutinePhase.Frame;
        }

        static bool Ready(Coroutine co)
        {
            object w = co.waitFor;
            if (w is WaitForFixedUpdate)
            {
                return EngineLoop.fixedCount > co.waitFixed;
            }
            if (w is WaitForEndOfFrame)
            {
                return EngineLoop.endCount > co.waitEnd;
            }
            if (w is Coroutine)
            {
                return ((Coroutine)w).done;
            }
            if (EngineLoop.frame <= co.waitFrame)
            {
                return false;
            }
            if (w is WaitForSeconds)
            {
                return EngineLoop.now - co.waitTime >= ((WaitForSeconds)w).seconds - 1e-6;
            }
            if (w is WWW)
            {
                // The frame loop waits for the network, so simulated time never runs ahead of it.
                ((WWW)w).WaitUntilDone();
                return true;
            }
            if (w is CustomYieldInstruction)
            {
                return !((CustomYieldInstruction)w).keepWaiting;
            }
            if (w is AsyncOperation)
            {
                return ((AsyncOperation)w).isDone;
            }
            return true;
        }

        internal static void Run(CoroutinePhase phase)
        {
            foreach (Coroutine co in running.ToArray())
            {
                if (co.done || PhaseOf(co.waitFor) != phase)
                {
                    continue;
                }
                if (co.owner.IsDestroyed || !co.owner.gameObject.activeInHierarchy)
                {
                    Stop(co);
                    continue;
                }
                if (Ready(co))
                {
                    Resume(co);
                }
            }
        }

        internal static void AddInvoke(MonoBehaviour owner, string methodName, float time)
        {
            InvokeCall call = new InvokeCall();
            call.owner = owner;
            call.methodName = methodName;
            call.due = EngineLoop.now + time;
            invokes.Add(call);
        }

        internal static void CancelInvoke(MonoBehaviour owner, string methodName)
        {
            invokes.RemoveAll(c => c.owner == (object)owner && (methodName == null || c.methodName == methodName));
        }

        internal static void RunInvokes()
        {
            foreach (InvokeCall call in invokes.ToArray())
            {
                if (call.due > EngineLoop.now + 1e-6 || !invokes.Contains(call))
                {
                    continue;
                }
                invokes.Remove(call);
                if (call.owner.IsDestroyed)
                {
                    continue;
                }
                MethodInfo method = Messages.Find(call.owner.GetType(), call.methodName, 0);
                if (method == null)
                {
                    Debug.LogError("Trying to Invoke method: " + call.owner.GetType().Name + "." + call.methodName + " couldn't be called.");
                    continue;
                }
                Messages.Call(call.owner, method, null);
            }
        }
    }
}
