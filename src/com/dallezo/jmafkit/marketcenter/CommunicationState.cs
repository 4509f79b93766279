/*
 * Turns raw market-data packets and snapshot maps into typed, display-ready field values.
 * ParseStatus reads a symbol-status packet into a SymbolStatusData.
 * CorrectPricesAndIntsInQuotesSnapshot turns the integers and sentinels in a snapshot map into
 * each field's declared type, using IntToPrice to scale prices by a base code. CalculateFields
 * derives days to expiration, root, delivery text, coupon forms and spread-type text from a full
 * map, then calls CalculateDeltaFields with no change list so it recomputes market cap and range
 * ratios. Later updates can pass CalculateDeltaFields a list of changed fields so it recomputes
 * only the values that depend on them. Both calculation methods cast LAST, LOW and HIGH to Price,
 * so the map must already hold Price objects.
 */
using com.dallezo.jmaf;
using com.dallezo.jmaf.util;
using LanriLia.NetworkDataHandlers;
using LanriLia.IOHelpers;
using com.dallezo.jmaf.tuple;
using com.dallezo.jmaf.serverstatus;
using com.dallezo.jmaf.timesales;
using com.dallezo.jmaf.marketdepth;
using com.dallezo.jmaf.symbolinfo;
using com.dallezo.jmaf.timebeacon;
using com.dallezo.jmaf.futureschain;
using com.dallezo.jmaf.mapping;
using com.dallezo.jmaf.symbollists;
using com.dallezo.jmaf.symbolfundamentals;
using com.dallezo.util;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using System.Windows.Forms;

namespace com.dallezo.jmafkit.marketcenter {
    using ActiveFieldMap = Dictionary<ActiveField, object>;
    using com.dallezo.jmafkit.util;
    using RenviRio;
    using com.dallezo.jmaf.session;

