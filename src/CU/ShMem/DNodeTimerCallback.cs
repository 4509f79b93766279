/*
 * Internal callback that takes the unsigned 64-bit ID of a timer.
 */
namespace CU.ShMem
{
    internal delegate void DNodeTimerCallback(ulong timerID);
}
