/*
 * Defines one enum type T for two kinds of use: string parsing and formatting, and reading and
 * writing through StrReader and StrWriter. Parse and Read take a notFound fallback that defaults
 * to default(T), and ToString takes one that defaults to null.
 */
namespace DORLABEX.Base
{
    /// <summary>
    /// To simplify parsing and serialization of short enums.
    /// </summary>
    public interface IStrEnum<T>
    {
        bool   CanParse(string s);
        bool   TryParse(string s, out T value);
        T      Parse(string s, T notFound = default(T));
        string ToString(T value, string notFound = null);


        bool CanRead(CU.StrReader rd);
        bool TryRead(CU.StrReader rd, out T value);
        T    Read(CU.StrReader rd, T notFound = default(T));
        void Write(CU.StrWriter wr, T value);
    }
}
