/*
 * Exposes one ErgonomicName through a read-only property.
 */
namespace com.dallezo.jmaf {
    public interface ErgonomicNameProvider {
        ErgonomicName ErgonomicName { get; }
    }
}
