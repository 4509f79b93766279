/*
 * Read-only wrapper around an ENodeRunState value, created implicitly from the enum, with one test
 * property per state. IsFinished is true for both Idle and Error, so a node that never ran and one
 * that failed both count as finished.
 */
namespace CU.ShMem
{
    public struct TNodeRunState
    {
        public readonly ENodeRunState Value;

        public static implicit operator TNodeRunState(ENodeRunState value)
        {
            return new TNodeRunState(value);
        }

        public TNodeRunState(ENodeRunState value)
        {
            Value = value;
        }

        public bool IsIdle { get { return Value == ENodeRunState.Idle; } }
        public bool IsError { get { return Value == ENodeRunState.Error; } }
        public bool IsStarting { get { return Value == ENodeRunState.Starting; } }
        public bool IsRunning { get { return Value == ENodeRunState.Running;} }
        public bool IsStopping { get { return Value == ENodeRunState.Stopping; } }
        public bool IsFinished { get { return Value == ENodeRunState.Idle || Value == ENodeRunState.Error; } }
    }
}
