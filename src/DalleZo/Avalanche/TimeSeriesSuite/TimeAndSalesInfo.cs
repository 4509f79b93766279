/*
 * Read view of one time-and-sales entry, covering its type, price and size, exchange and times,
 * sequence number, qualifiers and counterparties. RangeType and Trend are the only members that
 * can also be set.
 */
using System;
using DalleZo.Avalanche.KitSupport;
using DalleZo.Utility;

namespace DalleZo.Avalanche.TimeSeriesSuite {
  public interface TimeAndSalesInfo {
    bool HasValue {
      get;
    }

    sbyte TypeId {
      get;
    }

    String LongType {
      get;
    }

    String ShortType {
      get;
    }
    Double Size {
      get;
    }
    String Exchange {
      get;
    }
    Double Price {
      get;
    }
    DateTime DateTime {
      get;
    }

    DateTime ExchangeTime {
      get;
    }

    long SequenceNumber {
      get;
    }

    String Qualifiers {
      get;
    }

    String[] QualifiersDescription {
      get;
    }

    String BuyerID {
      get;
    }

    String SellerID {
      get;
    }
    Boolean IsFlagSet(int flagMask);
    Boolean Deleted {
      get;
    }
    /// <summary>
    /// Bid and Ask return entries of this same interface, so one entry can carry both sides of a
    /// quote.
    /// </summary>
    TimeAndSalesInfo Bid {
      get;
    }
    TimeAndSalesInfo Ask {
      get;
    }
    sbyte RangeType {
      get;
      set;
    }
    sbyte Trend {
      get;
      set;
    }

    bool ExtHours { get; }
  }
}
