/*
 * Int-backed data point time kinds: Index = 0, DateTime = 1, Now = 2.
 */
namespace DORLABEX.Base.Enums
{
    public enum EDPTimeType : int
    {
        Index,
        DateTime,
        Now
    }
}
