/*
 * Converts a value of TValue to its string form.
 */
namespace CU
{
    public delegate string DToString<TValue>(TValue value);
}
