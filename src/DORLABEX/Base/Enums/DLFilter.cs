using System;
using System.Collections.Generic;

using CU;

namespace DORLABEX.Base.Enums;

/// <summary>
/// This structure is designed for encoding and decoding the filter properties of DLFullAggregation using BigTable Column family names.
/// Decoding uses efficient parsing using the CU.Text classes, without creating any string extracts or substrings.
/// </summary>

public struct DLFilter {
    // Meber fields that are public
    public DLTodRange   TodRange;
    /// <summary>
    /// Each member left empty is omitted from both output forms, and an empty member accepts every
    /// date, so a default DLFilter filters nothing.
    /// </summary>
    public DLMonthSet   MonthSet;
    public DLDowSet     DowSet;

    // Constant strings used for named values (ASCII encoded values)
    private const string TodRangeName       = "IntradayTimeRange";
    private const string MonthSetName       = "Months";
    private const string DowSetName         = "DayOfWeek";

    // Constant strings used for encoded values (BigTable binary encoded values).
    // These encoded names are short because they are embedded in an existing column family name
    // and they should not take too much space.
    private const string TodRangeEncodedName    = "tr";
    private const string MonthSetEncodedName    = "mm";
    private const string DowSetEncodedName      = "dow";

    // Copy constructor
    public DLFilter(DLFilter other) {
        TodRange    = other.TodRange;
        MonthSet    = other.MonthSet;
        DowSet      = other.DowSet;
    }

    // Constructor for testing
    public DLFilter(DLTodRange todRange, DLMonthSet monthSet, DLDowSet dowSet) {
        TodRange    = todRange;
        MonthSet    = monthSet;
        DowSet      = dowSet;
    }

    public void Clear() {
        TodRange.Clear();
        MonthSet.Clear();
        DowSet.Clear();
    }

    /// <summary>
    /// Encodes the existing filter members into what can be column family names.
    /// This function must be inverted with a decoding accompanied by the same names.
    /// </summary>
    public string[] GetNamedValues() {
        // The order is TodRange, DowSet, MonthSet; names are matched case-blind when read, so
        // reading does not depend on this order.
        List<string> list = new List<string>();
        if(!TodRange.IsEmpty) {
            list.Add($"{TodRangeName}={TodRange}");
        }
        if(!DowSet.IsEmpty) {
            list.Add($"{DowSetName}={DowSet}");
        }
        if(!MonthSet.IsEmpty) {
            list.Add($"{MonthSetName}={MonthSet}");
        }
        return list.ToArray();
    }

    /// <summary>
    /// Extracts a filter's members from column family names that must have been generated
    /// by the <c>GetNamedValues()</c> function.
    /// </summary>
    public void SetNamedValues(string[] namedValues) {
        // Members absent from the input stay empty after this call, not left over from earlier
        // contents.
        Clear();
        foreach(string namedValue in namedValues) {
            if(setTodRangeNamedValue(namedValue)) {
                continue;
            }
            if(setMonthSetNamedValue(namedValue)) {
                continue;
            }
            // Entries matching none of the three names are ignored without error.
            setDowSetNamedValue(namedValue);
        }
    }

    /// <summary>
    /// Returns a filter with members extracted from an array of named values.
    /// </summary>
    public static DLFilter FromNamedValues(string[] namedValues) {
        DLFilter filter = new();
        filter.SetNamedValues(namedValues);
        return filter;
    }

    /// <summary>
    /// Encodes the existing filter's members into compact binary text format suitable for embedding in family names
    /// of Google BigTable records. This function is inverted by decoding.
    /// </summary>
    public void WriteEncodedValues(CU.StrWriter wr) {
        if(!TodRange.IsEmpty) {
            appendEncodedValue(wr, TodRangeEncodedName, TodRange.ToString());
        }
        if(!DowSet.IsEmpty) {
            appendEncodedValue(wr, DowSetEncodedName, DowSet.ToString());
        }
        if(!MonthSet.IsEmpty) {
            appendEncodedValue(wr, MonthSetEncodedName, MonthSet.ToString());
        }
    }

