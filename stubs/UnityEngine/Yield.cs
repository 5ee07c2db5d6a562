// Stand-in for Unity's yield instructions (UnityEngine.YieldInstruction, WaitForSeconds,
// Coroutine, AsyncOperation): values a coroutine yields; the engine resumes on them.
namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal Coroutine()
        {
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal AsyncOperation()
        {
        }

        public bool isDone { get; internal set; }
    }
}
