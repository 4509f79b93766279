namespace DORLABEX.Base.Enums;

/// <summary>
/// This structure is a 1-to-1 mirror of the CUFullAggregation structure of CU.
/// </summary>
public struct DLFullAggregation {
    /// <summary>
    /// Empty is the default value, with every member cleared.
    /// </summary>
    public static readonly DLFullAggregation Empty = new();

    private DLTodRange      myTodRange;
    private DLAggregation   myAggregation;
    private DLMonthSet      myMonthSet;
    private DLDowSet        myDowSet;
    /// <summary>
    /// The fill and merge values share one byte; see DLFillAndMerge.
    /// </summary>
    private DLFillAndMerge  myFillAndMerge;

    // Copy constructor.
    public DLFullAggregation(DLFullAggregation other) {
        myTodRange      = other.myTodRange;
        myAggregation   = other.myAggregation;
        myMonthSet      = other.myMonthSet;
        myDowSet        = other.myDowSet;
        myFillAndMerge  = other.myFillAndMerge;
    }

    public void Clear() {
        myTodRange.Clear();
        myAggregation.Clear();
        myMonthSet.Clear();
        myDowSet.Clear();
        myFillAndMerge.Clear();
    }

    /// <summary>
    /// Reading an encoded DLFullAggregation is not supported: this always
    /// returns false and yields <c>Empty</c>.
    /// </summary>
    public static bool TryReadEncoded(CU.StrReader rd, out DLFullAggregation fullAgg) {
        fullAgg = Empty;
        return false;
    }
    
    public DLAggregation Aggregation {
        get {
            return myAggregation;
        }
        set {
            myAggregation = value;
        }
    }

    public DLTodRange TodRange {
        get {
            return myTodRange;
        }
        set {
            myTodRange = value;
        }
    }

    public DLMonthSet MonthSet {
        get {
            return myMonthSet;
        }
        set {
            myMonthSet = value;
        }
    }

    public DLDowSet DowSet {
        get {
            return myDowSet;
        }
        set {
            myDowSet = value;
        }
    }

    public DLFill Fill {
        get {
            return myFillAndMerge.Fill;
        }
        set {
            myFillAndMerge.Fill = value;
        }
    }

    public DLMerge Merge {
        get {
            return myFillAndMerge.Merge;
        }
        set {
            myFillAndMerge.Merge = value;
        }
    }

    /// <summary>
    /// Provides access to todRange, monthSet and dowSet as a single object.
    /// Sometimes CU methods protoytype such objects as a single argument.
    /// </summary>
    public DLFilter Filter {
        // Returns a copy, so changes to the returned filter do not reach this object until it is
        // assigned back.
        get {
            return new DLFilter(myTodRange, myMonthSet, myDowSet);
        }
        set {
            myTodRange  = value.TodRange;
            myMonthSet  = value.MonthSet;
            myDowSet    = value.DowSet;
        }
    }

    /// <summary>
    /// Conversion to equivalent CUFullAggregtion structure.
    /// </summary>
    public CU.CUAggregation ToCUAggregation() {
        return new CU.CUAggregation {
            AggType         = Aggregation.ToCUAggregationType(),
            AggCount        = new CU.CUAggregationBarCount(Aggregation.SvcCount),
            TimeOfDayRange  = TodRange.ToCUTimeOfDayRange(),
            Fill            = Fill.ToCUFill(),
            TimelineMerge   = Merge.ToCUTimelineMerge(),
            MonthSet        = MonthSet.ToCUMonthSet(),
            DayOfWeekSet    = DowSet.ToCUDayOfWeekSet()
        };
    }
}