    /// <summary>
    /// Decodes multiple sub-names embedded in a column family name. The extraction is such that the family name
    /// must be about a filter, therefore if the pattern is not recognized then processing stops at the end of recognized 
    /// information. One mannot call the function twice on the same family name.
    /// </summary>
    public void ReadEncodedValues(CU.StrReader rd) {
        Clear();
        // Stops at the first unrecognised token and leaves the reader there, so trailing text
        // after the filter tags is left for the caller.
        while(!rd.IsEOS) {
            if(readTodRangeEncodedValue(rd)) {
                continue;
            }
            if(readMonthSetEncodedValue(rd)) {
                continue;
            }
            if(readDowSetEncodedValue(rd)) {
                continue;
            }
            break;
        }
    }

    /// <summary>
    /// Returns a filter with members extracted from binary values embedded in family names.
    /// </summary>
    public static DLFilter FromEncodedValues(CU.StrReader rd) {
        DLFilter filter = new();
        filter.ReadEncodedValues(rd);
        return filter;
    }

    /// <summary>
    /// Tries to extracts a TimeOfDayRange object from a wholly named value of
    /// the form "Name=Value", where Name is <c>TodRangeName</c> above. When
    /// successful the value extracted is parsed into a DLTodRange object.
    /// </summary>
    private bool setTodRangeNamedValue(string namedValue) {
        CU.StrView value = extractNamedValue(namedValue, TodRangeName);
        if(value.IsNull) {
            return false;
        }
        TodRange = DLTodRange.Parse(value);
        return true;
    }

    /// <summary>
    /// Tries to extracts a CUMonthSet object from a wholly named value of
    /// the form "Name=Value", where Name is <c>MonthSetName</c> above. When
    /// successful the value extracted is parsed into a DLMonthSet object.
    /// </summary>
    private bool setMonthSetNamedValue(string namedValue) {
        CU.StrView value = extractNamedValue(namedValue, MonthSetName);
        if(value.IsNull) {
            return false;
        }
        MonthSet = DLMonthSet.Parse(value);
        return true;
    }

    /// <summary>
    /// Tries to extracts a CUDayOfWeekSet object from a wholly named value of
    /// the form "Name=Value", where Name is <c>DowSetName</c> above. When
    /// successful the value extracted is parsed into a DLDowSet object.
    /// </summary>
    private bool setDowSetNamedValue(string namedValue) {
        CU.StrView value = extractNamedValue(namedValue, DowSetName);
        if(value.IsNull) {
            return false;
        }
        DowSet = DLDowSet.Parse(value.ToString());
        return true;
    }

    /// <summary>
    /// Tries to Extract a named filter value from a wholly named value of
    /// the form "Name=Value", where Name is given in argument <c>name</c>
    /// above. if succcessful then the returned value is returned in argument
    /// <c>value</c>, where it may be one of the drived structures above.
    /// </summary>
    private static bool extractNamedValue(string s, string name, out CU.StrView value) {
        CU.StrReader rd = new(s);
        if(!rd.Skip(name, true)) {
            value = CU.StrView.Null;
            return false;
        }
        // Blanks are allowed between the name and '=', and the value is trimmed, so "Months = FGH"
        // is read like "Months=FGH".
        rd.Blanks.Skip();
        if(!rd.Skip('=')) {
            value = CU.StrView.Null;
            return false;
        }
        // ReadToEnd takes everything after '=', so the value may itself contain ':' or '-', as in
        // "10:00-20:00".
        value = rd.ReadToEnd().Trim();
        return true;
    }

    private static CU.StrView extractNamedValue(string s, string name) {
        extractNamedValue(s, name, out var value);
        return value;
    }

    /// <summary>
    /// Helper funtion for appending encoded values such as "[mm:FGH]" to the
    /// provided CUStrWriter object. The pattern of such encoded values is
    /// <code>
    /// '[' Name ':' Value ']'
    /// </code>
    /// where lowercase names are string constants defined at the head of this
    /// file, and uppercase names are placeholders that are replaced by the
    /// caller with values.
    /// </summary>
    private static void appendEncodedValue(CU.StrWriter wr, CU.StrView name, CU.StrView value) {
        wr.Write('[');
        wr.Write(name);
        wr.Write(':');
        wr.Write(value);
        wr.Write(']');
    }

