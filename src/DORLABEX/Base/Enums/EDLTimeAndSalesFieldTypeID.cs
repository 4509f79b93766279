/*
 * Int-backed time-and-sales field kinds, None = 0 through Long = 3.
 */
namespace DORLABEX.Base.Enums
{
    public enum EDLTimeAndSalesFieldTypeID : int
    {
        None,
        Tick,
        Short,
        Long
    }
}
