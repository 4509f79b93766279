/*
 * Turns parsed Excel formula nodes that describe a time range into a start and an end
 * XLTimeSeriesPeriod, filling in range type, fixed time, signed delta, bar count and a one-letter
 * unit, and converts aggregation kinds to and from short text codes. ParseTimeRange reads a
 * two-part range-definition node when automatic refresh is on, and otherwise hands off to
 * ParseManualRefresh. ParseManualRefresh tries each end as a stand-alone anchor (ParseAnchorDate)
 * with the other end as an offset from it (ParseDeltaDate, ParseTimeOffset), then fills in
 * defaults. ParseTSTimeRange runs the same anchor and offset parsing for time-and-sales
 * parameters. The value int.MinValue in Delta or Bars marks a field as unset.
 */
namespace XL.Common
{
    using CU;
    using CU.ShMem;
    using DORLABEX.Base;
    using DORLABEX.Base.Enums;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Utility for Excel Time range parse.
    /// </summary>
    public static class UtilityTimeRange
    {
        // Automatic Refresh
        /// <summary>
        /// Parse Time range expression from formula.
        /// </summary>
        /// <param name="formula">Excel formula expression.</param>
        /// <param name="startPeriod">Start date params.</param>
        /// <param name="endPeriod">End date params.</param>
        /// <param name="automaticRefresh">Manual or automatic refresh.</param>
        public static void ParseTimeRange(List<IBaseNode> formula, XLTimeSeriesPeriod startPeriod, XLTimeSeriesPeriod endPeriod, bool automaticRefresh)
        {
            // With manual refresh the formula holds separate start, end and bar-count nodes
            // instead of one range-definition node, so ParseManualRefresh fills both periods and
            // nothing after it runs.
            if (automaticRefresh == false)
            {
                ParseManualRefresh(formula, startPeriod, endPeriod);
                return;
            }

            // These defaults stand whenever one of the early returns below is taken: both ends are
            // Fixed with Delta and Bars unset.
            startPeriod.RangeType.Set(ETimeRangeType.Fixed);
            endPeriod.RangeType.Set(ETimeRangeType.Fixed);

            startPeriod.Delta.Set(int.MinValue);
            startPeriod.Bars.Set(int.MinValue);

            endPeriod.Delta.Set(int.MinValue);
            endPeriod.Bars.Set(int.MinValue);

            IListNodeTypes rangeDef = null;

            // Indexing formula[0] needs a non-empty list. A scalar or null first node leaves the
            // defaults in place.
            if (formula[0] == null || formula[0].IsArray == false)
            {
                return;
            }

            rangeDef = (IListNodeTypes)formula[0];

            if (rangeDef.IsRangeDef == false)
            {
                return;
            }

            // defs[0] is the start text and defs[1] the end text, so at least two entries are
            // needed.
            string[] defs = rangeDef.GetRangeDefValue;

            if (defs == null)
            {
                return;
            }

            string unit = string.Empty;

            string firstTS = defs[0].Trim();
            int bars = 0;
            // The offset is cut after the seven characters of "TODAY()". For example, "TODAY()-5D"
            // leaves "-5D", which ParseOffset splits into unit "D" and delta -5, giving a start of
            // Delta -5, RelativeToToday.
            if (firstTS.ToUpper().StartsWith("TODAY"))
            {
                firstTS = firstTS.Substring("TODAY()".Length).Trim();
                if (firstTS.Length > 0)
                {
                    ParseOffset(firstTS, ref unit, ref bars);
                }

                startPeriod.Delta.Set(bars);
                startPeriod.RangeType.Set(ETimeRangeType.RelativeToToday);
            }
            else
            {
                // date definition
                if (DateTime.TryParse(firstTS, out DateTime parsedDateTime))
                {
                    startPeriod.Time.Set(parsedDateTime);
                }

                // double definition
                else if (double.TryParse(firstTS, out double oaDateTime))
                {
                    startPeriod.Time.Set(DateTime.FromOADate(oaDateTime));
                }

                // number of bars
                else
                {
                    // set in output fields
                    int wt = int.MinValue;
                    // ParseOffset always assigns wt from int.Parse, so the starting int.MinValue
                    // never reaches Bars. For example, "-100" leaves unit empty and sets Bars -100
                    // with RelativeToOther.
                    ParseOffset(firstTS, ref unit, ref wt);
                    startPeriod.Bars.Set(wt);
                    startPeriod.RangeType.Set(ETimeRangeType.RelativeToOther);
                }
            }

            // Unit is written even when still empty, which is the case for a date or number start
            // and for a bar count with no trailing letter.
            startPeriod.Unit.Set(unit);

            string tsUnit = string.Empty;
            string lastTS = defs[1].Trim();
            int endDelta = 0;

            if (lastTS.ToUpper().StartsWith("TODAY") || lastTS.ToUpper().StartsWith("FSTODAY"))
            {
                // "TODAY()" is searched in any case, as the prefix check above is.
                int len = lastTS.ToUpper().IndexOf("TODAY()") + "TODAY()".Length;
                // For "FSTODAY()+2W" the search finds "TODAY()" at index 2, so len is 9 and "+2W"
                // remains. ParseOffset turns that into unit "W" and delta 2.
                lastTS = lastTS.Substring(len).Trim();

                if (lastTS.Length > 0)
                {
                    ParseOffset(lastTS, ref tsUnit, ref endDelta);
                }

                // endDelta stays 0 when nothing follows TODAY(), so a bare TODAY() end means today
                // with no offset.
                endPeriod.Delta.Set(endDelta);
                endPeriod.RangeType.Set(ETimeRangeType.RelativeToToday);
            }
            else
            {
                // date definition
                if (DateTime.TryParse(lastTS, out DateTime parsedDateTime))
                {
                    endPeriod.Time.Set(parsedDateTime);
                }

                // double definition
                else if (double.TryParse(lastTS, out double oaDateTime))
                {
                    endPeriod.Time.Set(DateTime.FromOADate(oaDateTime));
                }

                // number of bars
                else
                {
                    int count = int.MinValue;
                    // Same handling as the start: the text is a signed bar count with an optional
                    // trailing unit letter, and that count goes into Bars rather than Delta.
                    ParseOffset(lastTS, ref tsUnit, ref count);
                    endPeriod.Bars.Set(count);
                    endPeriod.RangeType.Set(ETimeRangeType.RelativeToOther);
                }
            }

            endPeriod.Unit.Set(tsUnit);
        }

