/*
 * Options returned by TimelineMerge: Union = 0, Intersection = 1, Leftmost = 2, Calendar = 3.
 */
namespace DORLABEX.Base.Enums
{
    public enum EMergeOption
    {
        Union,
        Intersection,
        Leftmost,
        Calendar
    }
}
