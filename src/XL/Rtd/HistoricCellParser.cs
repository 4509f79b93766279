/*
 * Parses the argument array of a historic-data topic into either a time-series request or a single
 * data-point request. Parse reads the symbol and field, hands the aggregation string to
 * parseAggregation, chooses between date and index addressing, and detects snapshot and intraday
 * bid/ask cases before filling one of the two parameter types. Failures store a message through
 * SetError and return null, which the caller reads back with GetErrorText.
 */
using CU;
using DORLABEX.Base;
using DORLABEX.Base.Enums;
using System;

namespace XL.Rtd
{
    class HistoricCellParser : RtdTopicParser
    {
        /// <summary>
        /// Reused across calls; Parse points it at the time-reference argument each time before
        /// reading from it.
        /// </summary>
        private StrReader myStrReader= new StrReader();
        string myErrorText;
        public HistoricCellParser()
        {
        }

        /// <summary>
        /// Returns null so a failing check can record its message and end Parse in one statement.
        /// </summary>
        XLDataPointParams SetError(string errorText)
        {
            myErrorText = errorText;
            return null;
        }

        /// <summary>
        /// Leaves fill untouched when no fill code can be read, so the caller's earlier value
        /// survives.
        /// </summary>
        static bool tryReadFill(StrReader rd, ref EFill fill)
        {
            EFill f;
            if (!EFillEnum.Instance.EncodedValues.TryRead(rd, out f))
                return false;

            fill = f;
            return true;

        }

        static bool tryReadAggCount(StrReader rd, ref int aggCount)
        {
            int aggc;
            if (!rd.Integer.ReadValue(out aggc))
                return false;

            aggCount = aggc;
            return true;
        }

        /// <summary>
        /// Reads an aggregation code, then an optional fill code and an optional integer, then any
        /// bracketed filters; an empty string is read as "D". The integer is kept as the minute
        /// count. For Minute it is also the interval count, for Hour it is divided by MinutesInHour
        /// (with 60, an input of 120 gives 2), and for any other aggregation both values are reset
        /// to 0.
        /// </summary>
        static bool parseAggregation(string sAgg, out EAggregation agg, out EFill fill, out int iMinutes, out int iIntervalCount,
            out string sTimeOfDayRange, out string sDayFilter, out string sMonthFilter)
        {
            fill = EFill.None;
            iMinutes=iIntervalCount = 0;
            sTimeOfDayRange = null;
            sDayFilter = null;
            sMonthFilter = null;

            StrReader rd = string.IsNullOrEmpty(sAgg) ? "D" : sAgg;
            if (!EAggregationEnum.Instance.EncodedValues.TryRead(rd, out agg))
                return false;

            // Trying the fill before and again after the integer accepts the fill code either
            // ahead of or behind the count.
            var bFill = tryReadFill(rd, ref fill);
            var bIntervalCount = tryReadAggCount(rd, ref iMinutes);

            if(!bFill)
                tryReadFill(rd, ref fill);

            if(bIntervalCount)
            { 
                switch(agg)
                {
                    case EAggregation.Minute:
                        iIntervalCount = iMinutes;
                        break;
                    case EAggregation.Hour:
                        iIntervalCount = iMinutes / EAggregationUtil.MinutesInHour;
                        break;
                    default:
                        iIntervalCount = iMinutes = 0;
                        break;
                }
            }

            // Each [prefix:value] block sets one filter. A later block with the same prefix
            // overwrites an earlier one, blocks with other prefixes are skipped, and an empty
            // block ends the scan.
            while (rd.SkipTo('[', false))
            {
                var tok = rd.ReadTo(']', false);
                if (tok.StartsWith("tr:", true))
                {
                    // 9:30-11:00,13:15-16:00
                    sTimeOfDayRange = tok.ToString().Substring(3, tok.Length-4);
                    continue;
                }

                if (tok.StartsWith("dow:", true))
                {
                    // MON-FRI, MON, MON-MON
                    sDayFilter = tok.ToString().Substring(4, tok.Length-5);
                } else 
                    if (tok.StartsWith("mm:", true))
                    {
                        // 3-4, 6-9
                        sMonthFilter = tok.ToString().Substring(3, tok.Length-4);
                    } else
                        if(tok.Length==0)
                            break;
            }

            return true;            
        }
        public object Parse(string[] args)
        {
            this.Args = args;
            
            // Cleared on each call so an error text never carries over from an earlier parse.
            myErrorText = string.Empty;

            NotNullOrEmptyAt(1);
            NotNullOrEmptyAt(2);

            string symbol = StringAt(1);
            if (string.IsNullOrEmpty(symbol))
                return SetError("Missing symbol");

            string field = StringAt(2);
            if (string.IsNullOrEmpty(field))
                return SetError("Missing field");

            EAggregation agg;
            int iMinutes, iIntervalCount;
            EFill fill;
            string sTimeOfDayRange, sDayFilter, sMonthFilter;
            // Arguments are positional: 1 is the symbol, 2 the field, 3 the aggregation, 4 the
            // date, 5 the index, 6 is compared with "DP" and 7 is the time reference.
            parseAggregation(StringAt(3), out agg, out fill, out iMinutes, out iIntervalCount, 
                out sTimeOfDayRange, out sDayFilter, out sMonthFilter);

