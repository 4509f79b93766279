/*
 * Exposes one read-only flag that tells whether the implementer is invisible.
 */
namespace ValraTix {
    public interface GarnoTo {
        bool IsInvisible { get; }
    }
}
