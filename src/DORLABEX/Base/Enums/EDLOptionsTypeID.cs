/*
 * Byte-backed options kinds with explicit values, Stock = 0 and Futures = 1.
 */
namespace DORLABEX.Base.Enums
{
    public enum EDLOptionsTypeID : byte
    {
        Stock = 0,
        Futures = 1
    }
}
