/*
 * Computes derived instrument fields from a raw value map (rvmap) whose keys are dotted paths and
 * whose values are strings, booleans, dates, dictionaries or ArrayLists of dictionaries. Most
 * methods first read the asset type code at "masterInformation.instrumentMaster.apexAssetType" and
 * return null when it is missing or not a string. They then branch on groups of codes, with
 * IsNONUSCMO often routing an instrument into the floating-rate group. Where a source is a
 * repeating list, the shared Find* helpers narrow it to one entry by a date key before a field is
 * read. Results come back raw or pass through shared converters (ToYesNoValue, toBoolValue,
 * toDateTimeValue, calculateYesNoFromSN) or GetMappedValueForTag, and null means the field cannot
 * be derived from the data present.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DORLABEX.IDAPI.Interfaces;

namespace DORLABEX.IDAPI.Data
{
    public partial class IDAPIFields
    {

        /// <summary>
        /// Picks a DTC eligibility source by asset type code. For the eight-code group, only the
        /// equity indicator is consulted; if it is absent, the result is null rather than falling
        /// to the debt dtcIndicator. Code "3" uses the depository type only when it is present and
        /// non-null; otherwise the chain continues to the dtcIndicator fallback.
        /// </summary>
        static private object calculateEligibilityIndicator(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            // A value that is present but not a string becomes null through "as string", so it is
            // treated like a missing asset type.
            string lbl = rvmap.ContainsKey("masterInformation.instrumentMaster.apexAssetType") ? rvmap["masterInformation.instrumentMaster.apexAssetType"] as string : null;
            if (lbl == null) return null;

            object depTypeObj;

            // Once this branch is entered, the else-if chain is skipped even when the equity key
            // is missing, so control reaches the final return null.
            if (lbl == "8" || lbl == "9" || lbl == "10" || lbl == "17" || lbl == "18" || lbl == "19" || lbl == "7" || lbl == "22")
            {
                if (rvmap.ContainsKey("equity.equityDetails.DTCEligibilityIndicator"))
                    return ToYesNoValue(rvmap["equity.equityDetails.DTCEligibilityIndicator"]);
            }
            else if (lbl == "3" && rvmap.TryGetValue("debt.fixedIncome.depositoryType", out depTypeObj) && depTypeObj != null)
            {
                // ToString lets a numeric or string depository code compare the same way. For
                // example, 5 or "5" gives yes and "2" gives no.
                string depType = depTypeObj.ToString();

                return ToYesNoValue(depType == "1" || depType == "3" || depType == "5" || depType == "7");
            }
            else if (lbl == "4" && !IsNONUSCMO(rvmap))
            {
                object dtcObj;

                // The stored value is compared to the code by its text. Any other non-null value
                // gives no.
                if (rvmap.TryGetValue("masterInformation.instrumentMaster.DTCEligibility", out dtcObj) && dtcObj != null)                
                    return ToYesNoValue((dtcObj.ToString() == "68"));
                
                // With code "4" outside the non-US CMO case, a missing or null DTCEligibility
                // still yields an explicit no rather than null.
                return ToYesNoValue(false);
            }
            else if (rvmap.ContainsKey("debt.fixedIncome.dtcIndicator"))
                return ToYesNoValue(rvmap["debt.fixedIncome.dtcIndicator"]);

            return null;
        }


        /// <summary>
        /// Does not check the asset type. It walks the market, accrued interest and settlement
        /// levels to a list of repeating entries, takes the one FindObjectWithCurrentDate matches
        /// on its settlement date, and returns that entry's inflationFactor unchanged.
        /// </summary>
        static private object calculateInflationFactor(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            List<object> accruedIntRepeatingValues = GetNestedValues(rvmap, new string[] { "masterInformation.marketMaster.market", "accruedInterest", "settlement" });
            if (accruedIntRepeatingValues == null) return null;
            Dictionary<string, object> accruedIntRepeatingValue = FindObjectWithCurrentDate(accruedIntRepeatingValues, "accruedIntSettlementDate");

            object inFactor;

            // A stored null inflationFactor is returned as null, the same as a missing key or no
            // matching entry.
            if (accruedIntRepeatingValue != null && accruedIntRepeatingValue.TryGetValue("inflationFactor", out inFactor)) return inFactor;

            return null;
        }
        
        /// <summary>
        /// Applies only to codes "1", "2", "6" and non-US CMOs. The result is the string "True" or
        /// "False", not a boolean.
        /// </summary>
        static private object calculateUnitTradedIndicator(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            string lbl = rvmap.ContainsKey("masterInformation.instrumentMaster.apexAssetType") ? rvmap["masterInformation.instrumentMaster.apexAssetType"] as string : null;
            if (lbl == null) return null;

            if (lbl != "1" && lbl != "2" && lbl != "6" && !IsNONUSCMO(rvmap)) return null;
            
            ArrayList mkts = GetMarkets(rvmap);
            if (mkts == null) return null;

            // Each market must be a Dictionary<string, object>; any other element type makes the
            // foreach cast throw InvalidCastException.
            foreach (Dictionary<string, object> mkt in mkts)
            {
                // The first market whose unitTraded is a boxed true ends the scan. Missing keys,
                // non-Boolean values and false values are skipped.
                if (mkt.ContainsKey("unitTraded"))
                {
                    object t = mkt["unitTraded"];

                    if (t is Boolean)
                    {
                        Boolean b = (Boolean)t;

                        if (b) return "True";
                    }
                }
            }

            // Also the result for an empty market list, since the check is "any market traded in
            // units".
            return "False";
        }
        

        /// <summary>
        /// Needs an asset type to be present but accepts any code. Unlike the neighbouring
        /// indicators, it returns a boxed bool rather than a string.
        /// </summary>
        static private object calculateHalted(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            string lbl = rvmap.ContainsKey("masterInformation.instrumentMaster.apexAssetType") ? rvmap["masterInformation.instrumentMaster.apexAssetType"] as string : null;
            if (lbl == null) return null;

            object tradeStatus;
            // A present but null tradingStatus casts to a null string and gives false. A
            // non-string value makes the cast throw InvalidCastException.
            if (rvmap.TryGetValue("priceMaster.listedPrices.tradingStatus.halted", out tradeStatus)) return (string)tradeStatus == "YES";

            return null;
        }

        /// <summary>
        /// For codes "1", "2", "6" and non-US CMOs, status "2" gives true and any other non-null
        /// status gives false. A missing status, or any other asset type, gives null.
        /// </summary>
        static private object calculateTradingFlatIndicator(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            string lbl = rvmap.ContainsKey("masterInformation.instrumentMaster.apexAssetType") ? rvmap["masterInformation.instrumentMaster.apexAssetType"] as string : null;
            if (lbl == null) return null;

            if (lbl == "1" || lbl == "2" || lbl == "6" || IsNONUSCMO(rvmap))
            {
                if (rvmap.ContainsKey("masterInformation.instrumentMaster.tradingStatus") && rvmap["masterInformation.instrumentMaster.tradingStatus"] != null)
                {
                    return toBoolValue((string)rvmap["masterInformation.instrumentMaster.tradingStatus"] == "2");
                }
            }

            return null;
        }
                
        /// <summary>
        /// Returns the reset date of one FRIFormulaReset entry for the floating-rate group. A dated
        /// entry picked by FindObjectWithMostRecentDate is preferred; only when none is found is
        /// the nearest future reset used.
        /// </summary>
        static private object calculateEffectiveDate(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            string lbl = rvmap.ContainsKey("masterInformation.instrumentMaster.apexAssetType") ? rvmap["masterInformation.instrumentMaster.apexAssetType"] as string : null;
            if (lbl == null) return null;

            if (lbl != "1" && lbl != "2" && lbl != "6" && !IsNONUSCMO(rvmap)) return null;

            if (rvmap.ContainsKey("debt.floatingRateInstruments.FRIFormulaReset") && rvmap["debt.floatingRateInstruments.FRIFormulaReset"] != null)
            {
                // A value that is not an ArrayList becomes null here and is handed to the Find*
                // helpers as such.
                ArrayList formulaObjs = rvmap["debt.floatingRateInstruments.FRIFormulaReset"] as ArrayList;

                // find the object with most recent current date
                Dictionary<string, object> formulaObj = FindObjectWithMostRecentDate(formulaObjs, "resetDate");
                // The date is returned as stored, with no toDateTimeValue conversion.
                if (formulaObj != null) return formulaObj["resetDate"];

                // find the object with nearest future date
                formulaObj = FindObjectWithNearestFutureDate(formulaObjs, "resetDate");
                if (formulaObj != null) return formulaObj["resetDate"];
            }

            return null;
        }
        
        /// <summary>
        /// Chooses the formula entry in the same way as calculateEffectiveDate and returns its
        /// formula description.
        /// </summary>
        static private Object calculateFloatFormula(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            string lbl = rvmap.ContainsKey("masterInformation.instrumentMaster.apexAssetType") ? rvmap["masterInformation.instrumentMaster.apexAssetType"] as string : null;
            if (lbl == null) return null;

            if (lbl != "1" && lbl != "2" && lbl != "6" && !IsNONUSCMO(rvmap)) return null;

            if (rvmap.ContainsKey("debt.floatingRateInstruments.FRIFormulaReset") && rvmap["debt.floatingRateInstruments.FRIFormulaReset"] != null)
            {
                ArrayList formulaObjs = rvmap["debt.floatingRateInstruments.FRIFormulaReset"] as ArrayList;

                Dictionary<string, object> formulaObj = FindObjectWithMostRecentDate(formulaObjs, "resetDate");
                // If neither helper finds an entry, formulaObj stays null and is still passed to
                // GetNestedValue.
                if (formulaObj == null) formulaObj = FindObjectWithNearestFutureDate(formulaObjs, "resetDate");

                return GetNestedValue(formulaObj, new string[] { "formula", "description" });
            }

            return null;
        }


        /// <summary>
        /// Applies only to code "3", and only when calculateSinkIndicator reports a sinking fund.
        /// vmap is passed through to that call.
        /// </summary>
        static private object calculateSinkFundRedemptionMethod(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            string lbl = rvmap.ContainsKey("masterInformation.instrumentMaster.apexAssetType") ? rvmap["masterInformation.instrumentMaster.apexAssetType"] as string : null;
            if (lbl == null) return null;

            if (lbl != "3") return null;

            object sinkInd = calculateSinkIndicator(vmap, rvmap);

            // The cast assumes calculateSinkIndicator returns a string. Null and the text "False"
            // both stop here.
            if (sinkInd == null || (string)sinkInd == "False") return null;

            object sinkFundRedMethodObj;

            // The raw method code is translated through the "sinkFundRedemptionMethod" tag
            // mapping. A non-string code reaches the mapping as null.
            if (rvmap.TryGetValue("debt.muniDetails.sinkFundRedemptionMethod", out sinkFundRedMethodObj)) return GetMappedValueForTag("sinkFundRedemptionMethod", sinkFundRedMethodObj as string, null);

            return null;
        }


        /// <summary>
        /// Tries up to three sources in a fixed order. First, the ARM reset frequency for code "5"
        /// outside the non-US CMO case. Second, the coupon-reset frequency list for the
        /// floating-rate group. Last, the generic debt.floatingRateInstruments.resetFrequency for
        /// any code.
        /// </summary>
        static private Object calculateResetFrequency(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            string lbl = rvmap.ContainsKey("masterInformation.instrumentMaster.apexAssetType") ? rvmap["masterInformation.instrumentMaster.apexAssetType"] as string : null;
            if (lbl == null) return null;

            object objVal;
            // If code "5" lacks rateResetFreq, the floating-rate group does not match code "5"
            // either, so the generic fallback at the end is what remains.
            if (lbl == "5" && !IsNONUSCMO(rvmap) && rvmap.TryGetValue("debt.mbsDetails.arms.rateResetFreq", out objVal)) return GetMappedValueForTag("debt.mbsDetails.arms.rateResetFreq", objVal as string, null);

            if (lbl == "1" || lbl == "2" || lbl == "6" || IsNONUSCMO(rvmap))
            {
                object frObj;
                // When this key holds a non-null value, the method always returns inside this
                // block, so the generic fallback is not tried even if no code is found.
                if (rvmap.TryGetValue("debt.floatingRateInstruments.FRICouponReset.frequency", out frObj) && frObj != null)
                {
                    Dictionary<string, object> repeatingValue = null;

                    ArrayList frArr = frObj as ArrayList;

                    // A list with exactly one entry is used as-is, without any date test. For
                    // example, a single entry whose startDate lies in the future is still chosen.
                    if (frArr != null && frArr.Count == 1) repeatingValue = (Dictionary<string, object>)frArr[0];

                    // This cast assumes the value is an ArrayList. Any other type throws
                    // InvalidCastException here.
                    if (repeatingValue == null) repeatingValue = FindObjectWithMostRecentDate((ArrayList)frObj, "startDate");

                    if (repeatingValue == null) repeatingValue = FindObjectWithNearestFutureDate((ArrayList)frObj, "startDate");

                    object code;
                    if (repeatingValue == null || !repeatingValue.TryGetValue("code", out code)) return null;

                    // The mapping tag is spelled with "friCouponReset" as it stands, not with the
                    // key's capitalisation.
                    return GetMappedValueForTag("debt.floatingRateInstruments.friCouponReset.frequency.code", code as string, null);
                }
            }

            object resetFrequency;
            
            if (rvmap.TryGetValue("debt.floatingRateInstruments.resetFrequency", out resetFrequency)) return GetMappedValueForTag("debt.floatingRateInstruments.resetFrequency", resetFrequency as string, null);
            
            return null;
        }
        
       
        /// <summary>
        /// Reads the interest rate cap from a source chosen by asset type. The floating-rate group
        /// uses the maxRate of one FRICouponReset.max entry. Code "5" uses the ARM lifetime
        /// ceiling, and codes "3" and "4" (outside the non-US CMO case) use the variable-rate
        /// ceiling.
        /// </summary>
        static private Object calculateInterestRateCap(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            string lbl = rvmap.ContainsKey("masterInformation.instrumentMaster.apexAssetType") ? rvmap["masterInformation.instrumentMaster.apexAssetType"] as string : null;
            if (lbl == null) return null;

            if (lbl == "1" || lbl == "2" || lbl == "6" || IsNONUSCMO(rvmap))
            {
                object frObj;
                if (rvmap.TryGetValue("debt.floatingRateInstruments.FRICouponReset.max", out frObj) && frObj != null)
                {                   
                    ArrayList frArr = frObj as ArrayList;
                    if (frArr == null) return null;

                    // Prefers the entry FindObjectWithMostRecentDate picks by startDate. Only when
                    // there is none is the nearest future entry taken.
                    Dictionary<string, object> frDict = FindObjectWithMostRecentDate(frArr, "startDate");
                    if (frDict == null) frDict = FindObjectWithNearestFutureDate(frArr, "startDate");
                    else
                    {
                        object endDate;

                        // An endDate in the past voids the cap rather than moving on to a later
                        // entry, so an expired current entry yields null. endDate must be a boxed
                        // DateTime: a stored null or string makes the unboxing throw.
                        if (frDict.TryGetValue("endDate", out endDate) && (DateTime)endDate < DateTime.UtcNow) return null;
                    }

                    // Reached with null only when neither helper found an entry. The future entry
                    // is not checked for an endDate.
                    if (frDict == null) return null;

                    object rateVal;

                    if (!frDict.TryGetValue("maxRate", out rateVal)) return null;

                    return rateVal;
                }

                // Inside the floating-rate group, a missing or null max list gives null without
                // trying the ARM or variable-rate ceilings.
                return null;
            }
            else if (lbl == "5" && !IsNONUSCMO(rvmap))
            {
                object rateObj;

                if (rvmap.TryGetValue("debt.mbsDetails.arms.weightedAvgNetLifeCeiling", out rateObj) && rateObj != null) return rateObj;
            }
            else if (lbl == "3" || (lbl == "4" && !IsNONUSCMO(rvmap)))
            {
                object rateObj;

                if (rvmap.TryGetValue("debt.floatingRateInstruments.variableRateCeiling", out rateObj) && rateObj != null) return rateObj;
            }

            return null;
        }


        /// <summary>
        /// Mirrors calculateInterestRateCap with the floor-side keys: FRICouponReset.min and
        /// minRate, the ARM lifetime floor, and the variable-rate floor. It uses the same entry
        /// choice and the same rule that an expired current entry gives null.
        /// </summary>
        static private Object calculateInterestRateFloor(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            string lbl = rvmap.ContainsKey("masterInformation.instrumentMaster.apexAssetType") ? rvmap["masterInformation.instrumentMaster.apexAssetType"] as string : null;
            if (lbl == null) return null;

            if (lbl == "1" || lbl == "2" || lbl == "6" || IsNONUSCMO(rvmap))
            {
                object flObj;
                if (rvmap.TryGetValue("debt.floatingRateInstruments.FRICouponReset.min", out flObj) && flObj != null)
                {                   
                    ArrayList flArr = flObj as ArrayList;
                    if (flArr == null) return null;

                    Dictionary<string, object> flDict = FindObjectWithMostRecentDate(flArr, "startDate");
                    if (flDict == null) flDict = FindObjectWithNearestFutureDate(flArr, "startDate");
                    else
                    {
                        object endDate;

                        // As in the cap calculation, endDate must unbox to DateTime. A past date
                        // returns null even if a future entry exists.
                        if (flDict.TryGetValue("endDate", out endDate) && (DateTime)endDate < DateTime.UtcNow) return null;
                    }

                    if (flDict == null) return null;

                    object rateVal;

                    if (!flDict.TryGetValue("minRate", out rateVal)) return null;

                    return rateVal;
                }

                return null;
            }
            else if (lbl == "5" && !IsNONUSCMO(rvmap))
            {
                object rateObj;

                if (rvmap.TryGetValue("debt.mbsDetails.arms.weightedAvgNetLifeFloor", out rateObj) && rateObj != null) return rateObj;
            }
            else if (lbl == "3" || (lbl == "4" && !IsNONUSCMO(rvmap)))
            {
                object rateObj;

                if (rvmap.TryGetValue("debt.floatingRateInstruments.variableRateFloor", out rateObj) && rateObj != null) return rateObj;
            }

            return null;
        }
        

       /// <summary>
       /// Returns the margin over the benchmark from a source chosen by asset type. Unlike the cap
       /// and floor calculations, the floating-rate path applies no date-based entry choice; it is
       /// a plain nested lookup into FRIFormulaReset.
       /// </summary>
       static private Object calculateMargin(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            string lbl = rvmap.ContainsKey("masterInformation.instrumentMaster.apexAssetType") ? rvmap["masterInformation.instrumentMaster.apexAssetType"] as string : null;
            if (lbl == null) return null;
            
            if (lbl == "1" || lbl == "2" || lbl == "6" || IsNONUSCMO(rvmap))
            {
                return GetNestedValue(rvmap, new string[] { "debt.floatingRateInstruments.FRIFormulaReset", "formula", "part", "outerBenchmarkRateConst" });
            }
            else if (lbl == "5" && !IsNONUSCMO(rvmap))
            {
                return GetNestedValue(rvmap, new string[] { "debt.mbsDetails.arms.margin" });
            }
            else if (lbl == "3" || (lbl == "4" && !IsNONUSCMO(rvmap)))
            {
                return GetNestedValue(rvmap, new string[] { "debt.floatingRateInstruments.floatSpread" });
            }

            return null;
        }


        /// <summary>
        /// Reads the periodic cap: capAmount from a dated FRICouponReset.cap entry for the
        /// floating-rate group, or the ARM periodic rate ceiling for code "5". No other asset type
        /// has a source, so all others return null.
        /// </summary>
        static private Object calculatePeriodicCap(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            string lbl = rvmap.ContainsKey("masterInformation.instrumentMaster.apexAssetType") ? rvmap["masterInformation.instrumentMaster.apexAssetType"] as string : null;
            if (lbl == null) return null;

            if (lbl == "1" || lbl == "2" || lbl == "6" || IsNONUSCMO(rvmap))
            {
                object fricObj;

                if (rvmap.TryGetValue("debt.floatingRateInstruments.FRICouponReset.cap", out fricObj) && fricObj != null)
                {
                    ArrayList fricArr = fricObj as ArrayList;
                    if (fricArr == null) return null;

                    Dictionary<string, object> fricDict = FindObjectWithMostRecentDate(fricArr, "startDate");
                    if (fricDict == null) fricDict = FindObjectWithNearestFutureDate(fricArr, "startDate");
                    else
                    {
                        object endDate;

                        // Same expiry rule as the cap and floor calculations. An entry whose
                        // endDate has already passed yields null.
                        if (fricDict.TryGetValue("endDate", out endDate) && (DateTime)endDate < DateTime.UtcNow) return null;
                    }

                    if (fricDict == null) return null;
                           
                    object rateVal;

                    if (!fricDict.TryGetValue("capAmount", out rateVal)) return null;

                    return rateVal;
                }

                return null;
            }
            else if (lbl == "5" && !IsNONUSCMO(rvmap))
            {
                object rateObj;

                if (rvmap.TryGetValue("debt.mbsDetails.arms.periodicRateCeiling", out rateObj) && rateObj != null) return rateObj;
            }

            return null;
        }


        /// <summary>
        /// Finds the latest default date. Code "3" with a defaultEvent list uses the entry with the
        /// maximum defaultDate. Every other case, including code "3" without that list, falls back
        /// to the bondStatus history.
        /// </summary>
        static private object calculateMostRecentDefaultDate(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            string lbl = rvmap.ContainsKey("masterInformation.instrumentMaster.apexAssetType") ? rvmap["masterInformation.instrumentMaster.apexAssetType"] as string : null;
            if (lbl == null) return null;

            object meObj;

            if (lbl == "3")
            {               
                if (rvmap.TryGetValue("debt.defaultEvent", out meObj) && meObj != null)
                {
                    // The value must be an ArrayList; another type throws InvalidCastException. If
                    // no entry is found, null is returned without consulting bondStatus.
                    Dictionary<string, object> meDict = FindObjectWithMaxDate(((ArrayList)meObj), "defaultDate");
                    if (meDict == null) return null;

                    return toDateTimeValue(meDict["defaultDate"]);
                }
            }

            if (rvmap.TryGetValue("debt.bondStatus", out meObj) && meObj != null)
            {
                // Only the bondStatus entry with the latest effectiveDate is examined. If its
                // reason is not "1", the result is null even when an older entry had reason "1".
                // For example, entries with reason "1" then a later reason "2" give null.
                Dictionary<string, object> meDict = FindObjectWithMaxDate(((ArrayList)meObj), "effectiveDate");
                if (meDict == null) return null;

                object brObj;

                if (!meDict.TryGetValue("bondStatusReason", out brObj) || brObj == null || brObj.ToString() != "1") return null;
              
                return toDateTimeValue(meDict["effectiveDate"]);
            }
            
            return null;
        }


        /// <summary>
        /// Follows the same source choice as calculateMostRecentDefaultDate but returns a mapped
        /// type. It uses defaultEventType for code "3" default events, and defaultReason from the
        /// latest bondStatus entry, which must have reason "1".
        /// </summary>
        static private object calculateMostRecentDefaultType(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            string lbl = rvmap.ContainsKey("masterInformation.instrumentMaster.apexAssetType") ? rvmap["masterInformation.instrumentMaster.apexAssetType"] as string : null;
            if (lbl == null) return null;

            object meObj;

            if (lbl == "3")
            {
                if (rvmap.TryGetValue("debt.defaultEvent", out meObj) && meObj != null)
                {
                    Dictionary<string, object> meDict = FindObjectWithMaxDate(((ArrayList)meObj), "defaultDate");
                    if (meDict == null) return null;

                    object detObj;
                    // A missing or null event type gives null. A non-string type reaches the
                    // mapping as null because of "as string".
                    if (!meDict.TryGetValue("defaultEventType", out detObj) || detObj == null) return null;

                    return GetMappedValueForTag("debt.defaultEvent.defaultEventType", detObj as string, null);
                }
            }

            if (rvmap.TryGetValue("debt.bondStatus", out meObj) && meObj != null)
            {
                Dictionary<string, object> meDict = FindObjectWithMaxDate(((ArrayList)meObj), "effectiveDate");
                if (meDict == null) return null;

                object brObj;
                
                // Uses the same gate as the default-date calculation, so the date and type are
                // derived from the same bondStatus entry.
                if (!meDict.TryGetValue("bondStatusReason", out brObj) || brObj == null || brObj.ToString() != "1") return null;
                               
                object drObj;

                if (!meDict.TryGetValue("defaultReason", out drObj) || drObj == null) return null;

                // Maps the reason through the "custom.debt.bondStatus.defaultReason" tag. The
                // result is null when the entry lacks a defaultReason.
                return GetMappedValueForTag("custom.debt.bondStatus.defaultReason", drObj as string, null);
            }

            return null;
        }


        /// <summary>
        /// Each issuer, parent and ultimate parent flag below reads one organization path and
        /// passes the value, possibly null, to calculateYesNoFromSN. The methods differ only in the
        /// entity level and the flag name.
        /// </summary>
        static private object calculateIssuerOCSECountry(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            return calculateYesNoFromSN(GetNestedValue(rvmap, new string[] { "masterInformation.organizationMaster.businessEntity.issuer.ocseCountry"}));
        }

        static private object calculateIssuerMUCountry(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            return calculateYesNoFromSN(GetNestedValue(rvmap, new string[] { "masterInformation.organizationMaster.businessEntity.issuer.muCountry" }));
        }

        static private object calculateIssuerG10(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            return calculateYesNoFromSN(GetNestedValue(rvmap, new string[] { "masterInformation.organizationMaster.businessEntity.issuer.g10" }));
        }

        static private object calculateIssuerEUCountry(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            return calculateYesNoFromSN(GetNestedValue(rvmap, new string[] { "masterInformation.organizationMaster.businessEntity.issuer.euCountry" }));
        }

        static private object calculateIssuerEmergingMarket(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            return calculateYesNoFromSN(GetNestedValue(rvmap, new string[] { "masterInformation.organizationMaster.businessEntity.issuer.emergingMarket" }));
        }

        static private object calculateIssuerEEACountry(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            return calculateYesNoFromSN(GetNestedValue(rvmap, new string[] { "masterInformation.organizationMaster.businessEntity.issuer.eeaCountry" }));
        }

        /// <summary>
        /// Parent-level counterparts of the issuer flags, reading under businessEntity.parent.
        /// </summary>
        static private object calculateParentOCSECountry(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            return calculateYesNoFromSN(GetNestedValue(rvmap, new string[] { "masterInformation.organizationMaster.businessEntity.parent.ocseCountry" }));
        }

        static private object calculateParentMUCountry(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            return calculateYesNoFromSN(GetNestedValue(rvmap, new string[] { "masterInformation.organizationMaster.businessEntity.parent.muCountry" }));
        }

        static private object calculateParentG10(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            return calculateYesNoFromSN(GetNestedValue(rvmap, new string[] { "masterInformation.organizationMaster.businessEntity.parent.g10" }));
        }

        static private object calculateParentEUCountry(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            return calculateYesNoFromSN(GetNestedValue(rvmap, new string[] { "masterInformation.organizationMaster.businessEntity.parent.euCountry" }));
        }

        static private object calculateParentEmergingMarket(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            return calculateYesNoFromSN(GetNestedValue(rvmap, new string[] { "masterInformation.organizationMaster.businessEntity.parent.emergingMarket" }));
        }

        static private object calculateParentEEACountry(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            return calculateYesNoFromSN(GetNestedValue(rvmap, new string[] { "masterInformation.organizationMaster.businessEntity.parent.eeaCountry" }));
        }

        /// <summary>
        /// Ultimate-parent-level counterparts, reading under businessEntity.ultimateParent.
        /// </summary>
        static private object calculateUltimateParentOCSECountry(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            return calculateYesNoFromSN(GetNestedValue(rvmap, new string[] { "masterInformation.organizationMaster.businessEntity.ultimateParent.ocseCountry" }));
        }

        static private object calculateUltimateParentMUCountry(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            return calculateYesNoFromSN(GetNestedValue(rvmap, new string[] { "masterInformation.organizationMaster.businessEntity.ultimateParent.muCountry" }));
        }

        static private object calculateUltimateParentG10(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            return calculateYesNoFromSN(GetNestedValue(rvmap, new string[] { "masterInformation.organizationMaster.businessEntity.ultimateParent.g10" }));
        }

        static private object calculateUltimateParentEUCountry(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            return calculateYesNoFromSN(GetNestedValue(rvmap, new string[] { "masterInformation.organizationMaster.businessEntity.ultimateParent.euCountry" }));
        }

        static private object calculateUltimateParentEmergingMarket(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            return calculateYesNoFromSN(GetNestedValue(rvmap, new string[] { "masterInformation.organizationMaster.businessEntity.ultimateParent.emergingMarket" }));
        }

        static private object calculateUltimateParentEEACountry(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            return calculateYesNoFromSN(GetNestedValue(rvmap, new string[] { "masterInformation.organizationMaster.businessEntity.ultimateParent.eeaCountry" }));
        }
        

        /// <summary>
        /// Convert date, price and share count all walk convertPeriod then convertPeriodSchedule.
        /// Only the date goes through GetNestedValueDate.
        /// </summary>
        static private object calculateConversionDate(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            return GetNestedValueDate(rvmap, new string[] { "debt.convertibleInstruments.convertDetails.convertPeriod", "convertPeriodSchedule", "convertDate" });
        }

        static private object calculateConversionPrice(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            return GetNestedValue(rvmap, new string[] { "debt.convertibleInstruments.convertDetails.convertPeriod", "convertPeriodSchedule", "convertPricePerShare" });
        }

        static private object calculateConversionRatio(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            return GetNestedValue(rvmap, new string[] { "debt.convertibleInstruments.convertDetails.convertPeriod", "convertPeriodSchedule", "convertShares" });
        }

        static private object calculateConvertibleUnderlyingInstrumentID(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            // This path goes from convertPeriod straight to underlying and skips
            // convertPeriodSchedule.
            return GetNestedValue(rvmap, new string[] { "debt.convertibleInstruments.convertDetails.convertPeriod", "underlying", "instrumentId" });
        }


        /// <summary>
        /// Warrant methods below read single values from equity.warrantDetails. Some pass through
        /// GetNestedValueMapped with a custom tag instead of returning the raw value.
        /// </summary>
        static private object calculateWarrantUnderlyingInstrumentID(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            return GetNestedValue(rvmap, new string[] { "equity.warrantDetails", "underlying", "instrumentId" });
        }

        static private object calculateWarrantUnderlyingISIN(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            return GetNestedValue(rvmap, new string[] { "equity.warrantDetails", "underlying", "instrumentXref", "isin" });
        }

        static private object calculateWarrantUnderlyingCUSIP(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            object retVal;

            retVal = GetNestedValue(rvmap, new string[] { "equity.warrantDetails", "underlying", "instrumentXref", "cusip" });
            // The cins identifier is used only when cusip yields null, so cusip wins whenever both
            // are present.
            if (retVal == null) retVal = GetNestedValue(rvmap, new string[] { "equity.warrantDetails", "underlying", "instrumentXref", "cins" });

            return retVal;
        }

        static private object calculateWarrantUnderlyingPrimarySEDOL(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            object retVal;

            retVal = GetNestedValue(rvmap, new string[] { "equity.warrantDetails", "underlying", "market", "xref", "sedol" });
            // Falls back to idii only when the market xref has no sedol value.
            if (retVal == null) retVal = GetNestedValue(rvmap, new string[] { "equity.warrantDetails", "underlying", "market", "xref", "idii" });

            return retVal;
        }

        static private object calculateWarrantExerciseDate(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            return GetNestedValueDate(rvmap, new string[] { "equity.warrantDetails", "exerciseDate" });
        }

        static private object calculateWarrantExerciseTerms(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            // Maps the exercise terms code through the "custom.warrantDetails.exerciseTerms" tag.
            // The secondary terms use their own tag, "exerciseTerms2".
            return GetNestedValueMapped(rvmap, "custom.warrantDetails.exerciseTerms", new string[] { "equity.warrantDetails", "exerciseTerms" });
        }

        static private object calculateWarrantUnitOfConversion(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            return GetNestedValue(rvmap, new string[] { "equity.warrantDetails", "unitOfConversion" });
        }

        static private object calculateWarrantOpportunitiesRemaining(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            // The remaining-opportunities code is mapped through its own custom tag rather than
            // returned raw.
            return GetNestedValueMapped(rvmap, "custom.warrantDetails.opportunitiesRemaining", new string[] { "equity.warrantDetails", "opportunitiesRemaining" });
        }

        static private object calculateWarrantExerciseTermsSecondary(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            return GetNestedValueMapped(rvmap, "custom.warrantDetails.exerciseTerms2", new string[] { "equity.warrantDetails", "exerciseTerms2" });
        }

        static private object calculateWarrantResultantAmount(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            return GetNestedValue(rvmap, new string[] { "equity.warrantDetails", "resultantAmount" });
        }

        static private object calculateWarrantCapitalMarker(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            // The capital marker is mapped through "custom.warrantDetails.capitalMarker". The
            // resultant amount and conversion cost next to it are returned unmapped.
            return GetNestedValueMapped(rvmap, "custom.warrantDetails.capitalMarker", new string[] { "equity.warrantDetails", "capitalMarker" });
        }

        static private object calculateWarrantConversionCost(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            return GetNestedValue(rvmap, new string[] { "equity.warrantDetails", "conversionCost" });
        }
    }
}
