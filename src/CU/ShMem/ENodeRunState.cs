/*
 * States a node's run can take, from Idle to Stopping, plus Error and Uninitialized.
 */
namespace CU.ShMem
{
    public enum ENodeRunState
    {
        Idle,
        Starting,
        Running,
        Stopping,
        Error,
        Uninitialized
    }
}
