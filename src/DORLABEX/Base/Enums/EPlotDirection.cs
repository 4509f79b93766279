/*
 * Plot directions with implicit values, Horizontal = 0 and Vertical = 1.
 */
namespace DORLABEX.Base.Enums
{
    public enum EPlotDirection
    {
        Horizontal,
        Vertical
    }
}
