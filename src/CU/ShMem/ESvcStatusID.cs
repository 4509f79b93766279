/*
 * Byte-sized service status codes: Inactive, Pending, Fulfilled and Rejected, numbered 0 to 3.
 */
namespace CU.ShMem
{
    public enum ESvcStatusID : byte
    {
        Inactive,
        Pending,
        Fulfilled,
        Rejected
    }
} 
