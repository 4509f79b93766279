/*
 * Works out output field values from rvmap, a flat map keyed by dotted paths whose values may be
 * strings, booleans, nested Dictionary<string, object> entries or ArrayList lists. Each calculator
 * reads rvmap only and returns a boxed value, or null when it finds no source. Factor, date and
 * indicator calculators branch on the apexAssetType string. Listing calculators first pick one
 * market entry through FindMarketForInputType or GetMarketWithKey and then read a single key from
 * it. The eSignal ticker lookup tries a chain of fallbacks that ends at the instrument-level
 * instrumentXref. Some values are passed through GetMappedValueForTag, and others are returned as
 * stored.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Linq;


using RenviRio;
using DradaVo.UsageTracking;

using DORLABEX.IDAPI.Interfaces;
using DalleZo.Utility;


namespace DORLABEX.IDAPI.Data
{
    public partial class IDAPIFields
    {
        private static object calculateFactor(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            // The as-string cast means an asset type stored as a non-string, such as the integer
            // 5, counts as absent, and the method returns null.
            var apexType = rvmap.ContainsKey("masterInformation.instrumentMaster.apexAssetType") ? rvmap["masterInformation.instrumentMaster.apexAssetType"] as string : null;

            if (apexType == null)
            {
                return null;
            }

            // Types such as "3" stop here with null, even when factor keys are present in rvmap.
            if (!"5".Equals(apexType) && !"4".Equals(apexType))
            {
                return null;
            }

            if ("5".Equals(apexType) && rvmap.ContainsKey("debt.mbsDetails.factor"))
            {
                return toDoubleValue(rvmap["debt.mbsDetails.factor"]);
            }

            if ("4".Equals(apexType) && rvmap.ContainsKey("debt.cmoStatistics.monthly"))
            {
                // A monthly value held in some collection other than ArrayList casts to null, so
                // the method returns null.
                ArrayList monthlySummaries = rvmap["debt.cmoStatistics.monthly"] as ArrayList;

                if (monthlySummaries != null && monthlySummaries.Count > 0)
                {
                    // Only the first monthly entry is read; later entries are ignored. An empty
                    // list gives null.
                    var summary = monthlySummaries[0] as Dictionary<string, object>;
                    if (summary != null && summary.ContainsKey("factor"))
                    {
                        string factor = summary["factor"].ToString();
                        if (!string.IsNullOrEmpty(factor))
                        {
                            return toDoubleValue(factor);
                        }
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Follows the same shape as calculateFactor but returns a date. Type "5" uses
        /// lastReportedFactorAsOfDate, and type "4" uses currentPrincipalPaymentDate from the first
        /// monthly summary.
        /// </summary>
        private static object calculateFactorDate(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            var apexType = rvmap.ContainsKey("masterInformation.instrumentMaster.apexAssetType") ? rvmap["masterInformation.instrumentMaster.apexAssetType"] as string : null;

            if (apexType == null)
            {
                return null;
            }

            if (!"5".Equals(apexType) && !"4".Equals(apexType))
            {
                return null;
            }

            if ("5".Equals(apexType) && rvmap.ContainsKey("debt.mbsDetails.lastReportedFactorAsOfDate"))
            {
                // The ?. lets a null entry pass null to toDateTimeValue. Only a DateTime result is
                // returned. Anything else falls to the final null, because type "5" can never
                // enter the type "4" branch.
                var result = toDateTimeValue(rvmap["debt.mbsDetails.lastReportedFactorAsOfDate"]?.ToString());
                if (result is DateTime)
                {
                    return result;
                }
            }

            if ("4".Equals(apexType) && rvmap.ContainsKey("debt.cmoStatistics.monthly"))
            {
                ArrayList monthlySummaries = rvmap["debt.cmoStatistics.monthly"] as ArrayList;

                if (monthlySummaries != null && monthlySummaries.Count > 0)
                {
                    // As in calculateFactor, only index 0 of the monthly list is read, and an
                    // empty list gives null.
                    var summary = monthlySummaries[0] as Dictionary<string, object>;
                    if (summary != null && summary.ContainsKey("currentPrincipalPaymentDate"))
                    {
                        // As in the type "5" branch, a result that is not a DateTime, such as an
                        // unparsable string, gives null rather than the raw text.
                        var dateResult = toDateTimeValue(summary["currentPrincipalPaymentDate"]?.ToString());
                        if (dateResult is DateTime)
                        {
                            return dateResult;
                        }
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Returns the previous factor for types "5" and "4" only. It uses the same lookup order as
        /// calculateFactor, but with the previousFactor keys.
        /// </summary>
        private static object calculatePreviousFactor(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            var apexType = rvmap.ContainsKey("masterInformation.instrumentMaster.apexAssetType") ? rvmap["masterInformation.instrumentMaster.apexAssetType"] as string : null;

            if (apexType == null)
            {
                return null;
            }

            if (!"5".Equals(apexType) && !"4".Equals(apexType))
            {
                return null;
            }

            if ("5".Equals(apexType) && rvmap.ContainsKey("debt.mbsDetails.previousFactor"))
            {
                return toDoubleValue(rvmap["debt.mbsDetails.previousFactor"]);
            }

            if ("4".Equals(apexType) && rvmap.ContainsKey("debt.cmoStatistics.monthly"))
            {
                ArrayList monthlySummaries = rvmap["debt.cmoStatistics.monthly"] as ArrayList;

                if (monthlySummaries != null && monthlySummaries.Count > 0)
                {
                    // Only index 0 is read. An empty monthly list gives null.
                    var summary = monthlySummaries[0] as Dictionary<string, object>;
                    if (summary != null && summary.ContainsKey("previousFactor"))
                    {
                        string factor = summary["previousFactor"].ToString();
                        if (!string.IsNullOrEmpty(factor))
                        {
                            return toDoubleValue(factor);
                        }
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Gives the previous factor date. Type "5" reads debt.mbsDetails.previousFactorDate, and
        /// type "4" reads previousPrincipalPaymentDate from the first monthly summary. A value is
        /// returned only when toDateTimeValue yields a DateTime.
        /// </summary>
        private static object calculatePreviousFactorDate(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            var apexType = rvmap.ContainsKey("masterInformation.instrumentMaster.apexAssetType") ? rvmap["masterInformation.instrumentMaster.apexAssetType"] as string : null;

            if (apexType == null)
            {
                return null;
            }

            if (!"5".Equals(apexType) && !"4".Equals(apexType))
            {
                return null;
            }

            if ("5".Equals(apexType) && rvmap.ContainsKey("debt.mbsDetails.previousFactorDate"))
            {
                var result = toDateTimeValue(rvmap["debt.mbsDetails.previousFactorDate"]?.ToString());
                if (result is DateTime)
                {
                    return result;
                }
            }

            if ("4".Equals(apexType) && rvmap.ContainsKey("debt.cmoStatistics.monthly"))
            {
                ArrayList monthlySummaries = rvmap["debt.cmoStatistics.monthly"] as ArrayList;

                if (monthlySummaries != null && monthlySummaries.Count > 0)
                {
                    // Only index 0 is read. The Count check above stops an empty list from
                    // reaching this line.
                    var summary = monthlySummaries[0] as Dictionary<string, object>;
                    if (summary != null && summary.ContainsKey("previousPrincipalPaymentDate"))
                    {
                        var dateResult = toDateTimeValue(summary["previousPrincipalPaymentDate"]?.ToString());
                        if (dateResult is DateTime)
                        {
                            return dateResult;
                        }
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Returns the strings "True" or "False", not booleans, or null. Type "3" decides from the
        /// debt.callDetails list. Every other type reads the boolean
        /// debt.fixedIncome.callIndicator.
        /// </summary>
        private static object calculateCallIndicator(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            var apexType = rvmap.ContainsKey("masterInformation.instrumentMaster.apexAssetType") ? rvmap["masterInformation.instrumentMaster.apexAssetType"] as string : null;
            if (apexType == null)
            {
                return null;
            }
            if ("3".Equals(apexType))
            {
                var calldetails = rvmap.ContainsKey("debt.callDetails") ? rvmap["debt.callDetails"] as ArrayList : null;
                // For type "3", a missing, non-ArrayList or empty call list gives "False", never
                // null.
                if (calldetails == null || calldetails.Count == 0)
                {
                    return "False";
                }

                // Any entry holding a nextCallDate key counts, even when its value is null. For
                // example, with two entries where only the second has nextCallDate, the result is
                // "True".
                foreach (var cdob in calldetails)
                {
                    if (((Dictionary<string, object>) cdob).ContainsKey("nextCallDate"))
                    {
                        return "True";
                    }
                }

                return "False";
            }
            else
            {
                if (rvmap.ContainsKey("debt.fixedIncome.callIndicator"))
                {
                    var ci = rvmap["debt.fixedIncome.callIndicator"];
                    // A flag stored as text, such as "true", is not a bool, so the result is null
                    // rather than "True".
                    if (ci is bool)
                    {
                        if (!(bool) ci) return "False";
                        return "True";
                    }
                }
                return null;
            }
        }
        /// <summary>
        /// Has the same shape as calculateCallIndicator, but is keyed on debt.putDetails for type
        /// "3" and on debt.fixedIncome.putIndicator for other types.
        /// </summary>
        private static object calculatePutIndicator(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            var apexType = rvmap.ContainsKey("masterInformation.instrumentMaster.apexAssetType") ? rvmap["masterInformation.instrumentMaster.apexAssetType"] as string : null;
            if (apexType == null)
            {
                return null;
            }
            if ("3".Equals(apexType))
            {
                var pushDetails = rvmap.ContainsKey("debt.putDetails") ? rvmap["debt.putDetails"] as ArrayList : null;
                if (pushDetails == null || pushDetails.Count == 0)
                {
                    return "False";
                }

                foreach (Dictionary<string, object> pdob in pushDetails)
                {
                    // Unlike the call check, the putFrequency value must also be non-null. An
                    // entry whose putFrequency is null does not make the result "True".
                    if (pdob.ContainsKey("putFrequency") && pdob["putFrequency"] != null) return "True";
                }

                return "False";
            }
            else
            {
                if (rvmap.ContainsKey("debt.fixedIncome.putIndicator"))
                {
                    var pi = rvmap["debt.fixedIncome.putIndicator"];
                    if (pi is bool)
                    {
                        if (!(bool)pi) return "False";
                        return "True";
                    }
                }
                return null;
            }
        }
        /// <summary>
        /// The branches run in the reverse order from call and put, with the same split. Types
        /// other than "3" read the boolean flag and otherwise fall to null. Type "3" always returns
        /// "True" or "False".
        /// </summary>
        private static object calculateSinkIndicator(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            var apexType = rvmap.ContainsKey("masterInformation.instrumentMaster.apexAssetType") ? rvmap["masterInformation.instrumentMaster.apexAssetType"] as string : null;

            if (apexType == null)
            {
                return null;
            }

            if (!"3".Equals(apexType))
            {
                if (rvmap.ContainsKey("debt.fixedIncome.sinkIndicator"))
                {
                    var si = rvmap["debt.fixedIncome.sinkIndicator"];
                    if (si is bool)
                    {
                        if (!(bool)si) return "False";
                        return "True";
                    }
                }
            }
            else
            {
                if (rvmap.ContainsKey("debt.sinkDetails.mandatorySinkAmountType"))
                {
                    // ToString lets numeric and text codes compare alike. For example, a value of
                    // 0, "0" or 3 gives "False", a null value gives "False", and any other value
                    // such as "1" gives "True".
                    var smi = rvmap["debt.sinkDetails.mandatorySinkAmountType"]?.ToString();

                    if (smi == null || "0".Equals(smi) || "3".Equals(smi))
                    {
                        return "False";
                    }

                    return "True";
                }
                // Type "3" with no sinkDetails key gives "False", not null.
                return "False";
            }
            return null;
        }

        /// <summary>
        /// Picks the single market entry that most listing calculators below read from. The
        /// inputIdType check ignores case, so "SEDOL" and "sedol" both take the SEDOL path.
        /// </summary>
        private static Dictionary<string, object> FindMarketForInputType(Dictionary<string, object> rvmap)
        {
            var inputType = rvmap.ContainsKey("inputIdType") ? rvmap["inputIdType"] as string : null;

            if ("sedol".Equals(inputType, StringComparison.OrdinalIgnoreCase))
            {
                // if input type is SEDOL then we need to match things against 
                // the input SEDOL value rather than being over smart 
                // about which SEDOL to provide. For anything else we look
                // for a primary market
                var inputSedol = rvmap.ContainsKey("inputIdValue") ? rvmap["inputIdValue"] as string : null;

                // A blank input value gives null. It does not fall back to the primary market, so
                // every calculator that depends on this method returns null too.
                if (string.IsNullOrWhiteSpace(inputSedol))
                {
                    return null;
                }

                // getMarketForSedol returns the first entry with a "marketId" key whose xref
                // sedol matches inputSedol.
                return getMarketForSedol(inputSedol, rvmap);
            }
            else
            {
                // Also reached when inputIdType is missing or is not a string.
                return getPrimaryMarket(rvmap);
            }
        }

        /// <summary>
        /// Scans masterInformation.marketMaster.market in list order. A missing, non-ArrayList or
        /// empty list gives null.
        /// </summary>
        private static Dictionary<string, object> getMarketForSedol(string inputSedol, Dictionary<string, object> rvmap)
        {
            if (!rvmap.ContainsKey("masterInformation.marketMaster.market"))
            {
                return null;
            }

            var market = rvmap["masterInformation.marketMaster.market"] as ArrayList;

            if (market == null || market.Count == 0)
            {
                return null;
            }

            foreach (Dictionary<string, object> marketEntry in market)
            {
                // Null entries are skipped, and the scan carries on with the next one.
                if (marketEntry == null)
                    continue;
                // The first entry with a "marketId" key and a matching xref sedol wins.
                if (marketEntry.ContainsKey("marketId") && marketEntry.ContainsKey("xref"))
                {
                    var xref = marketEntry["xref"] as Dictionary<string, object>;
                    // The match ignores case, so an input of "abc123" matches a stored "ABC123". A
                    // sedol value that is not a string casts to null and never matches the
                    // non-blank input.
                    if (xref != null && xref.ContainsKey("sedol") && string.Equals(inputSedol, xref["sedol"] as string, StringComparison.OrdinalIgnoreCase))
                    {
                        return marketEntry;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the first market entry whose primaryMarketInd is the boolean true. A string
        /// "true" does not qualify. When several entries are flagged, list order decides, and when
        /// none are, the result is null.
        /// </summary>
        private static Dictionary<string, object> getPrimaryMarket(Dictionary<string, object> rvmap)
        {
            if (!rvmap.ContainsKey("masterInformation.marketMaster.market"))
            {
                return null;
            }

            var market = rvmap["masterInformation.marketMaster.market"] as ArrayList;

            if (market == null || market.Count == 0)
            {
                return null;
            }

            foreach (Dictionary<string, object> marketEntry in market)
            {
                if (marketEntry == null)
                    continue;
                if (marketEntry.ContainsKey("primaryMarketInd"))
                {
                    if (marketEntry["primaryMarketInd"] != null && marketEntry["primaryMarketInd"] is Boolean && (Boolean)marketEntry["primaryMarketInd"] == true)
                    {
                        return marketEntry;
                    }
                }
            }

            return null;
        }
        
        /// <summary>
        /// Returns the chosen market's mic value as stored, with no mapping. The result is null
        /// when no market is chosen or the market has no mic key.
        /// </summary>
        private static object calculateSedolMic(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            var primaryMarket = FindMarketForInputType(rvmap);

            if (primaryMarket == null)
            {
                return null;
            }

            if (primaryMarket.ContainsKey("mic"))
            {
                return primaryMarket["mic"];
            }

            return null;
        }
        /// <summary>
        /// Types "12" and "11" skip the SEDOL-or-primary choice and use the market GetMarketWithKey
        /// returns for the "id" key. Other types use FindMarketForInputType. In both cases the raw
        /// id value is returned.
        /// </summary>
        private static object calculateMarketId(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            var apexType = rvmap.ContainsKey("masterInformation.instrumentMaster.apexAssetType") ? rvmap["masterInformation.instrumentMaster.apexAssetType"] as string : null;
            if (apexType == null)
            {
                return null;
            }

            Dictionary<string, object> primaryMarket;

            if ("12".Equals(apexType) || "11".Equals(apexType))
            {
                primaryMarket = GetMarketWithKey(rvmap, "id");
            }
            else
            {
                primaryMarket = FindMarketForInputType(rvmap);
            }

            if (primaryMarket == null)
            {
                return null;
            }

            if (primaryMarket.ContainsKey("id"))
            {
                return primaryMarket["id"];
            }

            return null;
        }
        /// <summary>
        /// Prefers xref.sedol, and falls back to idii in the same xref when sedol is absent. With
        /// SEDOL input, the stored sedol of the matched entry is returned, which may differ in case
        /// from the input.
        /// </summary>
        private static object calculateSedolSedol(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            var primaryMarket = FindMarketForInputType(rvmap);

            if (primaryMarket == null)
            {
                return null;
            }

            if (primaryMarket.ContainsKey("xref"))
            {
                var xref = primaryMarket["xref"] as Dictionary<string, object>;
                if (xref.ContainsKey("sedol"))
                {
                    return xref["sedol"];
                }
                else if (xref.ContainsKey("idii"))
                {
                    return xref["idii"];
                }
            }

            return null;
        }

        /// <summary>
        /// Only type "12" uses GetMarketWithKey here. Type "11" goes through
        /// FindMarketForInputType, unlike in calculateMarketId. The code is mapped with the
        /// "country" tag, whereas calculateSedolCOQISO returns the same code unmapped.
        /// </summary>
        private static object calculateCountryOfQuotation(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            var apexType = rvmap.ContainsKey("masterInformation.instrumentMaster.apexAssetType") ? rvmap["masterInformation.instrumentMaster.apexAssetType"] as string : null;
            if (apexType == null)
            {
                return null;
            }

            Dictionary<string, object> primaryMarket;

            if ("12".Equals(apexType))
            {
                primaryMarket = GetMarketWithKey(rvmap, "countryOfQuotation");
            }
            else
            {
                primaryMarket = FindMarketForInputType(rvmap);
            }

            if (primaryMarket == null)
            {
                return null;
            }

            if (primaryMarket.ContainsKey("countryOfQuotation"))
            {
                return GetMappedValueForTag("country", primaryMarket["countryOfQuotation"] as string);
            }

            return null;
        }

        /// <summary>
        /// Returns the raw countryOfQuotation code of the chosen market, with no asset-type branch
        /// and no mapping.
        /// </summary>
        private static object calculateSedolCOQISO(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            var primaryMarket = FindMarketForInputType(rvmap);

            if (primaryMarket == null)
            {
                return null;
            }

            if (primaryMarket.ContainsKey("countryOfQuotation"))
            {
                return primaryMarket["countryOfQuotation"];
            }

            return null;
        }

        /// <summary>
        /// Maps listingTradingStatus under its full dotted path as the tag. A status that is not a
        /// string reaches the mapper as null.
        /// </summary>
        private static object calculateSedolLTS(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            var primaryMarket = FindMarketForInputType(rvmap);

            if (primaryMarket == null)
            {
                return null;
            }

            if (primaryMarket.ContainsKey("listingTradingStatus"))
            {
                // Mapping required by Futures & FX
                return GetMappedValueForTag("masterInformation.marketMaster.market.listingTradingStatus", primaryMarket["listingTradingStatus"] as string);
            }

            return null;
        }
        /// <summary>
        /// Returns the raw currencyCode of the chosen market. calculateSedolQC builds its mapped
        /// value on this result.
        /// </summary>
        private static object calculateQuotationCurrencyISO(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            var primaryMarket = FindMarketForInputType(rvmap);

            if (primaryMarket == null)
            {
                return null;
            }

            if (primaryMarket.ContainsKey ("currencyCode"))
            {
                
                return primaryMarket["currencyCode"];
            }

            return null;
        }

        /// <summary>
        /// Maps the code from calculateQuotationCurrencyISO with the "currency" tag. A missing code
        /// gives null without calling the mapper, and a code that is not a string is passed to it
        /// as null.
        /// </summary>
        private static object calculateSedolQC(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            var quotationCurrency = calculateQuotationCurrencyISO(vmap, rvmap);
            
            if (quotationCurrency != null)
            {
                return GetMappedValueForTag("currency", quotationCurrency as string);
            }

            return null;
        }

        /// <summary>
        /// Returns listingEffectiveDate as stored, with no toDateTimeValue conversion, unlike the
        /// factor and coupon dates.
        /// </summary>
        private static object calculateSedolLED(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            var primaryMarket = FindMarketForInputType(rvmap);

            if (primaryMarket == null)
            {
                return null;
            }

            if (primaryMarket.ContainsKey("listingEffectiveDate"))
            {
                return primaryMarket["listingEffectiveDate"];
            }

            return null;
        }

        /// <summary>
        /// Returns delistingEffectiveDate exactly as stored in the chosen market, with no
        /// conversion.
        /// </summary>
        private static object calculateSedolDED(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            var primaryMarket = FindMarketForInputType(rvmap);

            if (primaryMarket == null)
            {
                return null;
            }

            if (primaryMarket.ContainsKey("delistingEffectiveDate"))
            {
                return primaryMarket["delistingEffectiveDate"];
            }

            return null;
        }

        /// <summary>
        /// Returns the chosen market's submarket value as stored, or null when the key is absent.
        /// </summary>
        private static object calculateSedolSubmarket(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            var primaryMarket = FindMarketForInputType(rvmap);

            if (primaryMarket == null)
            {
                return null;
            }

            if (primaryMarket.ContainsKey("submarket"))
            {
                return primaryMarket["submarket"];

            }

            return null;
        }
        /// <summary>
        /// Type "12" uses the market GetMarketWithKey returns for "xref", and other types use
        /// FindMarketForInputType. Only xref.ticker is read, with no fallback to other ticker keys.
        /// </summary>
        private static object calculateTicker(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            var apexType = rvmap.ContainsKey("masterInformation.instrumentMaster.apexAssetType") ? rvmap["masterInformation.instrumentMaster.apexAssetType"] as string : null;
            if (apexType == null)
            {
                return null;
            }
            Dictionary<string, object> primaryMarket;

            if ("12".Equals(apexType))
            {
                primaryMarket = GetMarketWithKey(rvmap, "xref");
            }
            else
            {
                primaryMarket = FindMarketForInputType(rvmap);
            }

            if (primaryMarket == null)
            {
                return null;
            }

            if (primaryMarket.ContainsKey("xref"))
            {
                var xref = primaryMarket["xref"] as Dictionary<string, object>;
                if (xref.ContainsKey("ticker"))
                {
                    return xref["ticker"];
                }
            }

            return null;
        }

        /// <summary>
        /// Searches in order: xref.esignalTicker of the chosen market, then that market's
        /// pricingXref list, then its instrumentXref.pricingXref list, and last the top-level
        /// instrumentXref. The first key is spelled esignalTicker, while list entries use
        /// eSignalTicker.
        /// </summary>
        private static object calculateeSignalTicker(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            var apexType = rvmap.ContainsKey("masterInformation.instrumentMaster.apexAssetType") ? rvmap["masterInformation.instrumentMaster.apexAssetType"] as string : null;
            if (apexType == null)
            {
                // A missing asset type is only logged. The method goes on and treats it like the
                // types listed below.
                logger.warn("No asset type for " + (rvmap.ContainsKey("inputIdValue") ? rvmap["inputIdValue"] : "<null>"));
            }

            Dictionary<string, object> primaryMarket;
            var skipPrimary = false;
            // For a null type and for types "7", "11", "12" and "22", skipPrimary makes each later
            // step fetch its own market through GetMarketWithKey with the key it needs, instead of
            // reusing one market.
            if (apexType == null || "7".Equals(apexType) || "11".Equals(apexType) || "12".Equals(apexType) || "22".Equals(apexType))
            {
                primaryMarket = GetMarketWithKey(rvmap, "xref");
                skipPrimary = true;
            }
            else
            {
                primaryMarket = FindMarketForInputType(rvmap);
            }

            if (primaryMarket != null)
            {
                Dictionary<string, object> xref;
                ArrayList pricingXref;
                Dictionary<string, object> instrumentXref;

                xref = primaryMarket.ContainsKey("xref") ? primaryMarket["xref"] as Dictionary<string, object> : null;

                if (xref != null)
                {
                    if (xref.ContainsKey("esignalTicker"))
                    {
                        return xref["esignalTicker"];
                    }
                }

                // For example, a type "12" market whose xref lacks esignalTicker is re-chosen by
                // "pricingXref". If no such market exists, the top-level fallback is returned at
                // once, and the instrumentXref step is never tried.
                if (skipPrimary)
                {
                    primaryMarket = GetMarketWithKey(rvmap, "pricingXref");
                    if (primaryMarket == null)
                    {
                        return findNonMarketESignalTicker(rvmap);
                    }
                }

                // Without skipPrimary, the market from FindMarketForInputType is reused for every
                // step.
                pricingXref = primaryMarket.ContainsKey("pricingXref") ? primaryMarket["pricingXref"] as ArrayList : null;

                if (pricingXref != null)
                {
                    // The first entry holding an eSignalTicker key wins, even when its value is
                    // null. Null entries are skipped.
                    foreach (Dictionary<string, object> p in pricingXref)
                    {
                        if (p == null)
                            continue;
                        if (p.ContainsKey("eSignalTicker"))
                        {
                            return p["eSignalTicker"];
                        }
                    }
                }

                if (skipPrimary)
                {
                    // The same rule as the pricingXref step applies: if no market carries
                    // instrumentXref, the top-level fallback decides the result.
                    primaryMarket = GetMarketWithKey(rvmap, "instrumentXref");
                    if (primaryMarket == null)
                    {
                        return findNonMarketESignalTicker(rvmap);
                    }
                }

                instrumentXref = primaryMarket.ContainsKey("instrumentXref") ? primaryMarket["instrumentXref"] as Dictionary<string, object> : null;

                if ( instrumentXref != null )
                {
                    if (instrumentXref.ContainsKey("pricingXref"))
                    {
                        var pX = instrumentXref["pricingXref"] as ArrayList;
                        if (pX != null)
                        {
                            foreach (Dictionary<string, object> px in pX)
                            {
                                if (px == null)
                                    continue;
                                if (px.ContainsKey("eSignalTicker"))
                                {
                                    return px["eSignalTicker"];
                                }
                            }
                        }
                    }
                }
            }

            // Reached when no market was chosen, or when no market step found an eSignalTicker
            // key.
            return findNonMarketESignalTicker(rvmap);
        }

        /// <summary>
        /// Reads instrumentXref at the top level of rvmap rather than from a market entry. It
        /// returns the first pricingXref entry holding an eSignalTicker key, or null.
        /// </summary>
        private static object findNonMarketESignalTicker(Dictionary<string, object> rvmap)
        {
            var nonMarketinstrumentXref = rvmap.ContainsKey("instrumentXref") ? rvmap["instrumentXref"] as Dictionary<string, object> : null;
            if (nonMarketinstrumentXref != null)
            {
                if (nonMarketinstrumentXref.ContainsKey("pricingXref"))
                {
                    var pX = nonMarketinstrumentXref["pricingXref"] as ArrayList;
                    if (pX != null)
                    {
                        foreach (Dictionary<string, object> px in pX)
                        {
                            if (px == null)
                                continue;
                            if (px.ContainsKey("eSignalTicker"))
                            {
                                return px["eSignalTicker"];
                            }
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Converts primaryMarketInd with toBoolValue. With non-SEDOL input the market was chosen
        /// because this flag is true, but a market matched by SEDOL may carry any value.
        /// </summary>
        private static object calculateSedolPMI(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            var primaryMarket = FindMarketForInputType(rvmap);

            if (primaryMarket == null)
            {
                return null;
            }

            if (primaryMarket.ContainsKey("primaryMarketInd"))
            {
                return toBoolValue(primaryMarket["primaryMarketInd"]);
            }

            return null;
        }
        /// <summary>
        /// Returns marketTierDescr as stored in the chosen market, or null when the key is absent.
        /// </summary>
        private static object calculateSedolMarketTier(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            var primaryMarket = FindMarketForInputType(rvmap);

            if (primaryMarket == null)
            {
                return null;
            }

            if (primaryMarket.ContainsKey("marketTierDescr"))
            {
                return primaryMarket["marketTierDescr"];
            }

            return null;
        }

        /// <summary>
        /// The listed types return only the equity status detail description. Other types prefer
        /// the instrument-level reason and fall back to the equity detail, and an empty string is
        /// skipped at each step.
        /// </summary>
        private static object calculateInstrumentStatusReason(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            var apexType = rvmap.ContainsKey("masterInformation.instrumentMaster.apexAssetType") ? rvmap["masterInformation.instrumentMaster.apexAssetType"] as string : null;
            if (apexType == null)
            {
                return null;
            }

            if ("8".Equals(apexType) || "7".Equals(apexType) || "22".Equals(apexType) || "17".Equals(apexType) || "18".Equals(apexType) || "19".Equals(apexType) || "9".Equals(apexType) || "10".Equals(apexType))
            {
                // For Equity objects return detail in this field
                if (rvmap.ContainsKey("equity.equityDetails.instrumentStatusDetailDescr"))
                {
                    // For the listed types, an empty or non-string detail is returned as-is
                    // (empty, or null), with no fallback to the instrument-level reason.
                    return rvmap["equity.equityDetails.instrumentStatusDetailDescr"] as string;
                }

                return null;
            }

            // Fall back to instrument level status reason
            if (rvmap.ContainsKey("masterInformation.instrumentMaster.instrumentStatusReasonDescr") 
                && !string.IsNullOrEmpty(rvmap["masterInformation.instrumentMaster.instrumentStatusReasonDescr"] as string))
            {
                
                return rvmap["masterInformation.instrumentMaster.instrumentStatusReasonDescr"] as string;
            }
            // For example, type "3" with an empty instrument reason and an equity detail of "X"
            // returns "X".
            if (rvmap.ContainsKey("equity.equityDetails.instrumentStatusDetailDescr")
                && !string.IsNullOrEmpty(rvmap["equity.equityDetails.instrumentStatusDetailDescr"] as string))
            {
                
                return rvmap["equity.equityDetails.instrumentStatusDetailDescr"] as string;
            }
            return null;
        }
        /// <summary>
        /// Maps "Y" to "Yes" and "N" to "No" with an ordinal, case-sensitive comparison. Lowercase
        /// "y", any other value or a missing key gives null.
        /// </summary>
        private static object calculateSuspended(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            var primaryMarket = FindMarketForInputType(rvmap);

            if (primaryMarket == null)
            {
                return null;
            }

            if (primaryMarket.ContainsKey("suspendedIndicator") && string.Equals((string) primaryMarket["suspendedIndicator"], "Y"))
            {
                return "Yes";

            }

            if (primaryMarket.ContainsKey("suspendedIndicator") && string.Equals((string)primaryMarket["suspendedIndicator"], "N"))
            {
                return "No";

            }

            return null;
        }
        /// <summary>
        /// Does not mirror calculateSuspended. "Y" gives "Yes" and a missing key gives "No", but a
        /// present key with any other value, such as "N", gives null.
        /// </summary>
        private static object calculateDelistedIndicator(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            var primaryMarket = FindMarketForInputType(rvmap);

            if (primaryMarket == null)
            {
                return null;
            }

            if (primaryMarket.ContainsKey("delistedIndicator") && string.Equals((string) primaryMarket["delistedIndicator"], "Y"))
            {
                 return "Yes";

            }

            if (!primaryMarket.ContainsKey("delistedIndicator"))
            {
                return "No";
            }

            return null;
        }
        /// <summary>
        /// The asset type only has to be present, and its value is never checked. The raw value
        /// goes to toDateTimeValue without the ToString call or the DateTime check the factor dates
        /// use, so its result is returned as-is.
        /// </summary>
        private static object calculateNextCouponPaymentDate(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            var apexType = rvmap.ContainsKey("masterInformation.instrumentMaster.apexAssetType") ? rvmap["masterInformation.instrumentMaster.apexAssetType"] as string : null;

            if (apexType == null)
            {
                return null;
            }

            if (rvmap.ContainsKey("debt.fixedIncome.nextCouponPaymentDate"))
            {
                return toDateTimeValue(rvmap["debt.fixedIncome.nextCouponPaymentDate"]);
            }

            return null;
        }
        /// <summary>
        /// Works like calculateNextCouponPaymentDate: any present asset type, and the raw
        /// previousCouponPaymentDate passed to toDateTimeValue.
        /// </summary>
        private static object calculatePreviousCouponDate(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            var apexType = rvmap.ContainsKey("masterInformation.instrumentMaster.apexAssetType") ? rvmap["masterInformation.instrumentMaster.apexAssetType"] as string : null;
           
            if (apexType == null)
            {
                return null;
            }

            if (rvmap.ContainsKey("debt.fixedIncome.previousCouponPaymentDate"))
            {
                return toDateTimeValue(rvmap["debt.fixedIncome.previousCouponPaymentDate"]);
            }

            return null;
        }
        /// <summary>
        /// Type "3" prefers debt.muniDetails.saleDate. When that key is missing or null, the method
        /// falls through to the prospectus date that every type uses.
        /// </summary>
        private static object calculateSaleDate(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            var apexType = rvmap.ContainsKey("masterInformation.instrumentMaster.apexAssetType") ? rvmap["masterInformation.instrumentMaster.apexAssetType"] as string : null;

            if (apexType == null)
            {
                return null;
            }

            // In C#, == on two strings compares their text, so this matches "3" in the same way as
            // the Equals calls elsewhere.
            if (apexType == "3")
            {
                if (rvmap.ContainsKey("debt.muniDetails.saleDate") 
                    && rvmap["debt.muniDetails.saleDate"] != null)
                {
                    return toDateTimeValue(rvmap["debt.muniDetails.saleDate"]);
                }
            }

            if (rvmap.ContainsKey("debt.fixedIncome.prospectusDate")
                && rvmap["debt.fixedIncome.prospectusDate"] != null)
            {
                return toDateTimeValue(rvmap["debt.fixedIncome.prospectusDate"]);
            }

            return null;
        }

        /// <summary>
        /// Type "12" prefers the futures contract currency. Every type then falls back to the
        /// instrument primary currency code, and a null value skips that step.
        /// </summary>
        private static object calculatePrimaryCurrencyISO(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            var apexType = rvmap.ContainsKey("masterInformation.instrumentMaster.apexAssetType") ? rvmap["masterInformation.instrumentMaster.apexAssetType"] as string : null;

            if (apexType == null)
            {
                return null;
            }

            if ("12".Equals(apexType) && rvmap.ContainsKey("derivatives.futures.contract.currency") && rvmap["derivatives.futures.contract.currency"] != null)
            {
                return rvmap["derivatives.futures.contract.currency"];
            }

            if (rvmap.ContainsKey("masterInformation.instrumentMaster.primaryCurrencyCode") 
                && rvmap["masterInformation.instrumentMaster.primaryCurrencyCode"] != null)
            {
                return rvmap["masterInformation.instrumentMaster.primaryCurrencyCode"];
            }

            return null;
        }

        /// <summary>
        /// Maps the code from calculatePrimaryCurrencyISO with the "currency" tag. A missing code
        /// gives null without calling the mapper.
        /// </summary>
        private static object calculatePrimaryCurrency(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            var pcurir = calculatePrimaryCurrencyISO(vmap, rvmap);
            
            if (pcurir != null)
            {
                return GetMappedValueForTag("currency", pcurir as string);
            }

            return null;
        }

        /// <summary>
        /// Checks in order: the arm index for type "5", then benchmarkCode for types "3" and "4",
        /// then the latest FRIFormulaReset for any type. For example, type "3" with a null
        /// benchmarkCode goes on to the reset list.
        /// </summary>
        private static object calculateBenchmark(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            var apexType = rvmap.ContainsKey("masterInformation.instrumentMaster.apexAssetType") ? rvmap["masterInformation.instrumentMaster.apexAssetType"] as string : null;
            if (apexType == null)
            {
                return null;
            }

            if ("5".Equals(apexType) && rvmap.ContainsKey("debt.mbsDetails.arms.armIndex") && rvmap["debt.mbsDetails.arms.armIndex"] != null)
            {
                return GetMappedValueForTag("debt.mbsDetails.arms.armIndex", rvmap["debt.mbsDetails.arms.armIndex"] as string);
            }

            if ("3".Equals(apexType) && rvmap.ContainsKey("debt.floatingRateInstruments.benchmarkCode") && rvmap["debt.floatingRateInstruments.benchmarkCode"] != null)
            {
                return GetMappedValueForTag("debt.floatingRateInstruments.benchmarkCode", rvmap["debt.floatingRateInstruments.benchmarkCode"] as string);
            }

            if ("4".Equals(apexType) && rvmap.ContainsKey("debt.floatingRateInstruments.benchmarkCode") && rvmap["debt.floatingRateInstruments.benchmarkCode"] != null)
            {
                return GetMappedValueForTag("debt.floatingRateInstruments.benchmarkCode", rvmap["debt.floatingRateInstruments.benchmarkCode"] as string);
            }

            if (rvmap.ContainsKey("debt.floatingRateInstruments.FRIFormulaReset") && rvmap["debt.floatingRateInstruments.FRIFormulaReset"] != null)
            {
                // The reset entry with the most recent "resetDate" is picked first. Its formula,
                // part and benchmarkName path is then read and mapped under the friFormulaReset
                // tag.
                return GetNestedValueMapped(FindObjectWithMostRecentDate( rvmap["debt.floatingRateInstruments.FRIFormulaReset"] as ArrayList, "resetDate"),
                    "debt.floatingRateInstruments.friFormulaReset.formula.part.benchmarkName",
                    "formula",
                    "part",
                    "benchmarkName");
            }

            return null;
        }

        /// <summary>
        /// Only type "12" gets a value. It reads mic from the market GetMarketWithKey returns for
        /// "mic", not from the SEDOL-or-primary choice that calculateSedolMic uses.
        /// </summary>
        private static object calculateSegmentMIC(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            var apexType = rvmap.ContainsKey("masterInformation.instrumentMaster.apexAssetType") ? rvmap["masterInformation.instrumentMaster.apexAssetType"] as string : null;
            if (apexType == null)
            {
                return null;
            }

            if (!"12".Equals(apexType))
            {
                return null;
            }

            // for FCM use only 
            var primaryMarket = GetMarketWithKey(rvmap, "mic");

            if (primaryMarket == null)
            {
                return null;
            }

            object result;

            // TryGetValue returns the stored value even when it is null.
            if (primaryMarket.TryGetValue("mic", out result))
            {
                return result;
            }

            return null;
        }
        /// <summary>
        /// Type "12" only. Builds "source,ticker" from the xref's rtsTickerSource and rtsTicker,
        /// and both keys must exist. For example, source "A" and ticker "B" give "A,B".
        /// </summary>
        private static object calculateFeedSymbol(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            var apexType = rvmap.ContainsKey("masterInformation.instrumentMaster.apexAssetType") ? rvmap["masterInformation.instrumentMaster.apexAssetType"] as string : null;
            if (apexType == null)
            {
                return null;
            }

            if (!"12".Equals(apexType))
            {
                return null;
            }

            // for FCM use only 
            var primaryMarket = GetMarketWithKey(rvmap, "xref");

            if (primaryMarket == null || !primaryMarket.ContainsKey("xref"))
            {
                return null;
            }

            var xref = primaryMarket["xref"] as Dictionary<string, object>;

            object ticker;
            object source;

            if ( xref.TryGetValue("rtsTicker", out ticker) && xref.TryGetValue("rtsTickerSource", out source))
            {
                var sb = new StringBuilder();
                // StringBuilder.Append with a null object appends nothing, so a null source and a
                // ticker of "B" give ",B".
                sb.Append(source);
                sb.Append(",");
                sb.Append(ticker);
                return sb.ToString();
            }

            return null;
        }

    }
}
