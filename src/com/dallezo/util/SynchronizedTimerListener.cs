/*
 * Declares a listener interface whose single parameterless method, OnTimerTick, returns nothing.
 */
namespace com.dallezo.util
{
    public interface SynchronizedTimerListener
    {
        void OnTimerTick();
    }
}
