/*
 * Parsing callbacks from a string or a view, reporting success by their result.
 */
namespace CU
{
    public delegate bool DTryParseString<TValue>(string s, out TValue value);
    public delegate bool DTryParse<T>(StrView s, out T value);
}
