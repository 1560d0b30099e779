// Stands in for the Unity engine: coroutines and what they yield (UnityEngine.Coroutine,
// WaitForSeconds, WaitForFixedUpdate). Simulation resumes them in the phases Unity does.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { FRAME, SECONDS, FIXED_UPDATE, COROUTINE, DONE }

        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        private readonly Stack<IEnumerator> _stack = new Stack<IEnumerator>();
        internal Wait wait;
        private float _resumeAt;
        private Coroutine _awaited;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
            _stack.Push(routine);
        }

        internal bool Ready(Wait phase) =>
            wait == phase && (phase != Wait.SECONDS || Time.time >= _resumeAt)
            || wait == Wait.COROUTINE && phase == Wait.FRAME && _awaited.wait == Wait.DONE;

        /// <summary>Runs the routine up to its next yield.</summary>
        internal void Resume()
        {
            while (wait != Wait.DONE)
            {
                IEnumerator top = _stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (System.Exception e)
                {
                    Debug.LogError(e);
                    Stop();
                    return;
                }
                if (!more)
                {
                    _stack.Pop();
                    if (_stack.Count == 0)
                        Stop();
                    continue;
                }
                if (wait == Wait.DONE)
                    return;
                switch (top.Current)
                {
                    case IEnumerator nested:
                        _stack.Push(nested);
                        continue;
                    case WaitForSeconds seconds:
                        wait = Wait.SECONDS;
                        _resumeAt = Time.time + seconds.seconds;
                        return;
                    case WaitForFixedUpdate _:
                        wait = Wait.FIXED_UPDATE;
                        return;
                    case Coroutine other:
                        wait = Wait.COROUTINE;
                        _awaited = other;
                        return;
                    // Any other yielded value, null included, waits one frame here, whereas Unity
                    // resumes after WaitForEndOfFrame later in the same frame and holds on an
                    // AsyncOperation until it completes.
                    default:
                        wait = Wait.FRAME;
                        return;
                }
            }
        }

        internal void Stop()
        {
            wait = Wait.DONE;
            owner.coroutines.Remove(this);
        }
    }
}
