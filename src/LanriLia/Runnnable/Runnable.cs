/*
 * Contract with a single Run method that takes no arguments.
 */
namespace LanriLia.Runnnable {

    public interface Runnable {
        void Run();
    }
}
