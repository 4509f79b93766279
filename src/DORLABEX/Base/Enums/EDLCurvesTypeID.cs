/*
 * Byte-backed curve type IDs, with FC = 0 and BCA = 1.
 */
namespace DORLABEX.Base.Enums
{
    public enum EDLCurvesTypeID : byte
    {
        FC,
        BCA
    }
}
