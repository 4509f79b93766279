/*
 * Wraps a one-byte aggregation code in a value type whose equality, hashing and == compare only
 * that code, and maps it to long and short text labels through parallel arrays indexed by the
 * code. Each static property builds a fresh value through the implicit conversion from EID. ALL,
 * AllNames and AllShortNames list the sixteen cases in EID numeric order, so entry i of every
 * array belongs to code i. The two StrEnum codecs are built from those arrays, and static field
 * initializers run in textual order, so the arrays have to stay declared above the codecs or the
 * codecs would receive null.
 */
using System;
using System.Linq;

namespace CU
{
  /**
   * Time aggregation type, one of: Std/Undefined, Tick, TickShort, TickLong, Seconds, 
   * Volume/PriceChange,
   * Intraday[N],
   * Daily, Weekly, Monthly, Quarterly, SemiAnnually, 
   * Annually, WeeklyAverage, MonthlyAverage
   */
  public struct CUAggregationType: IEquatable<CUAggregationType>
  {
    /// <summary>Enumerates the <c>CUAggregationType</c> cases in <b>DORVEVO</b>.</summary>
    public enum EID : byte
    {
      /// <summary>
      /// The numeric values double as indexes into AllNames and AllShortNames, so they must stay
      /// contiguous from 0 and match the array order; a default-initialized struct holds 0, which
      /// is Undefined.
      /// </summary>
      Undefined     = 0,
      Tick          = 1,
      TickShort     = 2,
      TickLong      = 3,
      Seconds       = 4,
      Volume        = 5,
      PriceChange   = 6,
      Intraday      = 7,
      Daily         = 8,
      Weekly        = 9,
      Monthly       = 10,
      Quarterly     = 11,
      Semiannually  = 12,
      Annually      = 13,
      WeeklyAverage = 14,
      MonthlyAverage= 15
    }

    /// <summary>
    /// Init from <see cref="CUAggregationType.EID"/>
    /// </summary>
    public static implicit operator CUAggregationType(EID id)
      => new CUAggregationType(id);

    private EID myID;

    public static CUAggregationType Undefined
      => (CUAggregationType)(EID.Undefined);
    public static CUAggregationType Tick
      => (CUAggregationType)(EID.Tick);
    public static CUAggregationType TickShort
      => (CUAggregationType)(EID.TickShort);
    public static CUAggregationType TickLong
      => (CUAggregationType)(EID.TickLong);
    public static CUAggregationType Seconds
      => (CUAggregationType)(EID.Seconds);
    public static CUAggregationType Volume
      => (CUAggregationType)(EID.Volume);
    public static CUAggregationType PriceChange
      => (CUAggregationType)(EID.PriceChange);
    public static CUAggregationType Intraday
      => (CUAggregationType)(EID.Intraday);
    public static CUAggregationType Daily
      => (CUAggregationType)(EID.Daily);
    public static CUAggregationType Weekly
      => (CUAggregationType)(EID.Weekly);
    public static CUAggregationType Monthly 
      => (CUAggregationType)(EID.Monthly);
    public static CUAggregationType Quarterly 
      => (CUAggregationType)(EID.Quarterly);
    public static CUAggregationType Semiannually
      => (CUAggregationType)(EID.Semiannually);
    public static CUAggregationType Annually 
      => (CUAggregationType)(EID.Annually);
    public static CUAggregationType WeeklyAverage
      => (CUAggregationType)(EID.WeeklyAverage);
    public static CUAggregationType MonthlyAverage
      => (CUAggregationType)(EID.MonthlyAverage);

    /// <summary>
    /// Order matches EID values 0 to 15, so ALL[(byte)x.ID] == x for every listed case.
    /// </summary>
    public static readonly CUAggregationType[] ALL = new CUAggregationType[]
      { Undefined,
        Tick, TickShort, TickLong,
        Seconds, Volume, PriceChange, 
        Intraday, 
        Daily, Weekly, Monthly, Quarterly, Semiannually, Annually, 
        WeeklyAverage, MonthlyAverage
       };

    /// <summary>
    /// Indexed by the EID byte: Name for TickShort (2) is "Short", and Undefined (0) maps to "?".
    /// </summary>
    public static readonly String[] AllNames = new String[]
      { "?",
        "Tick", "Short", "Long",
        "Seconds", "Volume", "PriceChange", 
        "Intraday", "Daily", "Weekly", "Monthly", "Quarterly", "Semiannually", "Annually",
        "WeeklyAverage","MonthlyAverage" };

    public static readonly String[] AllShortNames = new String[]
      { "?",
        "T", "TS", "TL",
        "S", "V", "PC",
        "I", "D", "W", "M", "Q", "SA", "A", "WA", "MA" };

      /// <summary>
      /// <see cref="StrEnum{CUAggregationType}"/> for (long) <c>Name</c> encoding/decoding.
      /// </summary>
    public static readonly StrEnum<CUAggregationType> NameCodec = 
      new StrEnum<CUAggregationType>(ALL, AllNames, true);
    /// <summary>
      /// <see cref="StrEnum{CUAggregationType}"/> for (short) <c>ShortName</c> encoding/decoding.
      /// </summary>
    public static readonly StrEnum<CUAggregationType> ShortNameCodec =
      new StrEnum<CUAggregationType>(ALL, AllShortNames, false);

    public CUAggregationType(CUAggregationType.EID id)
    {
      myID = id;
    }

    public void Clear()
    {
      myID = CUAggregationType.EID.Undefined;
    }

    public CUAggregationType.EID ID
      => myID;

    /// <summary>
    /// Indexes the arrays directly with the code, so a value cast from a byte above 15 makes these
    /// throw IndexOutOfRangeException; unlike CUFill there is no Safe variant that falls back to
    /// "?".
    /// </summary>
    public String Name => AllNames[(byte)myID];
    public String ShortName => AllShortNames[(byte)myID];

    /// <summary>
    /// True only for Seconds, Intraday and Daily; every other case, Undefined included, yields
    /// false.
    /// </summary>
    public bool CanHaveBarCount => canHaveBarCount(myID);

    public bool Equals(CUAggregationType other)
      => myID == other.myID;
    /// <summary>
    /// Boxed values of other types, and null, compare unequal rather than throwing.
    /// </summary>
    public override bool Equals(Object obj)
      => ((obj is CUAggregationType) && Equals((CUAggregationType)obj));
    /// <summary>
    /// Uses the code itself as the hash, so equal values hash equally and the sixteen cases never
    /// collide.
    /// </summary>
    public override int GetHashCode()
      => (byte)myID;
    
    public static bool operator ==(CUAggregationType t1, CUAggregationType t2)
      => (t1.myID == t2.myID);
    public static bool operator !=(CUAggregationType t1, CUAggregationType t2)
      => (t1.myID != t2.myID);

    private static bool canHaveBarCount(EID id)
    {
      return
        (id == EID.Seconds) ||
        (id == EID.Intraday) ||
        (id == EID.Daily);
    }

  }
}
