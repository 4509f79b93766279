using System;
namespace DalleZo.Avalanche
{
    //====================================================================
    public enum EOptionChainType : byte
    {
        /// <summary>
        /// The values are explicit because the byte is stored or passed as a number, so they must
        /// not change.
        /// </summary>
        EOCEquity = 0,
        EOCFutures = 1,
        EOCRegionals = 2,
        EOCSpreads = 3
    }
    //--------------------------------------------------------------------
    public enum ESymbolsListType : int
    {
        ESLTEQUITY_OPTIONS = 0,
        ESLTFUTURE_OPTIONS,
        ESLTREGIONAL_SYMBOLS,
        ESLTFUTURES_SYMBOLS,
        ESLTSPREAD_SYMBOLS,
        ESLTWEATHER_SYMBOLS
    }
    //--------------------------------------------------------------------
    /// <summary>Option chain interface</summary>
    public interface IOptionChain : IDisposable
    {
        /// <summary>Root symbol name without option juice (e.g. "CL")</summary>
        string Root { get; }
        /// <summary>Chain items list count</summary>
        int Count { get; }
        /// <summary>Chain items indexed accessor</summary>
        IOptionChainItem this[int index] { get; }
        /// <summary>Chain items string accessor by option symbol</summary>
        IOptionChainItem this[string symbol] { get; }
        /// <summary>Array type accessoe for all items</summary>
        IOptionChainItem[] Items { get; }
        /// <summary>True if rady to read</summary>
        bool IsReady { get; }
        /// <summary>True if error occurred</summary>
        bool IsError { get; }
        /// <summary>Error message</summary>
        string ErrorMessage { get; }
        /// <summary>Event that signal status change</summary>
        event EventHandler StatusChanged;
    }
    //====================================================================
    public interface IKitCollection
    {
        int Count { get; }
        string[] KitIDs { get; }
        bool Contains(string kitId);
        DalleZo.Avalanche.KitSupport.Kit KitByID(string kitId);
    }
    //====================================================================
    //--------------------------------------------------------------------
    public interface IOptionChainFacet
    {
        IOptionChain GetOptionChainFor(string root, EOptionChainType type);
    }
}