        /// <summary>
        /// Splits an offset such as "-3M" into a unit letter and a signed integer, and expects a
        /// non-empty string. A trailing non-digit becomes the unit and is removed; when the last
        /// character is a digit, unit keeps its incoming value. A space in second position is
        /// dropped so the sign stays next to the digits: "- 3M" becomes unit "M" and text "-3", so
        /// delta is -3. Text that int.Parse rejects throws a FormatException.
        /// </summary>
        private static void ParseOffset(string offset, ref string unit, ref int delta)
        {
            // set unit
            if (!char.IsDigit(offset[offset.Length - 1]))
            {
                unit = offset[offset.Length - 1].ToString();
                offset = offset.Substring(0, offset.Length - 1);
            }

            // cutoff separator
            if (offset.Length > 1 && offset[1] == ' ')
            {
                offset = offset[0] + offset.Substring(2);
            }

            delta = int.Parse(offset);
        }

        /// <summary>
        /// Reports whether a node contains no TODAY or NOW call. A null node counts as not fixed,
        /// and an empty array counts as fixed.
        /// </summary>
        private static bool IsFixedFormula(IBaseNode formula)
        {
            bool res = true;
            if (formula == null)
            {
                res = false;
            }
            else if (formula.IsArray)
            {
                // For an array, the first child that is itself an array settles the whole result
                // through recursion, and later siblings are not looked at. Among scalar children,
                // the scan stops at the first TODAY or NOW. The cast requires array nodes to be
                // ListNode instances.
                foreach (IBaseNode node in ((ListNode)formula).Value)
                {
                    if (node.IsArray)
                    {
                        return IsFixedFormula(node);
                    }

                    res = !node.IsToday && !node.IsNow;
                    if (!res)
                    {
                        break;
                    }
                }
            }
            else
            {
                return !formula.IsToday && !formula.IsNow;
            }

            // Fixed if doesn't contain today or Now
            return res;
        }

