/*
 * Try-pattern wrappers over a token reader, where a null view means no token is available.
 */
namespace CU
{
    public static class StrTokenReaderExt
    {
        public static bool TryPeek(this IStrTokenReader rd, out StrView s)
        {
            s = rd.Peek;
            return s.NotNull;
        }

        public static bool TryRead(this IStrTokenReader rd, out StrView s)
        {
            s = rd.Read();
            return s.NotNull;
        }
    }
}
