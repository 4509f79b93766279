/*
 * Declares three time-display zone choices and a facet returning a live futures search per root.
 */
namespace DalleZo.Avalanche
{
    public enum ETimeDisplayZone
    {
        DisplayInUtc,
        DisplayInExchange,
        DisplayInLocal
    }
    public interface FuturesSearchFacet
    {
        LiveFuturesSearch GetFuturesSearchFor(string root);
    }
}
