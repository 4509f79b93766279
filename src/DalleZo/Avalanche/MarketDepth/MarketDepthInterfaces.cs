/*
 * Declares the market-depth contracts. The facet hands out capability info for a symbol, meaning
 * its sources, display types and filters. It also hands out live data for a chosen source, type
 * and filter. Live data keeps bid, ask and time-and-sales rows that are read by count and index.
 * It is reference counted, reports status, and raises an update event and a disposal event. The
 * enums give explicit wire numbers, so their values must stay fixed.
 */
using System;

using DalleZo.Utility;
using CommonUtility;
namespace DalleZo.Avalanche.MarketDepth
{
  /// <summary>
  /// GW compliant enum to replace MDActions 
  /// </summary>
  /// <remarks>Description in MDData.cs in GW message</remarks>
  public enum EMDTSAction
  {
    ETADelete = 0,
    ETAAdd    = 1,
    ETAUpdate = 2
  };

  /// <summary>
  /// GW compliant enum to replace MDDataTypes 
  /// </summary>
  /// <remarks>Description in MDData.cs in GW message</remarks>
  public enum EMDTSDataType
  {
    ETSDTNone  = 0,
    ETSDTQuote = 1,
    ETSDTTrade = 2
  };

  /// <summary>
  /// GW compliant enum of MDTradeTypes
  /// </summary>
  /// <remarks>Description in MDData.cs in GW message</remarks>
  public enum EMDTSTradeType
  {
    ETTBelowBid = 0,
    ETTAtBid    = 1,
    ETTBetweenBidAsk   = 2,
    ETTAtAsk    = 3,
    ETTAboveAsk = 4
  };

  /// <summary>
  /// Rows are read by index, so valid indexes run from 0 to the matching count minus 1; read the
  /// count and the rows together after an update event.
  /// </summary>
  public interface IMarketDepthData : DalleZo.Utility.RefCounted, StatusSource
  {
    int GetBidCount();

    int GetAskCount();

    IMarketDepthRecord GetBidData(int idx);

    IMarketDepthRecord GetAskData(int idx);

    int GetTSCount();

    IMarketDepthTSData GetTSData(int idx);


    #region symbol and key
    SymbolName Symbol
    {
      get;
    }


    /// <summary>
    /// Key has a setter, unlike Symbol, so the holder can tag this data with its own identifier.
    /// </summary>
    string Key
    {
      get;
      set;
    }
    #endregion.



    event MarketDepthUpdated MarketDepthUpdatedEvent;
    /// <summary>
    /// Passes the disposed instance itself, so a subscriber to several data objects can tell which
    /// one went away.
    /// </summary>
    event Action<IMarketDepthData> MarketDepthDisposed;
  }

  public interface IMarketDepthField
  {
    string Name
    {
      get;
    }

    string DisplayValue
    {
      get;
    }

    System.Type Type
    {
      get;
    }
  }

  /// <summary>
  /// Each filter points back to its owning source, so a filter Id only makes sense within that
  /// source.
  /// </summary>
  public interface IMarketDepthFilterInfo
  {
    IMarketDepthSourceInfo SourceInfo
    {
      get;
    }

    int Id
    {
      get;
    }

    string Description
    {
      get;
    }
  }

  public interface IMarketDepthInfo : DalleZo.Utility.RefCounted, StatusSource
  {
    IMarketDepthSourceInfo[] SourceInfos { get; }

    IMarketDepthTypeInfo DefaultTypeInfo { get; }

    /// <summary>
    /// Source and type are checked as a pair, because each source lists its own supported types.
    /// </summary>
    bool IsSupported(int sourceId, int typeId);

    IMarketDepthSourceInfo GetSourceInfo(int sourceId);
    
    IMarketDepthTypeInfo[] GetDisplayTypes();
  }

  /// <summary>
  /// One price level or order row; besides its typed getters, ReadField formats any field to a
  /// string using the given date-time format.
  /// </summary>
  public interface IMarketDepthRecord
  {
    string GetMMID();

    Price GetPrice();

    long GetSize();

    DateTime GetTime();

    string GetOrderID();

    string GetOrders();

    string GetBrokerID();

    int GetMinIncrement();

    int GetMinQuantity();

    int GetMinBalanceRemaining();
    string ReadField(IMarketDepthField field, String dateTimeFormat);
  }

  /// <summary>
  /// DefaultFilter and the two IsSupported checks let a caller pick valid ids before calling
  /// GetMarketDepthFor.
  /// </summary>
  public interface IMarketDepthSourceInfo
  {
    int Id
    {
      get;
    }

    string Description
    {
      get;
    }

    IMarketDepthTypeInfo[] TypeInfos
    {
      get;
    }

    IMarketDepthFilterInfo[] FilterInfos
    {
      get;
    }

    bool IsFilterSupported(int filterId);

    int DefaultFilter
    {
      get;
    }

    bool IsTypeSupported(int typeId);
  }

  /// <summary>
  /// One time-and-sales event; GetAction tells whether it deletes, adds or updates a row, and
  /// GetDataType tells quote from trade.
  /// </summary>
  public interface IMarketDepthTSData
  {
    string GetMMID();

    DateTime GetTime();

    string GetBidOrAsk();

    EMDTSAction GetAction();

    Price GetPrice();

    long GetSize();

    EMDTSTradeType GetTradeType();

    EMDTSDataType GetDataType();
  }

  public interface IMarketDepthTypeInfo
  {
    IMarketDepthSourceInfo SourceInfo
    {
      get;
    }

    int Id
    {
      get;
    }

    string Description
    {
      get;
    }

    bool IsDefault
    {
      get;
    }

    /// <summary>
    /// Its value is passed on as the isClientAggregate argument of GetMarketDepthFor.
    /// </summary>
    bool IsClientAggregate
    {
      get;
    }
  }

  public interface MarketDepthFacet
  {
    IMarketDepthInfo GetMarketDepthInfoFor(SymbolName symbol);

    /// <summary>
    /// The source, type and filter ids should come from the info returned for the same symbol.
    /// </summary>
    IMarketDepthData GetMarketDepthFor(SymbolName symbol, int sourceId, int typeId, int filterId, int view, int grouping, bool isClientAggregate);
  }

  /// <summary>
  /// Passed to MDForm to indicate that new MD data is available
  /// </summary>
  public delegate void MarketDepthUpdated();
}
