// Stand-in for UnityEngine (Unity engine): Coroutine and the yield instructions.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Phase
        {
            Update,
            Fixed,
            EndOfFrame
        }

        internal readonly MonoBehaviour Owner;
        internal readonly IEnumerator Root;
        internal readonly string MethodName;
        internal readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
        internal bool Done;
        private object waitingFor;
        private int resumeFrame;
        private double resumeTime;
        private Phase phase;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            Owner = owner;
            Root = routine;
            MethodName = methodName;
            Stack.Push(routine);
        }

        internal object WaitingFor
        {
            get { return waitingFor; }
        }

        internal void Finish()
        {
            Done = true;
        }

        internal void Wait(object instruction)
        {
            waitingFor = instruction;
            resumeFrame = Time.frameCount + 1;
            phase = Phase.Update;
            WaitForSeconds seconds = instruction as WaitForSeconds;
            if (seconds != null)
            {
                resumeTime = Time.timeValue + seconds.seconds;
            }
            else if (instruction is WaitForEndOfFrame)
            {
                phase = Phase.EndOfFrame;
                resumeFrame = Engine.InEndOfFrame ? Time.frameCount + 1 : Time.frameCount;
            }
            else if (instruction is WaitForFixedUpdate)
            {
                phase = Phase.Fixed;
            }
        }

        internal bool Ready(Phase current)
        {
            if (current != phase || Time.frameCount < resumeFrame)
            {
                return false;
            }
            if (waitingFor is WaitForSeconds)
            {
                return Time.timeValue >= resumeTime - 1e-6;
            }
            Coroutine other = waitingFor as Coroutine;
            if (other != null)
            {
                return other.Done;
            }
            AsyncOperation op = waitingFor as AsyncOperation;
            if (op != null)
            {
                return op.isDone;
            }
            return true;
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

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current
        {
            get { return null; }
        }

        public bool MoveNext()
        {
            return keepWaiting;
        }

        public virtual void Reset()
        {
        }
    }

    public class WaitForSecondsRealtime : CustomYieldInstruction
    {
        private double until = -1;

        public WaitForSecondsRealtime(float time)
        {
            waitTime = time;
        }

        public float waitTime { get; set; }

        /// <summary>
        /// Counts simulated unscaled time; Unity counts real time since startup.
        /// </summary>
        public override bool keepWaiting
        {
            get
            {
                if (until < 0)
                {
                    until = Time.unscaledTimeValue + waitTime;
                }
                if (Time.unscaledTimeValue >= until - 1e-6)
                {
                    until = -1;
                    return false;
                }
                return true;
            }
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        private bool done;

        public bool isDone
        {
            get { return done; }
        }

        // Stand-in: whoever runs the operation marks it done (scene loads).
        internal void Complete()
        {
            done = true;
        }
    }
}