    /// <summary>
    /// Helper function for reading an encoded value. When succesful, this function
    /// returns the value part of a <c>name</c>:<c>vlaue</c> pair in its extractd
    /// argument <c>value</c>.
    /// </summary>
    private static bool readEncodedValue(CU.StrReader rd, CU.StrView name, out CU.StrView value) {
        value = StrView.Null;

        // The reader position is restored on every early return, because only a successful match
        // commits the transaction.
        using var tr = rd.Begin();

        if(!rd.Skip('[')) {
            return false;
        }
        if(!rd.Skip(name, true)) {
            return false;
        }
        if(!rd.Skip(':')) {
            return false;
        }
        // For "[mm:FGH]" this yields "FGH": the read stops with the ']' included, and one
        // character is trimmed from the right.
        value = rd.ReadTo(']').TrimRight(1);
        // A missing ']' gives a null view, and the whole tag is then rejected with the reader
        // rolled back.
        if(value.IsNull) {
            return false;
        }
        tr.Commit();
        return true;
    }

    /// <summary>
    /// These helper functions read an encoded value, where naming
    /// is fixed in this file. Returns true only when the encoded
    /// value is read successfully, in which case the read cursor is
    /// right after the delimiter ']'.
    /// </summary>
    private bool readTodRangeEncodedValue(CU.StrReader rd) {
        StrView value = CU.StrView.Null;
        if(!readEncodedValue(rd, TodRangeEncodedName, out value)) {
            return false;
        }
        TodRange = DLTodRange.Parse(value);
        return true;
    }
    private bool readMonthSetEncodedValue(CU.StrReader rd) {
        var value = CU.StrView.Null;
        if(!readEncodedValue(rd, MonthSetEncodedName, out value)) {
            return false;
        }
        MonthSet = DLMonthSet.Parse(value);
        return true;
    }
    private bool readDowSetEncodedValue(CU.StrReader rd) {
        var value = CU.StrView.Null;
        if(!readEncodedValue(rd, DowSetEncodedName, out value)) {
            return false;
        }
        DowSet = DLDowSet.Parse(value.ToSafeString());
        return true;
    }

    /// <summary>
    /// Filter in local TimeZone (note local Machine time would fail under Windows GMT).
    /// </summary>
    public static DateTime ToLocalTime(System.DateTime dt) {
        return TimeZoneInfo.ConvertTimeFromUtc(dt, TimeZoneInfo.Local);
    }

    /// <summary>
    /// Returns true when a timeline entry with this TimeStamp must be accepted by filtering.
    /// todRange: represents the intraday time of delivery over 24 hours
    /// mSet:     represents the months of the year when the intraday time applies (smart Seasonal)
    /// dowSet:   represents the weekdays when the mSet contraint applies (weekend-aware)
    /// </summary>
    public bool Accept(System.DateTime dt) {
        // All three tests see local time, so near midnight they judge the same calendar day.
        System.DateTime local = ToLocalTime(dt);
        return TodRange.Accept( local ) && 
               MonthSet.Accept  ( local ) && 
               DowSet.Accept    ( local );
    }

    /// <summary>
    /// A Date has no time of day, so TodRange plays no part here.
    /// </summary>
    public bool Accept(Date d) {
        return MonthSet.Accept  ( d ) && 
               DowSet.Accept    ( d );
    }

    public static void UnitTest() {
        string[] namedValues = {
            "IntradayTimeRange=10:00-20:00",
            "DayOfWeek=12560",
            "Months=FGHJMQXZ"
        };
        string encoded = "[dow:12560][tr:10:00-20:00 L][mm:FGHJMQXZ]";

        FromNamedValues(namedValues);
        FromEncodedValues(encoded);
    }
}
