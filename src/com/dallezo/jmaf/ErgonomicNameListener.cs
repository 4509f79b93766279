/*
 * Listener whose single callback receives the ErgonomicName the change concerns.
 */
namespace com.dallezo.jmaf {
    public interface ErgonomicNameListener {
        void OnErgonomicNameChanged(ErgonomicName ergonomicName);
    }
}
