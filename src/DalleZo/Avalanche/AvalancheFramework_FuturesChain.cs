/*
 * Describes a disposable, indexed futures chain whose items carry a symbol, an expiration date, an
 * alternate symbol, an active flag and a period. Consumers read readiness and errors through
 * IsReady, IsError and ErrorMessage and can subscribe to StatusChanged. A facet returns a chain
 * for a root, with a liveOnly flag, or a weather list for a root.
 */
using System;
namespace DalleZo.Avalanche
{
    public interface IFuturesChainItem
    {
        string Symbol { get; }
        DateTime ExpirationDate { get; }
        string AlternateSymbol { get; }
        bool Active { get; }
        string Period { get; }
    }
    /// <summary>
    /// Presents list of contracts, (optionally) of a futures product ordered by expiration date
    /// </summary>
    public interface IFuturesChain : IDisposable
    {
        string Root { get; }
        int Count { get; }
        IFuturesChainItem this[int index] { get; }
        bool IsReady { get; }
        bool IsError { get; }
        string ErrorMessage { get; }
        event EventHandler StatusChanged;
    }
    public interface IFuturesChainFacet
    {
        IFuturesChain GetFuturesChainFor(string root, bool liveOnly);
        IFuturesChain GetWeatherListFor(string root);
    }
}
