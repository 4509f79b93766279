/*
 * Action object that can be executed or cancelled, each call returning a bool.
 */
namespace CU.ShMem
{
    public interface ICallback
    {
        bool Execute();
        bool Cancel();
    }
}
