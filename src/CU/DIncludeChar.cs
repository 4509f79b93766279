/*
 * Predicate deciding whether a single character belongs to a set.
 */
namespace CU
{
    public delegate bool DIncludeChar(char ch);
}