        // Manual Refresh
        private static void ParseManualRefresh(List<IBaseNode> formula, XLTimeSeriesPeriod startPeriod, XLTimeSeriesPeriod endPeriod)
        {
            // Both ends are reset to Empty so the classification step near the end can tell which
            // ends no parser set.
            startPeriod.RangeType.Set(ETimeRangeType.Empty);
            endPeriod.RangeType.Set(ETimeRangeType.Empty);
            // formula needs at least three entries, though any of them may be null.
            IBaseNode firstTS = formula[0];
            IBaseNode lastTS = formula[1];
            IBaseNode bars = formula[2];
            if (firstTS != null || lastTS != null)
            {
                // Because of the short-circuit, ParseDeltaDate runs only after the start was
                // accepted as an anchor, so the node it reads as the reference is never null.
                bool r = ParseAnchorDate(firstTS, startPeriod) && ParseDeltaDate(firstTS, lastTS, endPeriod);
                if (!r)
                {
                    // Only Bars is cleared after a failed attempt. Delta, Unit and RangeType
                    // written by that attempt remain unless the reverse attempt overwrites them.
                    startPeriod.Bars.Set(int.MinValue);
                    endPeriod.Bars.Set(int.MinValue);
                }

                // The reverse attempt, with the end as anchor and the start as an offset from it,
                // runs only when the first attempt failed.
                bool r2 = r || (ParseAnchorDate(lastTS, endPeriod) && ParseDeltaDate(lastTS, firstTS, startPeriod));
                if (!r2)
                {
                    startPeriod.Bars.Set(int.MinValue);
                    endPeriod.Bars.Set(int.MinValue);
                }

                if (r2)
                {
                    // Unit "T" marks a bare TODAY or NOW anchor. A bar count already on the
                    // opposite end is then moved into its Delta and Bars is cleared.
                    if (startPeriod.Unit.Value == "T" && endPeriod.Bars.Value != int.MinValue)
                    {
                        endPeriod.Delta.Set(endPeriod.Bars.Value);
                        endPeriod.Bars.Set(int.MinValue);
                    }

                    if (endPeriod.Unit.Value == "T" && startPeriod.Bars.Value != int.MinValue)
                    {
                        startPeriod.Delta.Set(startPeriod.Bars.Value);
                        startPeriod.Bars.Set(int.MinValue);
                    }
                }
            }

            // A bar count applies only when exactly one end node is present, and it goes to the
            // missing end with unit "B". For example, a start of TODAY() with no end and bars "50"
            // gives the end Bars 50 and unit "B". The node must be a StringNode whose text
            // converts to an int.
            if (bars != null)
            {
                if (firstTS == null && lastTS != null)
                {
                    startPeriod.Bars.Set(Convert.ToInt32(((StringNode)bars).Value));
                    startPeriod.Unit.Set("B");
                }

                if (firstTS != null && lastTS == null)
                {
                    endPeriod.Bars.Set(Convert.ToInt32(((StringNode)bars).Value));
                    endPeriod.Unit.Set("B");
                }
            }

            // Any end whose unit no parser set defaults to days ("D").
            if (startPeriod.Unit.Value == string.Empty)
            {
                startPeriod.Unit.Set("D");
            }

            if (endPeriod.Unit.Value == string.Empty)
            {
                endPeriod.Unit.Set("D");
            }

            if (startPeriod.RangeType.Value == ETimeRangeType.Empty)
            {
                // Classification: Fixed when the start node has no TODAY or NOW. Otherwise
                // RelativeToToday when its unit is "T", or when it is a bar count and the end is
                // TODAY or NOW. Otherwise RelativeToOther. A null start is not fixed, so it falls
                // through to the unit test.
                startPeriod.RangeType.Set(IsFixedFormula(firstTS) ? ETimeRangeType.Fixed : startPeriod.Unit.Value == "T" || (startPeriod.Unit.Value == "B" && (lastTS.IsNow || lastTS.IsToday)) ? ETimeRangeType.RelativeToToday : ETimeRangeType.RelativeToOther);
            }

            if (endPeriod.RangeType.Value == ETimeRangeType.Empty)
            {
                endPeriod.RangeType.Set(IsFixedFormula(lastTS) ? ETimeRangeType.Fixed : (endPeriod.Unit.Value == "T" || (endPeriod.Unit.Value == "B" && (firstTS.IsNow || firstTS.IsToday))) ? ETimeRangeType.RelativeToToday : ETimeRangeType.RelativeToOther);
            }
                
            // An end that is just TODAY() or NOW(), with neither Bars nor Delta set, is turned
            // into a zero-day offset from today.
            if (endPeriod.RangeType.Value == ETimeRangeType.RelativeToToday && endPeriod.Unit.Value == "T" && endPeriod.Bars.Value == int.MinValue && endPeriod.Delta.Value == int.MinValue)
            {
                endPeriod.Delta.Set(0);
                endPeriod.Unit.Set("D");
            }

            if (startPeriod.RangeType.Value == ETimeRangeType.RelativeToToday && startPeriod.Unit.Value == "T" && startPeriod.Bars.Value == int.MinValue && startPeriod.Delta.Value == int.MinValue)
            {
                startPeriod.Delta.Set(0);
                startPeriod.Unit.Set("D");
            }
        }

