/*
 * Exposes a read-only integer ID, which the logging helpers print after a type name.
 */
namespace CommonUtility
{
    public interface IdentifiedObject
    {
        int ID { get; }
    }
}
