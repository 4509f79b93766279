/*
 * Interface for identified objects that report their state and invariants as strings.
 */
namespace CommonUtility.Logger
{
    public interface LoggableObject : IdentifiedObject
    {
        string GetState();

        string GetInvariants();
    }
}