            string date = StringAt(4);
            string index = StringAt(5);

            EDPTimeType timeType;
            // A date wins over an index when both are given; with neither, parsing fails.
            if (!string.IsNullOrEmpty(date))
                timeType = EDPTimeType.DateTime;
            else if (!string.IsNullOrEmpty(index))
                timeType = EDPTimeType.Index;
            else
                return SetError("Missing time");

            string ride = StringAt(6);
            // Snapshot mode is chosen by "DP" in any letter case, or by an empty sixth argument
            // together with a seventh argument of exactly "-1".
            var isSnapshot = string.Compare(ride, "DP",true) == 0;

            string relativeToIndexDPStr = StringAt(7);
            myStrReader.Set(relativeToIndexDPStr);
            if(string.IsNullOrEmpty(ride) && relativeToIndexDPStr =="-1")
            {
                isSnapshot = true;
            }

            int iTimeRef;
            // A missing or non-integer time reference becomes -1 before the cast to ETimeRefType.
            if (!myStrReader.Integer.ReadValue(out iTimeRef))
                iTimeRef = -1;

            ETimeRefType timeRefType = (ETimeRefType)iTimeRef;

            // Only a '|' after the first character counts; a field that starts with '|' gives
            // IndexOf 0 and is not treated as indexed.
            var hasFieldPriceIndex = field.IndexOf('|') > 0;
            var isIntradayBidAsk = false;
            string intradayBidAskField = "";
            // For intraday aggregations the item part of the field is upper-cased and compared
            // with the bid/ask and time names; on a match the data-point request gets that item in
            // place of the full field.
            if(EAggregationUtil.IsIntraday(agg))
            {
                var unitOfMeasureBase = new CommonUtility.UnitOfMeasureBase(field);
                var item = unitOfMeasureBase.item.ToUpper();
                isIntradayBidAsk = item == "BID" || item == "ASK" || item == "MID" || item == "BID TIME" || item == "ASK TIME" || item == "LAST TIME";
                if (isIntradayBidAsk)
                {
                    intradayBidAskField = item;
                }
            }

            // Only a dated request that is not bid/ask, has no '|' in its field and is not a
            // snapshot takes the time-series path; everything else becomes a data point.
            if (timeType == EDPTimeType.DateTime && !isIntradayBidAsk && !hasFieldPriceIndex && !isSnapshot)
            {
                XLTimeSeriesCellParams rq = new XLTimeSeriesCellParams();

                rq.Symbol.Value = symbol;
                rq.Field.Value = field;
                rq.Interval.Value = agg;
                if (iIntervalCount > 0)
                    rq.IntervalCount.Value = iIntervalCount;

                var dtLocal = SafeParseDateTime(date);

                // Intraday times go through ToUniversalTime, so a parsed value of Local or
                // Unspecified kind is shifted out of the machine's time zone; daily and longer
                // aggregations keep the parsed value.
                DateTime dtServer = EAggregationUtil.IsIntraday(agg) ? dtLocal.ToUniversalTime() : dtLocal;

                rq.Time.Value = dtServer;
                rq.Fill.Value = fill;
                rq.TimeRefType.Value = timeRefType;
                rq.TimeOfDayRange.Value = sTimeOfDayRange;
                rq.DayFilter.Value = sDayFilter;
                rq.MonthFilter.Value = sMonthFilter;
                return rq;
            }
            else
            {
                XLDataPointParams rq = new XLDataPointParams();


                rq.Symbol.Value = symbol;
                rq.Field.Value = isIntradayBidAsk ? intradayBidAskField : field;
                rq.TimeType.Value = timeType;
                rq.Interval.Value = agg;
                rq.IsIntradayBidAsk.Value = isIntradayBidAsk;
                if (iIntervalCount > 0)
                    rq.IntervalCount.Value = iIntervalCount;

                // Unlike the time-series path, the data point also carries the raw minute count
                // when it is positive.
                if (iMinutes > 0)
                    rq.Minutes.Value = iMinutes;

                if (timeType == EDPTimeType.DateTime)
                {
                    var dtParsed = SafeParseDateTime(date);
                    DateTime dtLocal = EAggregationUtil.IsIntraday(agg) ? dtParsed.ToUniversalTime() : dtParsed;
                    rq.Time.Value = dtLocal;
                }
                else if (timeType == EDPTimeType.Index)
                {
                    // A non-numeric index reports an error.
                    int iIndex;
                    if (!int.TryParse(index, out iIndex))
                        return SetError("Invalid index");
                    rq.Index.Value = iIndex;
                }
                rq.Fill.Value = fill;
                rq.TimeRefType.Value = timeRefType;
                rq.TimeOfDayRange.Value = sTimeOfDayRange;
                rq.DayFilter.Value = sDayFilter;
                rq.MonthFilter.Value = sMonthFilter;
                
                return rq;
            }
        }

        public string GetErrorText()
        {
            return myErrorText;
        }
    }
}
