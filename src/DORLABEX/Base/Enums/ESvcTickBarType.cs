/*
 * Tick bar kinds with implicit values, from None = 0 through PriceChange = 4.
 */
namespace DORLABEX.Base.Enums
{
    public enum ESvcTickBarType
    {
        None,
        Ticks,
        Seconds,
        Volume,
        PriceChange
    }
}
