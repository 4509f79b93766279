namespace DORLABEX.Providers.KitProvider
{
    using System;
    using CU.ShMem;
    using static DalleZo.Avalanche.TimeSeriesSuite.Aggregation;
    using AValDateTime_Util = DalleZo.Utility.Date;  
    using CValDateTime_Util = CU.Date;                    

    public class ParamsConversionUtility
    {
        /// <summary>
        /// Builds a library aggregation from the provider enum. Only the Hour and Minute arms read
        /// intervalCount, and both produce an Intraday aggregation measured in minutes: Hour with
        /// intervalCount 2 becomes Intraday of 120 minutes, and Minute with 15 becomes 15 minutes.
        /// Every other arm ignores intervalCount and returns a predefined instance, which the using
        /// static import lets the code name without qualification.
        /// </summary>
        public static DalleZo.Avalanche.TimeSeriesSuite.Aggregation AggregationFromEAggregation(DORLABEX.Base.Enums.EAggregation eagg, int intervalCount)
        {
            switch (eagg)
            {
                case DORLABEX.Base.Enums.EAggregation.Day:    return Daily;
                case DORLABEX.Base.Enums.EAggregation.Week:   return Weekly;
                case DORLABEX.Base.Enums.EAggregation.Month:  return Monthly;
                case DORLABEX.Base.Enums.EAggregation.Hour:     return new DalleZo.Avalanche.TimeSeriesSuite.Aggregation(DalleZo.Avalanche.TimeSeriesSuite.AggregationType.Intraday, intervalCount * 60);
                case DORLABEX.Base.Enums.EAggregation.Minute:   return new DalleZo.Avalanche.TimeSeriesSuite.Aggregation(DalleZo.Avalanche.TimeSeriesSuite.AggregationType.Intraday, intervalCount);
                case DORLABEX.Base.Enums.EAggregation.WeekAvg:  return WeeklyAverage;
                case DORLABEX.Base.Enums.EAggregation.MonthAvg: return MonthlyAverage;
                case DORLABEX.Base.Enums.EAggregation.Quarter:  return Quarterly;
                case DORLABEX.Base.Enums.EAggregation.Year:     return Annually;
                case DORLABEX.Base.Enums.EAggregation.Second:return TickBar1S;
                default:
                    break;
            }

            // Reached for any enum value without an arm above, including values cast from
            // out-of-range integers, so such input yields daily bars instead of an error.
            return Daily;
        }

        /// <summary>
        /// The inverse mapping looks only at the aggregation type, so the interval length is lost.
        /// Every Intraday aggregation comes back as Minute, which means an Hour request of 2 (120
        /// minutes) does not round-trip to Hour. TickBar maps to Second whatever its tick-bar kind.
        /// </summary>
        public static DORLABEX.Base.Enums.EAggregation EAggregationFromAggregation(DalleZo.Avalanche.TimeSeriesSuite.Aggregation agg)
        {
            switch (agg.AggregationType)
            {
                case DalleZo.Avalanche.TimeSeriesSuite.AggregationType.Daily:       return DORLABEX.Base.Enums.EAggregation.Day;
                case DalleZo.Avalanche.TimeSeriesSuite.AggregationType.Weekly:      return DORLABEX.Base.Enums.EAggregation.Week;
                case DalleZo.Avalanche.TimeSeriesSuite.AggregationType.Monthly:     return DORLABEX.Base.Enums.EAggregation.Month;
                case DalleZo.Avalanche.TimeSeriesSuite.AggregationType.Intraday:    return DORLABEX.Base.Enums.EAggregation.Minute;
                case DalleZo.Avalanche.TimeSeriesSuite.AggregationType.WeeklyAverage:  return DORLABEX.Base.Enums.EAggregation.WeekAvg;
                case DalleZo.Avalanche.TimeSeriesSuite.AggregationType.MonthlyAverage: return DORLABEX.Base.Enums.EAggregation.MonthAvg;
                case DalleZo.Avalanche.TimeSeriesSuite.AggregationType.Quarterly:   return DORLABEX.Base.Enums.EAggregation.Quarter;
                case DalleZo.Avalanche.TimeSeriesSuite.AggregationType.Annually:    return DORLABEX.Base.Enums.EAggregation.Year;
                case DalleZo.Avalanche.TimeSeriesSuite.AggregationType.TickBar:     return DORLABEX.Base.Enums.EAggregation.Second;
                default:
                    break;
            }
            // Types with no arm, such as Semiannually, are reported as Day.
            return DORLABEX.Base.Enums.EAggregation.Day;
        }

        public static string StringFromAggregation(DalleZo.Avalanche.TimeSeriesSuite.Aggregation agg)
        {
            string str = string.Empty;
            switch (agg.AggregationType)
            {
                case DalleZo.Avalanche.TimeSeriesSuite.AggregationType.TickBar:
                    // Only second-based tick bars have a code. Any other tick-bar kind yields an
                    // empty string, the same result as an unmapped type.
                    str = agg.TickBarType == DalleZo.Avalanche.TimeSeriesSuite.TickBarType.Seconds ? "S" : string.Empty ;
                    break;
                case DalleZo.Avalanche.TimeSeriesSuite.AggregationType.Intraday:
                    str = "I" + agg.IntradayMinutes.ToString();
                    break;
                case DalleZo.Avalanche.TimeSeriesSuite.AggregationType.Daily:
                    str = "D";
                    break;
                case DalleZo.Avalanche.TimeSeriesSuite.AggregationType.Weekly:
                    str = "W";
                    break;
                 case DalleZo.Avalanche.TimeSeriesSuite.AggregationType.WeeklyAverage:
                    str = "WA";
                    break;
                case DalleZo.Avalanche.TimeSeriesSuite.AggregationType.Monthly:
                    str = "M";
                    break;
                 case DalleZo.Avalanche.TimeSeriesSuite.AggregationType.MonthlyAverage:
                    str = "MA";
                    break;
                case DalleZo.Avalanche.TimeSeriesSuite.AggregationType.Quarterly:
                    str = "Q";
                    break;
                case DalleZo.Avalanche.TimeSeriesSuite.AggregationType.Annually:
                    str = "Y";
                    break;
                default :
                    str = string.Empty;
                    break;
            }
            return str;
        }

        /// <summary>
        /// End corresponds to the library's ForwardEnd and Backward to Backwards. Any other value
        /// returns None.
        /// </summary>
        public static DalleZo.Avalanche.TimeSeriesSuite.EFillOption EFillOptionFromEFill(DORLABEX.Base.Enums.EFill fill)
        {
            switch (fill)
            {
                case DORLABEX.Base.Enums.EFill.End:        return DalleZo.Avalanche.TimeSeriesSuite.EFillOption.ForwardEnd;
                case DORLABEX.Base.Enums.EFill.Forward:          return DalleZo.Avalanche.TimeSeriesSuite.EFillOption.Forward;
                case DORLABEX.Base.Enums.EFill.Interpolate:       return DalleZo.Avalanche.TimeSeriesSuite.EFillOption.Interpolate;
                case DORLABEX.Base.Enums.EFill.Backward:         return DalleZo.Avalanche.TimeSeriesSuite.EFillOption.Backwards; 

                default:
                    break;
            }
            return DalleZo.Avalanche.TimeSeriesSuite.EFillOption.None;
        }


        /// <summary>
        /// Encodes the time reference type as one of the numeric strings "0" to "3". The string
        /// form fits the string timeRefType field of SHistoryParam.
        /// </summary>
        public static string StringFromETimeRefType( DORLABEX.Base.Enums.ETimeRefType refType)
        {
            switch (refType)
            {
                case DORLABEX.Base.Enums.ETimeRefType.ExchangeTime:
                    return "0";
                case DORLABEX.Base.Enums.ETimeRefType.IntervalStart:
                   return "1";
                case DORLABEX.Base.Enums.ETimeRefType.IntervalEnd:
                    return "2";
                case DORLABEX.Base.Enums.ETimeRefType.IntervalStartEnd:
                     return "3";
                default:
                    break;
            }
            // Unrecognised types produce the "-1" string instead of an exception, and it is passed
            // back to the caller unchanged.
            return "-1";
        }

        /// <summary>
        /// Builds a mask from digits that follow System.DayOfWeek numbering, 0 for Sunday through 6
        /// for Saturday; for example "135" selects Monday, Wednesday and Friday.
        /// </summary>
        public static DalleZo.Avalanche.TimeSeriesSuite.DayOfWeekMask DayOfWeekMaskFromString(string str)
        {
            // Null, empty or blank input means no day restriction.
            if (string.IsNullOrWhiteSpace(str))
            { 
                return DalleZo.Avalanche.TimeSeriesSuite.DayOfWeekMask.ALL;
            }

            str = str.ToUpperInvariant();

            var dowMask = new DalleZo.Avalanche.TimeSeriesSuite.DayOfWeekMask();
            // Any character other than the digits 0 to 6 is skipped without error; the
            // upper-casing above has no effect on these digit cases.
            foreach (char c in str)
            {
                switch (c)
                {
                    case '0':
                        dowMask.Add(DayOfWeek.Sunday);
                        break;

                    case '1':
                        dowMask.Add(DayOfWeek.Monday);
                        break;

                    case '2':
                        dowMask.Add(DayOfWeek.Tuesday);
                        break;

                    case '3':
                        dowMask.Add(DayOfWeek.Wednesday);
                        break;

                    case '4':
                        dowMask.Add(DayOfWeek.Thursday);
                        break;

                    case '5':
                        dowMask.Add(DayOfWeek.Friday);
                        break;

                    case '6':
                        dowMask.Add(DayOfWeek.Saturday);
                        break;
                }
            }

            // A non-blank string with no valid digit returns an empty mask, not ALL, unlike the
            // blank case above.
            return dowMask;
        }

        /// <summary>
        /// Parses the text with the library's TrySetString and returns false with a null range when
        /// it is rejected. Unless the parsed range is marked UTC, both ends are then rewritten from
        /// local minutes to UTC minutes. TimeSeriesHelpers.parseTimeOfDayRange repeats the same
        /// steps.
        /// </summary>
        public static bool ParseTimeOfDayRange(string s, out DalleZo.Avalanche.TimeSeriesSuite.TimeOfDayRange todRange)
        {
            var tr = new DalleZo.Avalanche.TimeSeriesSuite.TimeOfDayRange();

            if (!tr.TrySetString(s))
            {
                todRange = null;
                return false;
            }

            todRange = tr;

            if (!todRange.IsUTC)
            // convert from local time to UTC:
            {
                // Each end is placed on today's local date before conversion, so today's offset is
                // used, including any daylight-saving shift. TimeOfDay wraps the result into one
                // day: 01:00 local at UTC+2 becomes 23:00 (1380 minutes), so From can end up
                // greater than To.
                todRange.From.TotalMinutes = (int)(DateTime.Today.AddMinutes(todRange.From.TotalMinutes).ToUniversalTime()).TimeOfDay.TotalMinutes;
                todRange.To.TotalMinutes = (int)(DateTime.Today.AddMinutes(todRange.To.TotalMinutes).ToUniversalTime()).TimeOfDay.TotalMinutes;
            }

            return true;
        }

        /// <summary>
        /// Leftmost corresponds to the library's Relative strategy, as in parseTimeline; any other
        /// option falls back to Union.
        /// </summary>
        public static DalleZo.Avalanche.TimeSeriesSuite.MergingStrategy MergingStrategyFromEMergeOption(DORLABEX.Base.Enums.EMergeOption option)
        {
            switch (option)
            {
                case DORLABEX.Base.Enums.EMergeOption.Calendar:     return DalleZo.Avalanche.TimeSeriesSuite.MergingStrategy.Calendar;
                case DORLABEX.Base.Enums.EMergeOption.Intersection: return DalleZo.Avalanche.TimeSeriesSuite.MergingStrategy.Intersection;
                case DORLABEX.Base.Enums.EMergeOption.Leftmost:     return DalleZo.Avalanche.TimeSeriesSuite.MergingStrategy.Relative;
                default:
                    break;
            }
            return DalleZo.Avalanche.TimeSeriesSuite.MergingStrategy.Union;
        }

        public static CU.ShMem.FlatType FlatTypeFromType(Type    type)
        {
            // Library types without a direct flat mapping are swapped for a system type before
            // lookup. Price is looked up as double, InstrumentType as string, and the DalleZo date
            // type as the CU date type. All other types go straight to FlatType.FromSystemType.
            if (type == typeof(DalleZo.Avalanche.Price))
                type = typeof(double);

            else if (type == typeof(DalleZo.Avalanche.InstrumentType))
                type = typeof(string);

            else if (type == typeof(AValDateTime_Util))
                type = typeof(CValDateTime_Util);
            
            return CU.ShMem.FlatType.FromSystemType(type);
        }

    
        /// <summary>
        /// Codes 1 to 6 each select a single time-and-sales filter. Zero, negatives and anything
        /// above 6 fall through to the all-data filter.
        /// </summary>
        public static CommonUtility.ETimeAndSalesTickTypeFilter TickTypeFilterFromInt(int type)
        {
            switch (type)
            {
                case 1:
                    return CommonUtility.ETimeAndSalesTickTypeFilter.ETSTFTrades;
                case 2:
                    return CommonUtility.ETimeAndSalesTickTypeFilter.ETSTFTradesNoSettles;
                case 3:
                    return CommonUtility.ETimeAndSalesTickTypeFilter.ETSTFBlocks;
                case 4:
                    return CommonUtility.ETimeAndSalesTickTypeFilter.ETSTFQuotes;
                case 5:
                    return CommonUtility.ETimeAndSalesTickTypeFilter.ETSTFBids;
                case 6:
                    return CommonUtility.ETimeAndSalesTickTypeFilter.ETSTFAsks;
                default:
                    break;
            }
            return CommonUtility.ETimeAndSalesTickTypeFilter.ETSTFAllData; 
        }
   
    }

}
