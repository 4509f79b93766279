/*
 * Fill modes with implicit values, from None = 0 through ShowNA = 5.
 */
namespace DORLABEX.Base.Enums
{
    public enum EFill
    {
        None,
        Forward,
        Backward,
        End,
        Interpolate,
        ShowNA
    }
}
