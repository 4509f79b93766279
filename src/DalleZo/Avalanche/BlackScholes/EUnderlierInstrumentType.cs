/*
 * Lists the underlier kinds a pricing record can be given, with Undefined as the fallback.
 */
namespace DalleZo.Avalanche.BlackScholes
{
    public enum EUnderlierInstrumentType
    {
        Undefined,
        Index,
        Futures,
        YieldBasedFutures,
    }
}