    public partial class McSession : ChartFacetBase, Session, ServerStatusSession, SessionFacet, ActiveRecordSession,
                      SymbolPropertiesSession, TimeSalesSession, MarketDepthSession, SymbolInfoSession,
                      ConnectionManagerSession, ActiveRecordMonitorSession, TimeBeaconSession, SynchronizedTimerListener,
                      FuturesChainSession, MappingSession, SymbolListSession, SymbolFundamentalsSession, 
                      WithAdditionalRecordFieldValuesProviderSupport, SymbolStatusRecordSession {
    partial class CommunicationState : ServerConnectionListener, SessionState {

        /// <summary>
        /// Fields are read in a fixed order that must match the packet layout: a symbol, a one-byte
        /// status code, a four-byte integer and a one-byte exchange code.
        /// </summary>
        SymbolStatusData ParseStatus(byte[] packet) {
            try {
                // The stream starts at offset 1, so the packet's first byte is skipped.
                NetworkBinaryReader ins = LanriLia.IOHelpers.IOHelpers.ByteArrayToStream(packet, 1);
                string symbol = LanriLia.IOHelpers.IOHelpers.readByteEncodedPascalString(ins);
                int statusCode = ins.ReadByte();
                int unknown = ins.ReadInt32();
                int exchCode = ins.ReadByte();
                return new SymbolStatusData(symbol, statusCode, unknown, exchCode);
            } catch (IOException ex) {
                // The failure is logged and the IOException is passed on to the caller, so no
                // partial SymbolStatusData is returned.
                logger.error("Snapshot field parsing problem found in parseStatus", null);
                throw ex;
            }
        }

        /// <summary>
        /// int.MinValue is the sentinel for a DTE or TDTE value the feed did not supply.
        /// </summary>
        static bool isUndefinedIntValue(int value) {
            return value == int.MinValue;
        }
        
        /// <summary>
        /// Reads DTE, TDTE, EXPIRATION and CURRENT_TRADING_DATE with the dictionary indexer before
        /// any try block, so a map missing one of them throws KeyNotFoundException to the caller.
        /// Any failure in the root or delivery step is logged and the partial result is still
        /// stored.
        /// </summary>
        internal virtual void CalculateFields(string symbol, Dictionary<ActiveField, object> values) {
            int dte = (int) values[StandardActiveFields.DTE];
            int tdte = (int) values[StandardActiveFields.TDTE];

            // Dates are worked out only when at least one count is missing. A count the feed
            // already supplied is kept, except when expiration and trading date are equal.
            if (isUndefinedIntValue(dte) || isUndefinedIntValue(tdte)) {
                DateTime iDate = ((DateTime) values[StandardActiveFields.EXPIRATION]).Date;
                DateTime cDate = ((DateTime) values[StandardActiveFields.CURRENT_TRADING_DATE]).Date;
                
                // A trading date before 1980 counts as unset, so the date of LAST_TIME stands in
                // for it.
                if (cDate < new DateTime(1980, 1, 1)) {
                    cDate = ((DateTime) (values[StandardActiveFields.LAST_TIME])).Date;
                } // endif

                // On the expiration day both counts become 0, even one that was already defined.
                if (iDate == cDate) {
                    values[StandardActiveFields.DTE] = 0;
                    values[StandardActiveFields.TDTE] = 0;
                } else if (iDate >= cDate) {
                    if (isUndefinedIntValue(dte)) {
                        // DTE counts calendar days, with time of day already dropped by .Date.
                        TimeSpan diff = (iDate - cDate);
                        values[StandardActiveFields.DTE] = (int) diff.TotalDays;
                    }
                    if (isUndefinedIntValue(tdte)) {
                        TimeSpan diff = (iDate - cDate);
                        // Counts weekdays with DayOfWeek numbered from Sunday as 0. For example,
                        // from a Monday to the Friday of the next week, diff is 11, so (55 - (1 -
                        // 5) * 2) / 7 = 63 / 7 = 9. Integer division drops any remainder.
                        int wdiff = (int) (((int) diff.TotalDays * 5 - ((int) cDate.DayOfWeek - (int) iDate.DayOfWeek) * 2) / 7);

                        // A Saturday expiration is not a trading day, so the count drops by one.
                        // From Friday to the next Saturday the formula gives 1, and this makes it
                        // 0.
                        if (iDate.DayOfWeek == DayOfWeek.Saturday) {
                            wdiff--;
                        }
                        // A start on Sunday takes off one more day from the weekday formula's
                        // result.
                        if (cDate.DayOfWeek == DayOfWeek.Sunday) {
                            wdiff--;
                        }
                        values[StandardActiveFields.TDTE] = wdiff;
                    }
                } // endif
            } // endif

            // Root is the text before the first space of ForwardRetSym, or of the symbol when that
            // is empty, plus a suffix that depends on the category. With no space, root stays
            // empty, though the suffix may still be added.
            string root = "";
            try {
                // The indexer throws if ForwardRetSym is absent. The catch below logs it, and the
                // empty root is still stored.
                string forwardRetSymString = (string) values[StandardActiveFields.ForwardRetSym];
                if (forwardRetSymString == null || forwardRetSymString.Length == 0)
                    forwardRetSymString = symbol;
                if (forwardRetSymString != null) {
                    forwardRetSymString = forwardRetSymString.Trim();
                    if (forwardRetSymString.IndexOf(' ') >= 0) {
                        root = forwardRetSymString.Substring(0, forwardRetSymString.IndexOf(' '));
                    }
                    // A missing CATEGORY key throws here. The catch leaves root as the text before
                    // the space, with no suffix added.
                    int? category = (int?) values[StandardActiveFields.CATEGORY];
                    if (category == null) {
                        category = StandardActiveFields.CATEGORY_UNDEFINED;
                    }

                    // For category 2 or 3, everything from the last dash on is added. For example,
                    // "ABC 123-XYZ" gives "ABC-XYZ".
                    if (category == 2 ||
                        category == 3) {
                        if (forwardRetSymString.LastIndexOf("-") != -1) {
                            root += forwardRetSymString.Substring(forwardRetSymString.LastIndexOf("-"));
                        }
                    } else {
                        // For other categories, "-" plus EXCHANGE is added only when the symbol
                        // really ends with that exchange suffix.
                        string exchange = (string) values[StandardActiveFields.EXCHANGE];
                        if (exchange != null && !"".Equals(exchange) && forwardRetSymString.EndsWith("-" + exchange)) {
                            root = root + "-" + exchange;
                        }
                    }
                }
            }
            catch (Exception e) {
                logger.error("", e);
            }

            values[StandardActiveFields.ROOT] = root;

            // Delivery text is a month abbreviation from ourAbbreviatedMonthNames, then an
            // apostrophe, then the year's last two digits. When there is no usable delivery date,
            // it is built from the contract code before the "-FX" or "-LME" suffix.
            string delivery = "";
            try {
                DateTime date = (DateTime) values[StandardActiveFields.DELIVERY_DATE];
                // DateTime.MinValue and years 1969 and 1970 count as "no delivery date".
                if (date != DateTime.MinValue && date.Year != 1969 && date.Year != 1970) {
                    string m = ourAbbreviatedMonthNames[date.Month - 1];
                    string y = date.Year.ToString() ?? "";
                    // Substring(2) keeps the last two digits of a four-digit year.
                    y = y.Substring(2);
                    delivery = m + "'" + y;
                } else {
                    string mark = ""; // $TTL or %FRN - no delivery date so changed to optionally use the contract

                    bool isFX = symbol.EndsWith("-FX");
                    bool isLME = symbol.EndsWith("-LME");
                    if (isFX) {
                        // The mark is the text between the last space and "-FX". For example, "EUR
                        // W2-FX" gives "W2". With no space, LastIndexOf returns -1, so the mark
                        // starts at index 0.
                        mark = symbol.Substring(symbol.LastIndexOf(" ") + 1,
                            symbol.LastIndexOf("-FX") - (symbol.LastIndexOf(" ") + 1));
                        // A leading O is dropped only from marks longer than two characters. For
                        // example, "OM3" becomes "M3", while a two-character mark keeps its O.
                        if ((mark.StartsWith("O") || mark.StartsWith("o")) && mark.Length > 2) {
                            mark = mark.Substring(1);
                        }
                    } else if (isLME) {
                        mark = symbol.Substring(symbol.LastIndexOf(" ") + 1,
                            symbol.LastIndexOf("-LME") - (symbol.LastIndexOf(" ") + 1));
                    }


                    // NOTE: mark might have value ZC or ZP
                    char cm = ' ';
                    string rest = "";
                    // An empty mark leaves cm as a space, which matches no branch, so delivery
                    // stays empty.
                    if (mark.Length > 0) {
                        cm = mark[0];
                        rest = mark.Substring(1);
                    }

                    // The first letter picks the unit and the rest gives the count. For example,
                    // W2 gives "2-Week" and M6 gives "6-Month".
                    if (isFX) {
                        if (cm == 'W') {
                            delivery = rest + "-Week";
                        } else if (cm == 'M') {
                            delivery = rest + "-Month";
                        } else if ((((cm == 'A') || (!isLME && ((cm == 'T') || (cm == 'C')))))) {
                            if ((rest.Equals("0", StringComparison.InvariantCultureIgnoreCase))) {
                                delivery = "Spot";
                            } else {
                                delivery = rest + "-Day";
                            }
                        } else if (cm == 'N') {
                            // N0, N1, N5 and N8 get a leading 1: N5 gives "15-Month" and N0 gives
                            // "10-Month". N2 gives "21-Month", and any other N code leaves
                            // delivery empty.
                            if ((rest.Equals("0", StringComparison.InvariantCultureIgnoreCase))
                                || (rest.Equals("1", StringComparison.InvariantCultureIgnoreCase))
                                || (rest.Equals("5", StringComparison.InvariantCultureIgnoreCase))
                                || (rest.Equals("8", StringComparison.InvariantCultureIgnoreCase))) {
                                delivery = "1" + rest + "-Month";
                            } else if ((rest.Equals("2", StringComparison.InvariantCultureIgnoreCase))) {
                                delivery = "21-Month";
                            }
                        } else if (mark == "ZC") {
                            delivery = "Zurich Close";
                        } else if (mark == "ZP") {
                            delivery = "Zurich Metal Pool";
                        } else if ((cm == 'Z') || (cm == 'Y')) {
                            // Z0, Z2 and Z3 give 10, 20 and 30 years. Y1 to Y9 give 1 to 9 years.
                            // Any other value, including a non-number that makes int.Parse throw,
                            // clears rest, so no delivery is set.
                            if (cm == 'Z') {
                                if ((rest.Equals("0", StringComparison.InvariantCultureIgnoreCase))) {
                                    rest = "10";
                                } else if ((rest.Equals("2", StringComparison.InvariantCultureIgnoreCase))) {
                                    rest = "20";
                                } else if ((rest.Equals("3", StringComparison.InvariantCultureIgnoreCase))) {
                                    rest = "30";
                                } else {
                                    rest = "";
                                }
                            } else {
                                try {
                                    int y = int.Parse(rest);
                                    if ((y < 1) || (y > 9)) {
                                        rest = "";
                                    }
                                }
                                catch (Exception) {
                                    rest = "";
                                }
                            }
                            if (rest != "") {
                                delivery = rest + "-Year";
                            }
                        } else if (mark == "LA") {
                            delivery = "London AM Fix";
                        } else if (mark == "LP") {
                            delivery = "London PM Fix";
                        } else if (mark == "LF" || mark == "LG") {
                            delivery = "London Fix";
                        } else if (mark == "HO") {
                            delivery = "Hong Kong Open";
                        } else if (mark == "HC") {
                            delivery = "Hong Kong Close";
                        } else if (mark == "NC") {
                            delivery = "NY Close";
                        }
                    } else if (isLME) {
                        if (mark == "T0") {
                            delivery = "Tomorrow / Cash Spread";
                        } else if (mark == "T1") {
                            delivery = "Tomorrow";
                        } else if (cm == 'C') {
                            delivery = "Cash to " + rest + "-Month Spread";
                        }
                    }

                }
            }
            catch (Exception e) {
                // A missing DELIVERY_DATE key, a failed cast or a bad substring is logged here.
                // Delivery keeps whatever text it had reached.
                logger.error("", e);
            }
            values[StandardActiveFields.DELIVERY] = delivery;

            // The protocol checks run from the highest version down, so only the first supported
            // branch runs.
            if (SupportsProtocol(280)) {
                if (values.ContainsKey(StandardActiveFields.TREASURY_COUPON)) {
                    // From protocol 280 on, TREASURY_COUPON already holds the value COUPON_DOUBLE
                    // uses, so it is copied across unchanged.
                    values[StandardActiveFields.COUPON_DOUBLE] = values[StandardActiveFields.TREASURY_COUPON];
                }
            } else if (SupportsProtocol(276)) {
                /* Treausury Coupon needs float values */
                int? coupon = values.ContainsKey(StandardActiveFields.TREASURY_COUPON)
                    ? (int?) values[StandardActiveFields.TREASURY_COUPON]
                    : null;
                // Here the coupon arrives in eighths. For example, 37 gives 37 / 8.0 = 4.625. A
                // zero coupon writes nothing.
                if (coupon != null && coupon.Value != 0) {
                    values[StandardActiveFields.COUPON_DOUBLE] = coupon.Value / (8.0);
                }
                
                double? _couponDouble = values.ContainsKey(StandardActiveFields.COUPON_DOUBLE)
                    ? (double?) values[StandardActiveFields.COUPON_DOUBLE]
                    : null;
                // A COUPON_DOUBLE of exactly 0.0 is removed, so a zero coupon shows as missing
                // rather than as 0.
                if (_couponDouble != null && _couponDouble.Value == 0.0) {
                    values.Remove(StandardActiveFields.COUPON_DOUBLE);
                }
            } else if (SupportsProtocol(230)) {
                // From protocol 230, TREASURY_COUPON_STR is built from the coupon in eighths,
                // unless COUPON_DOUBLE is defined and disagrees with it.
                int? coupon = values.ContainsKey(StandardActiveFields.TREASURY_COUPON)
                    ? (int?) values[StandardActiveFields.TREASURY_COUPON]
                    : null;
                double? couponDouble = values.ContainsKey(StandardActiveFields.COUPON_DOUBLE)
                    ? (double?) values[StandardActiveFields.COUPON_DOUBLE]
                    : null;
                bool matches = false;
                /* Treasusry Coupon needs float values */
                if (coupon != null) {
                    matches = true;
                    if (couponDouble != null && !Price.IsUndefined(couponDouble.Value)) {
                        // The two agree when the decimal times 8 equals the eighths value.
                        // Otherwise the decimal form is shown instead.
                        if (couponDouble * 8 == coupon) {
                            matches = true;
                        } else {
                            matches = false;
                        }
                    }

                    if (matches) {
                        /* Whole Point Match 8/8 */
                        int whole = coupon.Value / 8;
                        // For example, a coupon of 37 gives whole 4 and frac 5, which shows as "4
                        // 5/8". A coupon of 16 gives "2" with no fraction.
                        int frac = coupon.Value % 8;
                        string[] fracArys = { "", "1/8", "1/4", "3/8",
				        "1/2", "5/8", "3/4", "7/8"};

                        values[StandardActiveFields.TREASURY_COUPON_STR] = (whole == 0 ? "" : whole + "")
                                                                           + (frac > 0 ? " " : "") + fracArys[frac];
                    } else if (couponDouble != null && !Price.IsUndefined(couponDouble.Value) && couponDouble.Value != 0.0) {
                        // The "0.######" format shows up to six decimals and drops trailing zeros.
                        // For example, 4.125 shows as "4.125".
                        values[StandardActiveFields.TREASURY_COUPON_STR] = couponDouble.Value.ToString("0.######");
                    }
                } else if (couponDouble != null && !Price.IsUndefined(couponDouble.Value) && couponDouble.Value != 0.0) {
                    values[StandardActiveFields.TREASURY_COUPON_STR] = couponDouble.Value.ToString("0.######")
                    ;
                } else {
                    values[StandardActiveFields.TREASURY_COUPON_STR] = "";
                }
                // From protocol 264 on, TREASURY_COUPON is replaced by the decimal COUPON_DOUBLE
                // once the string has been built from the eighths.
                if (SupportsProtocol(264)) {
                    /* Stay Backwards compat with old protocol where */
                    if (couponDouble != null && !Price.IsUndefined(couponDouble.Value) && couponDouble.Value != 0.0) {
                        values[StandardActiveFields.TREASURY_COUPON] = couponDouble.Value;
                    }
                }
            } else {
                /* Protocols prior to 23... */
                values[StandardActiveFields.TREASURY_COUPON_STR] = "";
            }

            if (SupportsProtocol(267)) {
                // Field 915 carries the price-spread type code. A code outside 1 to 8 gives an
                // empty description. It is null when the session's LRT field list lacks 915.
                ActiveField pricespreadtype = LRTFieldsParser.GetField(915);
                if (pricespreadtype != null && values.ContainsKey(pricespreadtype)) {
                    // The value must be a boxed int. There is no try block here, so a different
                    // type throws InvalidCastException out of CalculateFields.
                    int val = (int) values[pricespreadtype];
                    string desc = "";
                    switch (val) {
                        case 1:
                            desc = "Z SPREAD";
                            break;
                        case 2:
                            desc = "I SPREAD";
                            break;
                        case 3:
                            desc = "G SPREAD";
                            break;
                        case 4:
                            desc = "T SPREAD";
                            break;
                        case 5:
                            desc = "OAS";
                            break;
                        case 6:
                            desc = "ASSET SWAP SPREAD";
                            break;
                        case 7:
                            desc = "DISCOUNT MARGIN";
                            break;
                        case 8:
                            desc = "SPREAD TO BENCHMARK";
                            break;
                    }
                    values[StandardActiveFields.PRICE_SPREAD_TYPE_DESCRIPTION] = desc;
                } else {
                    values[StandardActiveFields.PRICE_SPREAD_TYPE_DESCRIPTION] = "";
                }
            }

            var raw = new RawSymbolName(symbol);
            // Passing null makes CalculateDeltaFields recompute every field it derives.
            CalculateDeltaFields(values, null);
        }

        /// <summary>
        /// deltaValuesV lists the fields that changed in this update, or is null for a full
        /// recompute. Each derived field that gets rewritten is added to the list, so the caller
        /// also treats it as changed.
        /// </summary>
        internal virtual void CalculateDeltaFields(Dictionary<ActiveField, object> values, List<ActiveField> deltaValuesV) {
            // Before protocol 220, the three ratio fields are always set undefined and nothing is
            // added to the list. MIDPOINT is left untouched.
            if (!SupportsProtocol(220)) {
                values[StandardActiveFields.MARKET_CAP] = Price.undefined;
                values[StandardActiveFields.PERCENT_IN_RANGE] = Price.undefined;
                values[StandardActiveFields.YEARLY_PERCENT_IN_RANGE] = Price.undefined;
                return;
            }

            bool af_last = false, af_bid = false, af_ask = false, af_shares = false, af_low = false, af_high = false,
                 af_fsLow = false, af_fsHigh = false;
            // The scan finishes before anything is added, so the flags reflect only the caller's
            // changes.
            for (int i = 0; deltaValuesV != null && i < deltaValuesV.Count; i++) {
                ActiveField item = deltaValuesV[i];
                if (item == StandardActiveFields.LAST) {
                    af_last = true;
                } else if (item == StandardActiveFields.ASK) {
                    af_ask = true;
                } else if (item == StandardActiveFields.BID) {
                    af_bid = true;
                } else if (item == StandardActiveFields.SHARES) {
                    af_shares = true;
                } else if (item == StandardActiveFields.FIFTYTWO_LOW) {
                    af_fsLow = true;
                } else if (item == StandardActiveFields.FIFTYTWO_HIGH) {
                    af_fsHigh = true;
                } else if (item == StandardActiveFields.HIGH) {
                    af_high = true;
                } else if (item == StandardActiveFields.LOW) {
                    af_low = true;
                }
            }

            Price last = null;
            // LAST is read only when a step below needs it. The cast needs a Price or null, and
            // the indexer throws if LAST is absent.
            if (deltaValuesV == null || af_last || af_shares || af_low || af_high || af_fsLow || af_fsHigh) {
                last = (Price) values[StandardActiveFields.LAST];
            }

            if (deltaValuesV == null || af_last || af_shares) {
                long? shares = values.ContainsKey(StandardActiveFields.SHARES)
                    ? (long?) values[StandardActiveFields.SHARES]
                    : null;
                // Market cap is last times shares. For example, a last of 12.5 and a SHARES value
                // of 2,000,000 give 25,000,000. SHARES has already been multiplied by 1000 in the
                // snapshot correction.
                if (last != null && shares != null && shares.Value != Price.undefinedLong) {
                    values[StandardActiveFields.MARKET_CAP] = last.Value * shares.Value;
                } else {
                    values[StandardActiveFields.MARKET_CAP] = Price.undefined;
                }
                if (deltaValuesV != null) {
                    deltaValuesV.Add(StandardActiveFields.MARKET_CAP);
                }
            }

            Price ref_low = null, ref_high = null;
            // The session low and high are loaded for every case that the midpoint and yearly
            // steps test. A later step that reads ref_low therefore always has it loaded.
            if (deltaValuesV == null || af_last || af_low || af_high || af_fsLow || af_fsHigh) {
                ref_low = (Price) values[StandardActiveFields.LOW];
                ref_high = (Price) values[StandardActiveFields.HIGH];
            }

            // For example, a low of 10, a high of 20 and a last of 15 give a midpoint of 15 and a
            // percent in range of 0.5.
            if (deltaValuesV == null || af_last || af_low || af_high) {
                if (ref_low != null && ref_high != null && Price.IsDefined(ref_low.Value) &&
                    Price.IsDefined(ref_high.Value)) {
                    values[StandardActiveFields.MIDPOINT] = (ref_high.Value + ref_low.Value) / 2;
                    // Equal low and high would divide by zero, so the ratio is marked undefined
                    // instead.
                    if (last != null && Price.IsDefined(last.Value) && ref_low.Value != ref_high.Value) {
                        values[StandardActiveFields.PERCENT_IN_RANGE] =
                            (last.Value - ref_low.Value) / (ref_high.Value - ref_low.Value);
                    } else {
                        values[StandardActiveFields.PERCENT_IN_RANGE] = Price.undefined;
                    }
                    if (deltaValuesV != null) {
                        deltaValuesV.Add(StandardActiveFields.MIDPOINT);
                        deltaValuesV.Add(StandardActiveFields.PERCENT_IN_RANGE);
                    }
                } else {
                    // Without a defined low and high, only PERCENT_IN_RANGE is reset. MIDPOINT
                    // keeps its earlier value and is not added to the list.
                    values[StandardActiveFields.PERCENT_IN_RANGE] = Price.undefined;
                    if (deltaValuesV != null) {
                        deltaValuesV.Add(StandardActiveFields.PERCENT_IN_RANGE);
                    }
                }
            }

            // For example, a 52-week low of 8, a high of 24 and a last of 15 give (15 - 8) / 16 =
            // 0.4375. The session low must also be defined, even though it is not part of the
            // formula.
            if (deltaValuesV == null || af_last || af_fsLow || af_fsHigh) {
                Price fsLow = values.ContainsKey(StandardActiveFields.FIFTYTWO_LOW)
                    ? (Price) values[StandardActiveFields.FIFTYTWO_LOW]
                    : null;
                Price fsHigh = values.ContainsKey(StandardActiveFields.FIFTYTWO_HIGH)
                    ? (Price) values[StandardActiveFields.FIFTYTWO_HIGH]
                    : null;
                if (last != null && ref_low != null && fsLow != null && fsHigh != null &&
                    Price.IsDefined(last.Value) && Price.IsDefined(ref_low.Value) && Price.IsDefined(fsLow.Value) &&
                    Price.IsDefined(fsHigh.Value) && fsHigh.Value != fsLow.Value) {
                    values[StandardActiveFields.YEARLY_PERCENT_IN_RANGE] =
                        (last.Value - fsLow.Value) / (fsHigh.Value - fsLow.Value);
                } else {
                    values[StandardActiveFields.YEARLY_PERCENT_IN_RANGE] = Price.undefined;
                }
                if (deltaValuesV != null) {
                    deltaValuesV.Add(StandardActiveFields.YEARLY_PERCENT_IN_RANGE);
                }
            }
        }

        /// <summary>
        /// Converts each wire-typed value to the type its field declares. The method expects every
        /// key to be a StandardActiveField, since the cast at the loop's start throws for any other
        /// key. A value whose type fits no case is left as it is.
        /// </summary>
        internal virtual void CorrectPricesAndIntsInQuotesSnapshot(Dictionary<ActiveField,object> values, string baseCode) {

            // Snapshots marked with RESERVED_DBCAPI_UPDATE come back unchanged, and SHARES is not
            // scaled either.
            if (values.ContainsKey(StandardActiveFields.RESERVED_DBCAPI_UPDATE)) {
                return; // Skip conversions for dbcapi snapshots
            }
            // Changes are gathered here and applied after the loop, because writing to the
            // dictionary while enumerating its Keys throws InvalidOperationException.
            Hashtable fixedValues = new Hashtable();
            IEnumerator entrySetIter = values.Keys.GetEnumerator();
            while (entrySetIter.MoveNext()) {
                StandardActiveField field = (StandardActiveField) entrySetIter.Current;
               
                // A value that is already a Price is skipped. An int is scaled by the base code.
                // Any other value must be a boxed double, or the unboxing throws.
                if (field.Type == typeof (Price)) {
                    object currentValue = values[field];
                    if (currentValue is Price) {
                        continue;
                    }
                    // For Price fields, both int.MaxValue and int.MinValue mean "no value".
                    if (currentValue is int) {
                        int val = (int) currentValue;
                        if (val == Int32.MaxValue || val == Int32.MinValue) {
                            fixedValues[field] = new Price(Price.undefined);
                        } else {
                            Price adjustedVal = IntToPrice(val, baseCode);
                            fixedValues[field] = adjustedVal;
                        }
                    } else {
                        fixedValues[field] = new Price((double) currentValue);
                    }
                } else if (field.Type == typeof (int)) {
                    /*Handles time of day fields (BTim, LTim, PClTim, PSetTim, SPrdOTim, SPrdCTim, StatTim, StTim)
                      and fields where value is just an int such as  NComm, NTran, NDHLow, NYrHigh etc*/
                    object currentValue = values[field];
                    // For int fields, only the type's MaxValue counts as "no value", and
                    // int.MinValue passes through. For double values, only NaN counts. Bytes are
                    // simply widened.
                    if (currentValue is int) {
                        int val = (int) currentValue;
                        if (val == int.MaxValue) {
                            fixedValues[field] = Price.undefinedInt;
                        } else {
                            fixedValues[field] = val;
                        }
                    } else if (currentValue is short) {
                        int val = (short) currentValue;
                        if (val == Int16.MaxValue) {
                            fixedValues[field] = Price.undefinedInt;
                        } else {
                            fixedValues[field] = val;
                        }
                    } else if (currentValue is double) {
                        double val = (double) currentValue;
                        if (Double.IsNaN(val)) {
                            fixedValues[field] = Price.undefinedInt;
                        } else {
                            fixedValues[field] = (int) val;
                        }
                    } else if (currentValue is byte) {
                        fixedValues[field] = (int) (byte) currentValue;
                    }
                } else if (field.Type == typeof (double)) {
                    // Only int values are converted. TREASURY_COUPON and VOLUME are widened as
                    // they are, and every other double field is scaled by the base code.
                    if (values[field] is int) {
                        if ((int) values[field] == int.MaxValue || (int) values[field] == int.MinValue) {
                            fixedValues[field] = Price.undefined;
                        } else if (field == StandardActiveFields.TREASURY_COUPON
                                   || field == StandardActiveFields.VOLUME) {
                            fixedValues[field] = (double) (int) values[field];
                        } else {
                            Price val = IntToPrice((int) values[field], baseCode);
                            fixedValues[field] = (double) val.Value;
                        }
                    }
                } else if (field.Type == typeof (long)) {
                    // Long fields use the same sentinels as int fields, mapped to
                    // Price.undefinedLong.
                    object currValue = values[field];
                    if (currValue is int) {
                        long val = (int) currValue;
                        if (val == Int32.MaxValue) {
                            fixedValues[field] = Price.undefinedLong;
                        } else {
                            fixedValues[field] = val;
                        }
                    } else if (currValue is short) {
                        long val = (short) currValue;
                        if (val == Int16.MaxValue) {
                            fixedValues[field] = Price.undefinedLong;
                        } else {
                            fixedValues[field] = val;
                        }
                    } else if (currValue is double) {
                        double val = (double) currValue;
                        if (Double.IsNaN(val)) {
                            fixedValues[field] = Price.undefinedLong;
                        } else {
                            fixedValues[field] = (long) val;
                        }
                    } else if (currValue is byte) {
                        fixedValues[field] = (long) (byte) currValue;
                    }
                }
            }
            
            foreach (ActiveField field in fixedValues.Keys) {
                values[field] = fixedValues[field];
            }
            
            // SHARES is sent in thousands. For example, 2500 becomes 2,500,000. The (long) cast
            // needs the long that the loop above produces. Each call multiplies again, so a map
            // passed twice is scaled twice.
            if (values.ContainsKey(StandardActiveFields.SHARES)) {
                long sharesValue = (long) (values[StandardActiveFields.SHARES]);
                if (sharesValue != Price.undefinedLong) {
                    values[StandardActiveFields.SHARES] = sharesValue * 1000;
                }
            }
        }

        /// <summary>
        /// The first character of baseCode picks the scale. An empty code leaves the value
        /// unscaled, and a null code throws on baseCode[0]. From F to V, letter case matters,
        /// because lowercase letters pick plain fractions while uppercase letters pick packed
        /// fractions.
        /// </summary>
        internal virtual Price IntToPrice(int val, string baseCode) {
            int value = val;
            // Both int extremes are "no value" sentinels and become an undefined Price.
            if (value == int.MaxValue || value == int.MinValue) {
                return new Price(Price.undefined);
            }
            if ("".Equals(baseCode)) {
                return new Price(value);
            }
            switch (baseCode[0]) {
                // Uppercase A to E multiply by 10,000 down to 1. For example, 'B' turns 7 into
                // 7000.
                case 'A':
                case 'a':
                    return new Price(value * 10000.0);

                case 'B':
                case 'b':
                    return new Price(value * 1000.0);

                case 'C':
                case 'c':
                    return new Price(value * 100.0);

                case 'D':
                case 'd':
                    return new Price(value * 10.0);

                case 'E':
                case 'e':
                    return new Price(value);

                // I, M, N, O, P, W, X, Y and Z divide by powers of ten from 10 to 1,000,000,000.
                // For example, 'M' turns 12345 into 123.45.
                case 'I':
                case 'i':
                    return new Price(value / 10.0);

                case 'M':
                case 'm':
                    return new Price(value / 100.0);

                case 'N':
                case 'n':
                    return new Price(value / 1000.0);

                case 'O':
                case 'o':
                    return new Price(value / 10000.0);

                case 'P':
                case 'p':
                    return new Price(value / 100000.0);

                case 'W':
                case 'w':
                    return new Price(value / 1000000.0);

                case 'X':
                case 'x':
                    return new Price(value / 10000000.0);

                case 'Y':
                case 'y':
                    return new Price(value / 100000000.0);

                case 'Z':
                case 'z':
                    return new Price(value / 1000000000.0);

                // Lowercase f to s divide the whole value by a binary or 320 denominator. For
                // example, 'k' turns 48 into 1.5.
                case 'f':
                    return new Price(value / (2.0));

                case 'g':
                    return new Price(value / (4.0));

                case 'h':
                    return new Price(value / (8.0));

                case 'j':
                    return new Price(value / (16.0));

                case 'k':
                    return new Price(value / (32.0));

                case 'l':
                    return new Price(value / (64.0));

                case 'q':
                    return new Price(value / (128.0));

                case 'r':
                    return new Price(value / (256.0));

                case 's':
                    return new Price(value / (320.0));

                // The packed fraction formats keep the numerator in the last one to three digits,
                // over a fixed denominator. Integer division separates the two parts. For example,
                // 'H' turns 1235 into 123 + 5/8 = 123.625, and 'K' turns 10116 into 101 + 16/32 =
                // 101.5.
                case 'F':
                    return new Price(value / 10 + value % 10 / 2.0);

                case 'H':
                    return new Price(value / 10 + value % 10 / 8.0);

                case 'J':
                    return new Price(value / 100 + value % 100 / 16.0);

                case 'K':
                    return new Price(value / 100 + value % 100 / 32.0);

                case 'L':
                    return new Price(value / 100 + value % 100 / 64.0);

                case 'Q':
                    return new Price(value / 1000 + value % 1000 / 128.0);

                case 'R':
                    return new Price(value / 1000 + value % 1000 / 256.0);

                case 'S':
                case 'U':
                    return new Price(value / 1000 + value % 1000 / 320.0);

                case 'V':
                    return new Price(value / 1000 + value % 1000 / 640.0);

                // A last digit of 2 or 7 gets half a unit added before dividing by 100. For
                // example, 1232 becomes 12.325, 1237 becomes 12.375, and 1230 becomes 12.3.
                case 'G':
                    double newvalue = value;
                    if (((value % 10) == 2) || ((value % 10) == 7)) {
                        newvalue += .5;
                    }
                    return new Price(newvalue / 100);

                // Any other code leaves the value unscaled, just like an empty code.
                default:
                    return new Price(value);
            }
        }
        }
    }
}
