/*
 * Sort directions with implicit values, Ascending = 0 and Descending = 1.
 */
namespace DORLABEX.Base.Enums
{
    public enum ESortDirection
    {
        Ascending,
        Descending,
    }
}
