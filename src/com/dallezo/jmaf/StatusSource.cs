/*
 * Exposes an int Status and a description, with listeners that can be registered and removed.
 */
namespace com.dallezo.jmaf {

    public interface StatusSource {
        int Status { get; }
        StatusDescription StatusDescription { get; }
        void AddStatusListener(StatusListener statusListener);
        void RemoveStatusListener(StatusListener statusListener);
    }
}
