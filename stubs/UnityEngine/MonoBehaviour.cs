// Stand-in for the Unity engine's MonoBehaviour, coroutines and yield instructions (UnityEngine), written for this project.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        // Lifecycle state kept by Host.
        internal bool awoken, onEnabled, started;
        protected MonoBehaviour() { }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new System.NullReferenceException("routine is null");
            if (go == null || destroyed || !go.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the game object '{name}' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine);
            Host.coroutines.Add(c);
            c.Step();
            return c;
        }

        public void StopAllCoroutines() => Host.StopCoroutines(this);

        // Calls the named method after the given time (scaled).
        public void Invoke(string methodName, float time) => Host.invokes.Add(new Host.PendingInvoke { owner = this, method = methodName, due = Time.time + time });

        public void CancelInvoke() => Host.invokes.RemoveAll(i => ReferenceEquals(i.owner, this));
    }

    public class YieldInstruction { internal YieldInstruction() { } }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    // A running coroutine: a stack of iterators (a yielded IEnumerator runs inside the one that yielded it).
    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;          // what the top iterator waits for
        internal int waitFrame;        // frame in which it started waiting
        internal int waitPhase;        // Host phase in which it started waiting
        internal float waitUntil;      // for WaitForSeconds
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; stack.Push(routine); }

        // Runs until the next wait or the end.
        internal void Step()
        {
            while (!done && stack.Count > 0)
            {
                var top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (System.Exception e) { Debug.LogException(e); done = true; return; }
                if (!more) { stack.Pop(); continue; }
                var y = top.Current;
                if (y is IEnumerator nested) { stack.Push(nested); continue; }
                wait = y;
                waitFrame = Host.frameCount;
                waitPhase = Host.phase;
                if (y is WaitForSeconds w) waitUntil = Time.time + w.seconds;
                return;
            }
            done = true;
        }

        // Whether the wait is over, in the update phase (endOfFrame false) or at the end of the frame.
        internal bool Ready(bool endOfFrame)
        {
            switch (wait)
            {
                case WaitForEndOfFrame _: return endOfFrame && waitPhase < Host.phase;
                case Coroutine other: return !endOfFrame && other.done;
                case Networking.UnityWebRequestAsyncOperation op: return !endOfFrame && op.isDone;
                case WaitForSeconds _: return !endOfFrame && Host.frameCount > waitFrame && Time.time >= waitUntil;
                default: return !endOfFrame && Host.frameCount > waitFrame;
            }
        }
    }
}