        /// <summary>
        /// Checks whether anchorFormula is an expression built on deltaFormula and, if so, writes
        /// that offset into period. Two shapes are recognized: one whose second element matches
        /// deltaFormula (as with EDATE) and gives a month count, and deltaFormula followed by an
        /// operator and a day count or TIME value. Returns false when anchorFormula is null, scalar
        /// or of neither shape.
        /// </summary>
        private static bool ParseDeltaDate(IBaseNode deltaFormula, IBaseNode anchorFormula, XLTimeSeriesPeriod period)
        {
            if (anchorFormula == null)
            {
                return false;
            }

            if (!anchorFormula.IsArray)
            {
                return false;
            }

            List<IBaseNode> function = new List<IBaseNode>();
            IListNodeTypes dateTimeList = null;
            IStringNodeTypes dateTimeString = null;
            // function is the node sequence that anchorFormula must contain. DATE, TIME and
            // range-definition lists are kept whole as one element, other lists are flattened into
            // their children, and a scalar becomes a single element.
            if (deltaFormula.IsArray)
            {
                dateTimeList = (IListNodeTypes)deltaFormula;
                if (deltaFormula.IsDate || deltaFormula.IsTime || deltaFormula.IsRangeDef)
                {
                    function.Add(dateTimeList);
                }
                else
                {
                    function.AddRange(dateTimeList.Value);
                }
            }
            else
            {
                dateTimeString = (IStringNodeTypes)deltaFormula;
                function.Add(dateTimeString);
            }

            IListNodeTypes anchorDateTimeList = (IListNodeTypes)anchorFormula;

            // When element 1 is a list inside an EDATE, it is compared as a list with function.
            // Otherwise element 1 is compared as a string node with function[0], with no check on
            // the outer function.
            if ((anchorDateTimeList.IsEDate && anchorDateTimeList.Value[1].IsArray) ? ((IListNodeTypes)anchorDateTimeList.Value[1]).IsEqual(new ListNode(function)) : ((IStringNodeTypes)anchorDateTimeList.Value[1]).IsEqual(function[0]))
            {
                // Delta calculation is the same for all Excel function but take care about Start or End anchor function: today() or fstoday()
                if (anchorDateTimeList.Value[1].IsArray)
                {
                    if (((IListNodeTypes)anchorDateTimeList.Value[1]).IsToday)
                    {
                        period.RangeType.Set(ETimeRangeType.RelativeToToday);
                    }
                    else
                    {
                        period.RangeType.Set(ETimeRangeType.RelativeToOther);
                    }
                }
                else
                {
                    if (((IStringNodeTypes)anchorDateTimeList.Value[1]).IsToday)
                    {
                        period.RangeType.Set(ETimeRangeType.RelativeToToday);
                    }
                    else
                    {
                        period.RangeType.Set(ETimeRangeType.RelativeToOther);
                    }
                }

                // The month count is parsed as a double and truncated, so "2.7" gives 2. It is
                // then folded into the largest whole unit: 24 gives Delta 2 "Y", 9 gives Delta 3
                // "Q", 5 gives Delta 5 "M" and 0 gives Delta 0 "M". The signed remainder test also
                // folds negative counts, for example -12 gives -1 "Y".
                int delta = (int)double.Parse(((IStringNodeTypes)anchorDateTimeList.Value[2]).Value);
                if (delta != 0 && delta % 12 == 0)
                {
                    period.Delta.Set(delta / 12);
                    period.Unit.Set("Y");
                    return true;
                }

                if (delta != 0 && delta % 3 == 0)
                {
                    period.Delta.Set(delta / 3);
                    period.Unit.Set("Q");
                    return true;
                }

                period.Delta.Set(delta);
                period.Unit.Set("M");
                return true;
            }

            // Second shape: a list of at least three nodes whose next-to-last node is an operator.
            // Requiring exactly function.Count + 2 elements means function is followed only by the
            // operator and one operand. For example, a start node [X] with anchor [X, "+", "14"]
            // has 3 = 1 + 2 elements.
            if (anchorDateTimeList.Count >= 3)
            {
                if (anchorDateTimeList.Value[anchorDateTimeList.Count - 2].IsSymbol)
                {
                    if (anchorDateTimeList.IsPartOfList(function))
                    {
                        if (anchorDateTimeList.Value.Count != function.Count + 2)
                        {
                            return false;
                        }

                        double delta;

                        // Only "-" gives a negative sign, and any other operator symbol counts as
                        // plus.
                        int sign = ((IStringNodeTypes)anchorDateTimeList.Value[anchorDateTimeList.Count - 2]). Value == "-" ? -1 : 1;
                        // An array operand or non-numeric text leaves delta at 0, which sends
                        // control on to the TIME check below.
                        if (!anchorDateTimeList.Value[anchorDateTimeList.Count - 1].IsArray && ((IStringNodeTypes)anchorDateTimeList.Value[anchorDateTimeList.Count - 1]).IsNumeric)
                        {
                            delta = int.Parse(((IStringNodeTypes)anchorDateTimeList.Value[anchorDateTimeList.Count - 1]).Value);
                        }
                        else
                        {
                            delta = 0;
                        }

                        if (delta != 0)
                        {
                            // Days are folded into weeks when divisible by 7: "+14" gives Delta 2
                            // "W", and "-10" gives Delta -10 "D".
                            int week = Math.Abs((int)delta);
                            if (week != 0 && week % 7 == 0)
                            {
                                period.Delta.Set((sign * week) / 7);
                                period.Unit.Set("W");
                            }
                            else
                            {
                                period.Delta.Set(sign * week);
                                period.Unit.Set("D");
                            }

                            period.RangeType.Set(ETimeRangeType.RelativeToOther);
                            return true;
                        }

                        // A "+0" operand reaches this point too. It returns false unless the
                        // operand is a TIME call.
                        if (anchorDateTimeList.Value[anchorDateTimeList.Count - 1].IsTime)
                        {
                            int sig = ((IStringNodeTypes)anchorDateTimeList.Value[anchorDateTimeList.Count - 2]).Value == "-" ? -1 : 1;
                            period.RangeType.Set(ETimeRangeType.RelativeToOther);
                            return ParseTimeOffset(anchorDateTimeList.Value[anchorDateTimeList.Count - 1], sig, period);
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Reads a TIME(h, m, s) list whose hour, minute and second are StringNodes at indices 1 to
        /// 3. Only the first positive part, taken in hour, minute, second order, is used and the
        /// smaller parts are dropped: TIME(0,30,15) with sign -1 gives Delta -30 with unit "m".
        /// Text that is not an integer counts as 0, and a sign of 0 takes the absolute value.
        /// </summary>
        private static bool ParseTimeOffset(IBaseNode function, int sign, XLTimeSeriesPeriod period)
        {
            if (!function.IsArray)
            {
                return false;
            }

            // Check if is Time function
            if (!((IListNodeTypes)function).IsTime)
            {
                return false;
            }

            ListNode plist = (ListNode)function;

            int ret;
            int h = 0;
            if (int.TryParse(((StringNode)plist.Value[1]).Value, out ret))
            {
                h = ret;
            }

            if (h > 0)
            {
                period.Delta.Set(sign == 0 ? Math.Abs(h) : sign * h);
                period.Unit.Set("h");
                return true;
            }

            int m = 0;
            if (int.TryParse(((StringNode)plist.Value[2]).Value, out ret))
            {
                m = ret;
            }

            if (m > 0)
            {
                period.Delta.Set(sign == 0 ? Math.Abs(m) : sign * m);
                period.Unit.Set("m");
                return true;
            }

            int s = 0;
            if (int.TryParse(((StringNode)plist.Value[3]).Value, out ret))
            {
                s = ret;
            }

            if (s > 0)
            {
                period.Delta.Set(sign == 0 ? Math.Abs(s) : sign * s);
                period.Unit.Set("s");
                return true;
            }

            // With all three parts at zero, the result is Delta 0 in minutes, or int.MinValue when
            // the sign is 0.
            period.Delta.Set(sign == 0 ? int.MinValue : 0);
            period.Unit.Set("m");
            return true;
        }

        /// <summary>
        /// Recognizes a node that stands on its own as a date: a DATE or date-plus-time list,
        /// TODAY() plus or minus days, EDATE(TODAY(), months), NOW() plus or minus TIME, or a bare
        /// TODAY or NOW. Returns false for null or any other shape.
        /// </summary>
        private static bool ParseAnchorDate(IBaseNode formula, XLTimeSeriesPeriod period)
        {
            if (formula == null)
            {
                return false;
            }

            // Delta and Unit are reset before matching, so a non-null node that matches no shape
            // still leaves period with Delta int.MinValue and unit "D".
            period.Delta.Set(int.MinValue);
            period.Unit.Set("D");

            if (formula.IsArray)
            {
                IListNodeTypes anchorDateTimeList = (IListNodeTypes)formula;
                if (anchorDateTimeList.IsDate)
                {
                    period.Time.Set(anchorDateTimeList.GetDateValue);
                    period.RangeType.Set(ETimeRangeType.Fixed);
                    return true;
                }

                if (anchorDateTimeList.IsDatePlusTime)
                {
                    period.Time.Set(anchorDateTimeList.GetDatePlusTimeValue);
                    period.RangeType.Set(ETimeRangeType.Fixed);
                    return true;
                }

                if (anchorDateTimeList.Count == 3)
                {
                    // TODAY() plus or minus n days. TODAY()-21 gives Delta -3 with unit "W".
                    // TODAY()+10 keeps the "D" unit set above and gives Delta 10.
                    if (anchorDateTimeList.Value[0].IsToday)
                    {
                        if (anchorDateTimeList.Value[1].IsSymbol)
                        {
                            if (anchorDateTimeList.Value[2].IsNumeric)
                            {
                                int week = int.Parse(((IStringNodeTypes)anchorDateTimeList.Value[2]).Value);
                                int sign = ((IStringNodeTypes)anchorDateTimeList.Value[1]).Value == "-" ? -1 : 1;
                                if (week != 0 && week % 7 == 0)
                                {
                                    period.Delta.Set((sign * week) / 7);
                                    period.Unit.Set("W");
                                }
                                else
                                {
                                    period.Delta.Set(sign * week);
                                }

                                period.RangeType.Set(ETimeRangeType.RelativeToToday);
                                return true;
                            }
                        }
                    }

                    // EDATE(TODAY(), n) folds months into years, quarters or months in the same
                    // way as ParseDeltaDate: 24 gives 2 "Y", 9 gives 3 "Q", 0 gives 0 "M".
                    if (anchorDateTimeList.IsEDate && anchorDateTimeList.Value[1].IsToday)
                    {
                        if (anchorDateTimeList.Value[2].IsNumeric)
                        {
                            period.RangeType.Set(ETimeRangeType.RelativeToToday);

                            int delta = Convert.ToInt32(((IStringNodeTypes)anchorDateTimeList.Value[2]).Value);
                            if (delta != 0 && delta % 12 == 0)
                            {
                                period.Delta.Set(delta / 12);
                                period.Unit.Set("Y");
                                return true;
                            }

                            if (delta != 0 && delta % 3 == 0)
                            {
                                period.Delta.Set(delta / 3);
                                period.Unit.Set("Q");
                                return true;
                            }

                            period.Delta.Set(delta);
                            period.Unit.Set("M");
                            return true;
                        }
                    }

                    // NOW() plus or minus an operand: the result is marked RelativeToToday only
                    // when the operand parses as a TIME offset. Any other operand still returns
                    // true, with the reset Delta and Unit and the RangeType left as it was.
                    if (anchorDateTimeList.Value[0].IsNow && anchorDateTimeList.Value[1].IsSymbol)
                    {
                        int sign = ((IStringNodeTypes)anchorDateTimeList.Value[1]).Value == "-" ? -1 : 1;

                        if (anchorDateTimeList.Value[2].IsTime && ParseTimeOffset(anchorDateTimeList.Value[2], sign, period))
                        {
                            period.RangeType.Set(ETimeRangeType.RelativeToToday);
                            return true;
                        }

                        return true;
                    }
                }
            }
            else
            {
                IStringNodeTypes anchorDate = (IStringNodeTypes)formula;

                // today
                if (anchorDate.IsToday)
                {
                    // "T" marks a bare TODAY or NOW anchor without an offset. ParseManualRefresh
                    // later turns an unresolved "T" into Delta 0 in days or moves a bar count into
                    // Delta.
                    period.Unit.Set("T");
                    period.RangeType.Set(ETimeRangeType.RelativeToToday);
                    return true;
                }

                // now
                if (anchorDate.IsNow)
                {
                    period.Unit.Set("T");
                    period.RangeType.Set(ETimeRangeType.RelativeToToday);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Maps an aggregation kind to its short code. Minute gives "I", or "I5" when minutes is 5.
        /// Hour multiplies minutes by 60, so minutes counts hours there: 2 gives "I120" and the
        /// default 1 gives "I60". Day and every coarser kind also move dateTime to noon of its own
        /// date, so 17:45 becomes 12:00 that day. Second, Value and unknown kinds leave dateTime
        /// unchanged, and only Second of those returns a non-empty code.
        /// </summary>
        public static string AggregationTranslator(EAggregation interval, ref DateTime dateTime, int minutes = 1)
        {
            string res = string.Empty;

            switch (interval)
            {
                case EAggregation.Second:
                    res = "S";
                    break;

                case EAggregation.Minute:
                    res = "I" + (minutes > 1 ? minutes.ToString() : string.Empty);
                    break;

                case EAggregation.Hour:
                    res = "I" + (minutes * 60).ToString();
                    break;

                case EAggregation.Day:
                    res = "D";
                    dateTime = dateTime.Date.AddHours(12);
                    break;

                case EAggregation.Week:
                    res = "W";
                    dateTime = dateTime.Date.AddHours(12);
                    break;

                case EAggregation.WeekAvg:
                    res = "WA";
                    dateTime = dateTime.Date.AddHours(12);
                    break;

                case EAggregation.Month:
                    res = "M";
                    dateTime = dateTime.Date.AddHours(12);
                    break;

                case EAggregation.MonthAvg:
                    res = "MA";
                    dateTime = dateTime.Date.AddHours(12);
                    break;

                case EAggregation.Quarter:
                    res = "Q";
                    dateTime = dateTime.Date.AddHours(12);
                    break;

                case EAggregation.Year:
                    res = "Y";
                    dateTime = dateTime.Date.AddHours(12);
                    break;

                case EAggregation.Value:
                    res = string.Empty;
                    break;

                default:
                    res = string.Empty;
                    break;
            }

            return res;
        }

        /// <summary>
        /// Reverses the code mapping. Text from the first '[' on is cut off only when '[' is not
        /// the first character. An "I" code yields its number as minutes, or 1 when the number is
        /// missing or invalid. A multiple of 60 becomes Hour with minutes left as given, so "I120"
        /// gives Hour and 120, and "I0" also becomes Hour.
        /// </summary>
        public static void GetAggregation(string aggregationString, out EAggregation interval, out int minutes)
        {
            int ind = aggregationString.IndexOf('[');
            if (ind > 0)
            {
                aggregationString = aggregationString.Substring(0, ind);
            }

            if (aggregationString.StartsWith("I"))
            {
                if (int.TryParse(aggregationString.Substring(1), out int i))
                {
                    minutes = i;
                }
                else
                {
                    minutes = 1;
                }

                if (minutes % 60 == 0)
                {
                    interval = EAggregation.Hour;
                }
                else
                {
                    interval = EAggregation.Minute;
                }

                return;
            }

            // Non-interval codes report minutes 0, and any unrecognized code falls back to Day.
            minutes = 0;
            switch (aggregationString)
            {
                case "S":
                    interval = EAggregation.Second;
                    return;

                case "D":
                    interval = EAggregation.Day;
                    return;

                case "W":
                    interval = EAggregation.Week;
                    return;

                case "WA":
                    interval = EAggregation.WeekAvg;
                    return;

                case "M":
                    interval = EAggregation.Month;
                    return;

                case "MA":
                    interval = EAggregation.MonthAvg;
                    return;

                case "Q":
                    interval = EAggregation.Quarter;
                    return;

                case "Y":
                    interval = EAggregation.Year;
                    return;

                default:
                    interval = EAggregation.Day;
                    return;
            }
        }

        // TimeAndSales
        public static void ParseTSTimeRange(List<IBaseNode> formula, XLTimeAndSalesParams xlParams)
        {
            XLTimeSeriesPeriod startPeriod = new XLTimeSeriesPeriod();
            XLTimeSeriesPeriod endPeriod = new XLTimeSeriesPeriod();

            startPeriod.RangeType.Set(ETimeRangeType.Empty);
            endPeriod.RangeType.Set(ETimeRangeType.Empty);

            IBaseNode firstTS = formula[0];
            IBaseNode lastTS = formula[1];
            IBaseNode bars = formula[2];

            // timeseries function
            if (lastTS != null)
            {
                // The offset part runs only when the start was accepted as an anchor. If either
                // part fails, Bars on both periods is cleared.
                if (!ParseAnchorDate(firstTS, startPeriod) || !ParseDeltaDate(firstTS, lastTS, endPeriod))
                {
                    startPeriod.Bars.Set(int.MinValue);
                    endPeriod.Bars.Set(int.MinValue);
                }

                // This reverse pass runs whatever the first pass returned. It writes endPeriod
                // again through ParseAnchorDate, so end values from the first pass may be
                // replaced.
                if (!ParseAnchorDate(lastTS, endPeriod) || !ParseDeltaDate(lastTS, firstTS, startPeriod))
                {
                    startPeriod.Bars.Set(int.MinValue);
                    endPeriod.Bars.Set(int.MinValue);
                }

                // Lowercase "s", "m" and "h" come from TIME offsets, and "D" to "Y" come from day
                // or month folding. "T", "B" and other codes map to Value, which a bar-count
                // argument also forces below.
                xlParams.StartPeriod.Period.Set(TimeAndSalesAgregationFromString(startPeriod.Unit.Value));

                if (bars != null)
                {
                    xlParams.StartPeriod.Period.Set(EAggregation.Value);
                    if (firstTS == null && lastTS != null)
                    {
                        startPeriod.Bars.Set(Convert.ToInt32(((StringNode)bars).Value));
                        startPeriod.Unit.Set("B");
                    }

                    if (firstTS != null && lastTS == null)
                    {
                        endPeriod.Bars.Set(Convert.ToInt32(((StringNode)bars).Value));
                        endPeriod.Unit.Set("B");
                    }
                }

                // A start that is fixed, or still unclassified with no TODAY or NOW, gives a date.
                // A bar-count start gives Bars, and any other start gives Delta.
                if (startPeriod.RangeType.Value == ETimeRangeType.Fixed || (startPeriod.RangeType.Value == ETimeRangeType.Empty && IsFixedFormula(firstTS)))
                {
                    xlParams.StartPeriod.Date.Set(startPeriod.Time.Value);
                }
                else if (xlParams.StartPeriod.Period.Value == EAggregation.Value)
                {
                    xlParams.StartPeriod.Bars.Set(startPeriod.Bars.Value);
                }
                else
                {
                    xlParams.StartPeriod.Delta.Set(startPeriod.Delta.Value);
                }

                // Reset first so that a relative end leaves the date at DateTime.MinValue.
                xlParams.EndPeriod.Date.Set(DateTime.MinValue);
                if (endPeriod.RangeType.Value == ETimeRangeType.Fixed || (endPeriod.RangeType.Value == ETimeRangeType.Empty && IsFixedFormula(lastTS)))
                {
                    xlParams.EndPeriod.Date.Set(endPeriod.Time.Value);
                }
            }
        }

        /// <summary>
        /// Matching is case-sensitive: lowercase "m" is minutes and uppercase "M" is months. Empty,
        /// "T", "B" and any other code give Value.
        /// </summary>
        public static EAggregation TimeAndSalesAgregationFromString(string code)
        {
            switch (code)
            {
                case "s":
                    return EAggregation.Second;
                case "m":
                    return EAggregation.Minute;
                case "h":
                    return EAggregation.Hour;
                case "D":
                    return EAggregation.Day;
                case "W":
                    return EAggregation.Week;
                case "M":
                    return EAggregation.Month;
                case "Q":
                    return EAggregation.Quarter;
                case "Y":
                    return EAggregation.Year;
                default:
                    return EAggregation.Value;
            }
        }

        /// <summary>
        /// Reads an aggregation token, an optional integer count and an optional fill token, in
        /// that order, from one string through StrReader. The return value tells only whether the
        /// aggregation token was read. For Minute, a missing count becomes 1, and a count that is a
        /// multiple of 60 becomes Hour in hours: Minute 120 gives Hour 2. A count of 0 also turns
        /// into Hour 0.
        /// </summary>
        public static bool TryGetAggregationExt(string aggString, out EAggregation aggType, out int aggCount, out EFill fill)
        {
            StrReader sr = aggString;
            bool b = EAggregationEnum.TryRead(sr, out aggType);
            bool bCount = sr.Integer.ReadValue(out aggCount);
            bool bFill = EFillEnum.TryRead(sr, out fill);
            if (!bCount && bFill)
            {
                bCount = sr.Integer.ReadValue(out aggCount); // if only int is given, it is a count instead of fill
            }

            if (aggType == EAggregation.Minute)
            {
                if (!bCount)
                {
                    aggCount = 1;
                }

                if (aggCount % 60 == 0)
                {
                    aggType = EAggregation.Hour;
                    aggCount = aggCount / 60;
                }
            }

            return b;
        }
    }
}
