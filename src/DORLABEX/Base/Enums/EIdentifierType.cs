/*
 * Identifier schemes, Unknown = 0, then ISIN = 1 through ICECONNECTSYMBOL = 6.
 */
namespace DORLABEX.Base.Enums
{
    public enum EIdentifierType
    {
        Unknown,
        ISIN,
        CUSIP,
        SEDOL,
        FIGI,
        RTSTICKER,
        ICECONNECTSYMBOL
    }
}
