// Stand-in for Unity's MonoBehaviour: messages, coroutines and Invoke, run by EngineHost's frame loop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool _awoken;
        [NonSerialized] internal bool _started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine(this, routine);
            EngineHost.StartCoroutine(coroutine);
            return coroutine;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                routine.Stop();
            }
        }

        public void StopAllCoroutines()
        {
            EngineHost.StopCoroutines(this);
        }

        public void Invoke(string methodName, float time)
        {
            EngineHost.Invoke(this, methodName, time);
        }

        public void CancelInvoke(string methodName)
        {
            EngineHost.CancelInvoke(this, methodName);
        }

    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }
    }

    /// <summary>
    /// Derives from YieldInstruction and cannot be reused, unlike Unity's WaitForSecondsRealtime,
    /// which is a CustomYieldInstruction with a settable waitTime.
    /// </summary>
    public sealed class WaitForSecondsRealtime : YieldInstruction
    {
        internal readonly float Seconds;

        public WaitForSecondsRealtime(float time)
        {
            Seconds = time;
        }
    }

    /// <summary>
    /// Derives from YieldInstruction and is not an IEnumerator, unlike Unity's
    /// CustomYieldInstruction, which implements IEnumerator; the waiting comes only from WaitFor
    /// checking keepWaiting.
    /// </summary>
    public abstract class CustomYieldInstruction : YieldInstruction
    {
        public abstract bool keepWaiting { get; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        private readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        private Func<bool> _ready;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Owner = owner;
            _stack.Push(routine);
        }

        internal MonoBehaviour Owner { get; private set; }
        internal bool Done { get; private set; }

        internal void Stop()
        {
            Done = true;
        }

        internal bool Ready
        {
            get { return _ready == null || _ready(); }
        }

        // Runs the routine to its next yield; what it yields decides when it goes on.
        internal void Advance()
        {
            while (!Done)
            {
                IEnumerator top = _stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception exception)
                {
                    Debug.LogException(exception);
                    Done = true;
                    return;
                }
                if (!moved)
                {
                    _stack.Pop();
                    if (_stack.Count == 0)
                    {
                        Done = true;
                    }
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator)
                {
                    _stack.Push((IEnumerator)current);
                    continue;
                }
                _ready = WaitFor(current);
                return;
            }
        }

        private static Func<bool> WaitFor(object instruction)
        {
            int frame = Time.frameCount;
            var seconds = instruction as WaitForSeconds;
            if (seconds != null)
            {
                float until = Time.time + seconds.Seconds;
                return () => Time.time >= until - 1e-4f;
            }
            var realtime = instruction as WaitForSecondsRealtime;
            if (realtime != null)
            {
                float until = Time.unscaledTime + realtime.Seconds;
                return () => Time.unscaledTime >= until - 1e-4f;
            }
            var custom = instruction as CustomYieldInstruction;
            if (custom != null)
            {
                return () => !custom.keepWaiting;
            }
            var other = instruction as Coroutine;
            if (other != null)
            {
                return () => other.Done;
            }
            return () => Time.frameCount > frame;
        }
    }
}
