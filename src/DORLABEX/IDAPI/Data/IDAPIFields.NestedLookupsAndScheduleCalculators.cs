/*
 * Derives output field values from a record map whose top-level keys are dotted paths such as
 * "debt.guaranteedBy" and whose values are nested dictionaries and ArrayLists. Most calculators
 * pass a top-level key and a chain of inner keys to the JoinNestedValues family with "|" as the
 * separator. Others walk a path with DescendFirst or Descend, or pick one element of an array by
 * matching a key's value or comparing its date against the current UTC time. Results of the date
 * pickers therefore depend on when they run. Every helper signals "nothing found" with null rather
 * than an empty string or empty list.
 */
using DORLABEX.IDAPI.Interfaces;
using System;
using System.Collections;
using System.Collections.Generic;

namespace DORLABEX.IDAPI.Data
{
    public partial class IDAPIFields
    {
        /// <summary>
        /// Makes one DescendFirst step into the value under "equity.warrantDetails", then reads
        /// "strikePrice" from the dictionary it reaches. The raw value is returned without
        /// conversion.
        /// </summary>
        private static object calculateWarrantStrikePrice(Dictionary<IIDAPIField, Object> vmap, Dictionary<string, object> rvmap)
        {
            return GetNestedValue(rvmap, "equity.warrantDetails", "strikePrice");
        }

        /// <summary>
        /// Takes the coupon date rules, finds the first rule whose "ruleCode" is the string "8",
        /// and gathers the country under each of its holiday calendars. Empty values and repeats
        /// are dropped, and first-seen order is kept. Example: countries US, GB, US and "" give
        /// "US|GB". If no rule list, no matching rule, or no non-empty country exists, the result
        /// is null.
        /// </summary>
        private static object calculateHolidayCalendarCountryISO(Dictionary<IIDAPIField, Object> vmap, Dictionary<string, object> rvmap)
        {
            List<object> couponDateRules = GetNestedValues(rvmap, "debt.couponPaymentFeature", "couponDateRules");
            if (couponDateRules == null) return null;

            // The match compares strings only, so a ruleCode stored as the number 8 is never
            // matched.
            Dictionary<string, object> couponDateRule = FindObjectWithCorrectValue(couponDateRules, "ruleCode", "8");
            if (couponDateRule == null) return null;

            List<string> values = CollectNestedValues(couponDateRule, false, null, "holidayCalendar", "country");
            if (values == null) return null;

            // HashSet<string> uses ordinal, case-sensitive equality, so "us" and "US" are both
            // kept.
            HashSet<string> seen = new HashSet<string>();
            List<string> result = new List<string>();
            foreach (string v in values)
            {
                if (!string.IsNullOrEmpty(v) && seen.Add(v))
                {
                    result.Add(v);
                }
            }
            // An empty result becomes null rather than an empty string, matching the other null
            // returns in this method.
            if (result.Count == 0) return null;
            return string.Join("|", result);
        }

        /// <summary>
        /// Raw value at the path, with no date conversion and no mapping.
        /// </summary>
        private static object GetNestedValue(Dictionary<string, object> node, params string[] path)
        {
            return GetNestedValueInternal(node, false, null, path);
        }

        /// <summary>
        /// Value at the path, passed through GetMappedValueForTag under mappingTag as a string.
        /// </summary>
        private static object GetNestedValueMapped(Dictionary<string, object> node, string mappingTag, params string[] path)
        {
            return GetNestedValueInternal(node, false, mappingTag, path);
        }

        /// <summary>
        /// Value at the path, converted by toDateTimeValue.
        /// </summary>
        private static object GetNestedValueDate(Dictionary<string, object> node, params string[] path)
        {
            return GetNestedValueInternal(node, true, null, path);
        }

        /// <summary>
        /// Every path element except the last is a DescendFirst step, and the last element is a key
        /// read from the dictionary those steps reach. Example: ("equity.warrantDetails",
        /// "strikePrice") makes one step and then reads "strikePrice". The result is null for a
        /// null node, an empty path, a failed step, a node that is not a dictionary, a missing key
        /// or a null value.
        /// </summary>
        private static object GetNestedValueInternal(Dictionary<string, object> node, bool isDateField, string mappingTag, params string[] path)
        {
            // With a one-element path no step is taken, and the key is read straight from node.
            if (node == null || path == null || path.Length == 0) return null;

            object current = node;
            for (int i = 0; i < path.Length - 1; i++)
            {
                current = DescendFirst(current, path[i]);
                if (current == null) return null;
            }

            string field = path[path.Length - 1];
            Dictionary<string, object> leaf = current as Dictionary<string, object>;
            object raw;
            // A null raw value returns here, so neither toDateTimeValue nor ToString is ever
            // called on null.
            if (leaf == null || !leaf.TryGetValue(field, out raw) || raw == null) return null;

            // Date conversion is checked before mapping, so a direct caller that sets both gets a
            // date. The wrappers above never set both.
            if (isDateField)
            {
                return toDateTimeValue(raw);
            }
            if (mappingTag != null)
            {
                return GetMappedValueForTag(mappingTag, raw.ToString(), null);
            }
            return raw;
        }

        /// <summary>
        /// Navigates the nested path, taking the first match at each intermediate step, and collects the values at the final key.
        /// e.g. GetNestedValues(rvmap, "debt", "guaranteedBy", "guarantorOrganizationId") returns the
        /// list of organizationID values of every node in the guaranteedBy array (or null if none are found).
        /// </summary>
        private static List<object> GetNestedValues(Dictionary<string, object> node, params string[] path)
        {
            // Uses the same DescendFirst walk as GetNestedValueInternal, but the last key fans out
            // through Descend, so an array at that level yields one value per element.
            if (node == null || path == null || path.Length == 0) return null;

            object current = node;
            for (int i = 0; i < path.Length - 1; i++)
            {
                current = DescendFirst(current, path[i]);
                if (current == null) return null;
            }

            // The node is wrapped in a one-element list because Descend takes and returns a list.
            List<object> results = new List<object> { current };
            results = Descend(results, path[path.Length - 1]);
            // An empty list is turned into null so callers need only a null check, as at the
            // coupon date rules lookup above.
            if (results.Count == 0) return null;
            return results;
        }

        /// <summary>
        /// Maps exactly "S" to "YES" and "N" to "NO", with an ordinal, case-sensitive comparison.
        /// Any other string, a non-string value, or null gives null.
        /// </summary>
        private static object calculateYesNoFromSN(object value)
        {
            if (value == null) return null;
            string s = value as string;
            if (s != null)
            {
                if (String.Equals(s, "S")) return "YES";
                if (String.Equals(s, "N")) return "NO";
            }
            return null;
        }

        /* Returns the first market that contains key.
         * If key is null or no market contains it,
         * the first market is returned. */
        private static Dictionary<string, object> GetMarketWithKey(Dictionary<string, object> rvmap, string key = null)
        {
            // rvmap must not be null. The ContainsKey check keeps the indexer below from throwing
            // KeyNotFoundException.
            if (!rvmap.ContainsKey("masterInformation.marketMaster.market"))
            {
                return null;
            }
            // A value that is present but is not an ArrayList is treated like a missing one.
            ArrayList markets = rvmap["masterInformation.marketMaster.market"] as ArrayList;
            if (markets == null || markets.Count == 0)
            {
                return null;
            }
            if (key == null ){
                return markets[0] as Dictionary<string, object>;
            }
            // The foreach casts each element to a dictionary, so every element must be a non-null
            // dictionary when a key is given.
            foreach (Dictionary<string, object> market in markets)
            {
                if (market.ContainsKey(key))
                {
                    return market;
                }
            }
            // When no market has the key, this falls back to the first market. That is null if the
            // first element is not a dictionary.
            return markets[0] as Dictionary<string, object>;
        }

        /// <summary>
        /// Same lookup as GetMarketWithKey, returning the whole market list. An empty list is
        /// returned as null.
        /// </summary>
        private static ArrayList GetMarkets(Dictionary<string, object> rvmap)
        {
            if (!rvmap.ContainsKey("masterInformation.marketMaster.market"))
            {
                return null;
            }
            ArrayList markets = rvmap["masterInformation.marketMaster.market"] as ArrayList;
            if (markets == null || markets.Count == 0)
            {
                return null;
            }
            return markets;
        }

        /// <summary>
        /// Picks the element whose date is strictly after now and earliest among those. Example:
        /// entries dated yesterday, in three days and in ten days give the three-day one.
        /// Non-dictionaries, entries without the key and values toDateTimeValue does not turn into
        /// a DateTime are skipped. Null is returned when no date is in the future.
        /// </summary>
        private static Dictionary<string, object> FindObjectWithNearestFutureDate(ArrayList list, string dateKey)
        {
            DateTime today = DateTime.UtcNow;
            DateTime nearest = DateTime.MaxValue;
            Dictionary<string, object> result = null;
            foreach (var item in list)
            {
                Dictionary<string, object> obj = item as Dictionary<string, object>;
                if (obj == null)
                {
                    continue;
                }
                if (obj.TryGetValue(dateKey, out object date))
                {
                    var dateValue = toDateTimeValue(date);
                    if (dateValue is DateTime)
                    {
                        DateTime dateTimeValue = (DateTime)dateValue;
                        // Both comparisons are strict, so among equal dates the first seen wins.
                        // Because "today" includes the time of day, a date at midnight of the
                        // current day already counts as past.
                        if (dateTimeValue < nearest && dateTimeValue > today)
                        {
                            nearest = dateTimeValue; 
                            result = obj;
                        }
                    }
                }
            }
            return result;
        }

        /* find object with most recent date - this is less than or equal current date */
        private static Dictionary<string, object> FindObjectWithMostRecentDate(ArrayList list, string dateKey)
        {
            DateTime today = DateTime.UtcNow;
            DateTime mostRecent = DateTime.MinValue;
            Dictionary<string, object> result = null;
            foreach (var item in list)
            {
                Dictionary<string, object> obj = item as Dictionary<string, object>;
                if (obj == null)
                {
                    continue;
                }
                if (obj.TryGetValue(dateKey, out object date))
                {
                    var dateValue = toDateTimeValue(date);
                    if (dateValue is DateTime)
                    {
                        DateTime dateTimeValue = (DateTime)dateValue;
                        if (dateTimeValue > mostRecent && dateTimeValue <= today)
                        {
                            mostRecent = dateTimeValue;
                            result = obj;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Picks the latest readable date with no regard to the current time. Ties keep the first
        /// seen, and null is returned only when no element has a readable date after
        /// DateTime.MinValue.
        /// </summary>
        private static Dictionary<string, object> FindObjectWithMaxDate(ArrayList list, string dateKey)
        {
            DateTime latestDate = DateTime.MinValue;
            Dictionary<string, object> objectWithLatestDate = null;
            foreach (var item in list)
            {
                Dictionary<string, object> obj = item as Dictionary<string, object>;
                if (obj == null)
                {
                    continue;
                }
                if (obj.TryGetValue(dateKey, out object date))
                {
                    var dateValue = toDateTimeValue(date);
                    if (dateValue is DateTime)
                    {
                        DateTime dateTimeValue = (DateTime)dateValue;
                        if (dateTimeValue > latestDate)
                        {
                            latestDate = dateTimeValue;
                            objectWithLatestDate = obj;
                        }
                    }
                }
            }
            return objectWithLatestDate;
        }
        /* find an object that has current date */
        private static Dictionary<string, object> FindObjectWithCurrentDate(List<object> list, string dateKey)
        {
            // The comparison is against midnight of the current UTC day, so only values with no
            // time part on that day match.
            DateTime currentDate = DateTime.UtcNow.Date;
            Dictionary<string, object> result = null;
            foreach (var item in list)
            {
                Dictionary<string, object> obj = item as Dictionary<string, object>;
                if (obj == null)
                {
                    continue;
                }
                if (obj.TryGetValue(dateKey, out object date))
                {
                    var dateValue = toDateTimeValue(date);
                    if (dateValue is DateTime)
                    {
                        DateTime dateTimeValue = (DateTime)dateValue;
                        // There is no break, so when several entries match, the last one is
                        // returned.
                        if (dateTimeValue == currentDate)
                        {
                            result = obj;
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Prefers the nearest future date. If every date is past, this returns the latest of them.
        /// Example: only past dates from one and five days ago give the one-day-old entry.
        /// </summary>
        private static Dictionary<string, object> FindObjectWithNearestFutureDateOrMaxDate(ArrayList list, string dateKey)
        {
            Dictionary<string, object> result = FindObjectWithNearestFutureDate(list, dateKey);
            if (result != null)
            {
                return result;
            }
            return FindObjectWithMaxDate(list, dateKey);
        }

        /// <summary>
        /// Returns the first dictionary whose value at key is a string equal, ordinally and
        /// case-sensitively, to value. Non-string values never match, and null is returned when
        /// nothing does.
        /// </summary>
        private static Dictionary<string, object> FindObjectWithCorrectValue(List<object> list, string key, string value)
        {
            foreach (var item in list)
            {
                var obj = item as Dictionary<string, object>;
                if (obj == null)
                {
                    continue;
                }
                if (obj.TryGetValue(key, out object had))
                {
                    string hadString = had as string;
                    if (hadString != null && hadString.Equals(value))
                    {
                        return obj;
                    }
                }
            }
            return null;
        }

        /* For this we are looking for all objects that contain key -> value and NOT keyNotEquals -> notValue.
         * Objects lacking either key are skipped.
         */
        private static ArrayList FilterObjects(ArrayList list, string key, string value, string keyNotEquals, string notValue)
        {
            // Result entries are the same dictionary objects as in the input list, so changes to
            // them show in both lists.
            ArrayList result = new ArrayList();
            foreach (var item in list)
            {
                Dictionary<string, object> obj = item as Dictionary<string, object>;
                if (obj == null)
                {
                    continue;
                }
                object had, hadNot;
                // Both keys must be present. A value that is not a string compares as null.
                // Example with "callType"="2" excluded on "callPaymentBasisType"="3": basis "1" is
                // kept, basis "3" is dropped, and a missing basis is dropped.
                if (obj.TryGetValue(key, out had) && obj.TryGetValue(keyNotEquals, out hadNot)){
                    if ((had as string == value) && (hadNot as string != notValue))
                    {
                        result.Add(obj);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Each depository receipt calculator passes the array key
        /// "equity.equityDetails.depositoryReceipts" and its inner keys to JoinNestedValues with
        /// "|". The SEDOL and currency calculators reach through each receipt's "market" entry.
        /// </summary>
        private static object calculateDepositoryReceiptType(Dictionary<DORLABEX.IDAPI.Interfaces.IIDAPIField, Object> vmap, Dictionary<string, object> rvmap)
        {
            return JoinNestedValues(rvmap, "|", "equity.equityDetails.depositoryReceipts", "depositoryReceiptType");
        }

        private static object calculateDepositoryReceiptBasketWeight(Dictionary<DORLABEX.IDAPI.Interfaces.IIDAPIField, Object> vmap, Dictionary<string, object> rvmap)
        {
            return JoinNestedValues(rvmap, "|", "equity.equityDetails.depositoryReceipts", "depositoryReceiptBasketWeight");
        }

        private static object calculateDepositorySedol(Dictionary<DORLABEX.IDAPI.Interfaces.IIDAPIField, Object> vmap, Dictionary<string, object> rvmap)
        {
            return JoinNestedValues(rvmap, "|", "equity.equityDetails.depositoryReceipts", "market", "xref", "sedol");
        }

        private static object calculateDepositoryCurrencyOfQuotation(Dictionary<DORLABEX.IDAPI.Interfaces.IIDAPIField, Object> vmap, Dictionary<string, object> rvmap)
        {
            return JoinNestedValues(rvmap, "|", "equity.equityDetails.depositoryReceipts", "market", "currencyCode");
        }

        /// <summary>
        /// The guarantor calculators all start at "debt.guaranteedBy". The plain, mapped and date
        /// variants differ only in the JoinNestedValues function they call.
        /// </summary>
        private static object calculateGuarantorOrganizationID(Dictionary<DORLABEX.IDAPI.Interfaces.IIDAPIField, Object> vmap, Dictionary<string, object> rvmap)
        {
            return JoinNestedValues(rvmap, "|", "debt.guaranteedBy", "guarantorOrganizationId");
        }

        private static object calculateGuarantorName(Dictionary<DORLABEX.IDAPI.Interfaces.IIDAPIField, Object> vmap, Dictionary<string, object> rvmap)
        {
            return JoinNestedValues(rvmap, "|", "debt.guaranteedBy", "guarantorName");
        }

        private static object calculateGuarantorType(Dictionary<DORLABEX.IDAPI.Interfaces.IIDAPIField, Object> vmap, Dictionary<string, object> rvmap)
        {
            // The mapped variant takes an extra leading string, the field's full dotted name,
            // ahead of the same path shape used by the plain variants.
            return JoinNestedValuesMapped(rvmap, "|", "debt.guaranteedBy.guarantorType", "debt.guaranteedBy", "guarantorType");
        }

        private static object calculateGuarantorCountryISO(Dictionary<DORLABEX.IDAPI.Interfaces.IIDAPIField, Object> vmap, Dictionary<string, object> rvmap)
        {
            return JoinNestedValues(rvmap, "|", "debt.guaranteedBy", "guarantorCountry");
        }

        /// <summary>
        /// The date variant is used for the expiration date, so its values go through date handling
        /// rather than being joined raw.
        /// </summary>
        private static object calculateGuaranteeExpirationDate(Dictionary<DORLABEX.IDAPI.Interfaces.IIDAPIField, Object> vmap, Dictionary<string, object> rvmap)
        {
            return JoinNestedValuesDate(rvmap, "|", "debt.guaranteedBy", "guaranteeExpirationDate");
        }

        private static object calculateGuarantorGuaranteeType(Dictionary<DORLABEX.IDAPI.Interfaces.IIDAPIField, Object> vmap, Dictionary<string, object> rvmap)
        {
            return JoinNestedValuesMapped(rvmap, "|", "debt.guaranteedBy.guaranteeType", "debt.guaranteedBy", "guaranteeType");
        }

        private static object calculateGuaranteePercentage(Dictionary<DORLABEX.IDAPI.Interfaces.IIDAPIField, Object> vmap, Dictionary<string, object> rvmap)
        {
            return JoinNestedValues(rvmap, "|", "debt.guaranteedBy", "guaranteedPercentage");
        }

        /// <summary>
        /// The fixed PIK calculators go through "pikDetailsFixed" under
        /// "debt.couponPaymentFeature". The toggle calculators further down use "pikDetailsToggle"
        /// with the same inner key names.
        /// </summary>
        private static object calculateFixedPIKStartDate(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            return JoinNestedValuesDate(rvmap, "|", "debt.couponPaymentFeature", "pikDetailsFixed", "fixedPeriodStartDate");
        }

        private static object calculateFixedPIKEndDate(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            return JoinNestedValuesDate(rvmap, "|", "debt.couponPaymentFeature", "pikDetailsFixed", "fixedPeriodEndDate");
        }

        private static object calculateFixedPIKInterestType(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            return JoinNestedValues(rvmap, "|", "debt.couponPaymentFeature", "pikDetailsFixed", "pikInterestTypeDescr");
        }

        private static object calculateFixedPIKMethodType(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            return JoinNestedValues(rvmap, "|", "debt.couponPaymentFeature", "pikDetailsFixed", "pikMethodTypeDescr");
        }

        private static object calculateFixedPIKCashRate(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            return JoinNestedValues(rvmap, "|", "debt.couponPaymentFeature", "pikDetailsFixed", "cashRate");
        }

        private static object calculateFixedPIKRate(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            // The fixed rate here and the toggle rate below both read "fixedCouponRate", each from
            // its own PIK block.
            return JoinNestedValues(rvmap, "|", "debt.couponPaymentFeature", "pikDetailsFixed", "fixedCouponRate");
        }

        private static object calculateFixedPIKVariableCashRate(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            return JoinNestedValues(rvmap, "|", "debt.couponPaymentFeature", "pikDetailsFixed", "variableCashRate");
        }

        private static object calculateTogglePIKStartDate(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            return JoinNestedValuesDate(rvmap, "|", "debt.couponPaymentFeature", "pikDetailsToggle", "togglePeriodStartDate");
        }

        private static object calculateTogglePIKEndDate(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            return JoinNestedValuesDate(rvmap, "|", "debt.couponPaymentFeature", "pikDetailsToggle", "togglePeriodEndDate");
        }

        private static object calculateTogglePIKInterestType(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            return JoinNestedValues(rvmap, "|", "debt.couponPaymentFeature", "pikDetailsToggle", "pikInterestTypeDescr");
        }

        private static object calculateTogglePIKMethodType(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            return JoinNestedValues(rvmap, "|", "debt.couponPaymentFeature", "pikDetailsToggle", "pikMethodTypeDescr");
        }

        private static object calculateTogglePIKCashRate(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            return JoinNestedValues(rvmap, "|", "debt.couponPaymentFeature", "pikDetailsToggle", "cashRate");
        }

        private static object calculateTogglePIKRate(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            return JoinNestedValues(rvmap, "|", "debt.couponPaymentFeature", "pikDetailsToggle", "fixedCouponRate");
        }

        /// <summary>
        /// The listing calculators all start at "masterInformation.marketMaster.market", the same
        /// key GetMarkets reads. Each one joins a per-market value, or a value from that market's
        /// "xref" entry.
        /// </summary>
        private static object calculateListingDataMarketId(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            return JoinNestedValues(rvmap, "|", "masterInformation.marketMaster.market", "id");
        }

        private static object calculateListingDataMarketIndicator(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            return JoinNestedValues(rvmap, "|", "masterInformation.marketMaster.market", "primaryMarketInd");
        }

        private static object calculateListingDataCountryOfQuotation(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            return JoinNestedValues(rvmap, "|", "masterInformation.marketMaster.market", "countryOfQuotation");
        }

        /// <summary>
        /// Listing and delisting dates use the date variant. The other market fields are joined as
        /// raw values.
        /// </summary>
        private static object calculateListingDate(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            return JoinNestedValuesDate(rvmap, "|", "masterInformation.marketMaster.market", "listingEffectiveDate");
        }

        private static object calculateDelistingDate(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            return JoinNestedValuesDate(rvmap, "|", "masterInformation.marketMaster.market", "delistingEffectiveDate");
        }

        private static object calculateListingDataMIC(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            return JoinNestedValues(rvmap, "|", "masterInformation.marketMaster.market", "mic");
        }

        private static object calculateListingDataSubmarket(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            return JoinNestedValues(rvmap, "|", "masterInformation.marketMaster.market", "submarket");
        }

        private static object calculateListingDataSEDOL(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            return JoinNestedValues(rvmap, "|", "masterInformation.marketMaster.market", "xref", "sedol");
        }

        private static object calculateListingDataIDII(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            return JoinNestedValues(rvmap, "|", "masterInformation.marketMaster.market", "xref", "idii");
        }

        private static object calculateListingDataTicker(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            return JoinNestedValues(rvmap, "|", "masterInformation.marketMaster.market", "xref", "ticker");
        }

        private static object calculateListingDataStatus(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            return JoinNestedValues(rvmap, "|", "masterInformation.marketMaster.market", "xref", "status");
        }

        private static object calculateListingDataMarketTier(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            return JoinNestedValues(rvmap, "|", "masterInformation.marketMaster.market", "marketTierDescr");
        }

        /// <summary>
        /// The linkage calculators start at "debt.muniDetails.linkageChild". The identifiers come
        /// from each child's "instrumentXref" entry.
        /// </summary>
        private static object calculateLinkageChildInstrumentID(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            return JoinNestedValues(rvmap, "|", "debt.muniDetails.linkageChild", "instrumentId");
        }

        private static object calculateLinkageChildCUSIP(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            return JoinNestedValues(rvmap, "|", "debt.muniDetails.linkageChild", "instrumentXref", "cusip");
        }

        private static object calculateLinkageChildISIN(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            return JoinNestedValues(rvmap, "|", "debt.muniDetails.linkageChild", "instrumentXref", "isin");
        }

        private static object calculateLinkageDescription(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            return JoinNestedValues(rvmap, "|", "debt.muniDetails.linkageChild", "origInstrumentEnhancementTypeDescr");
        }

        /// <summary>
        /// The structured note calculators start at "debt.structuredNoteUnderlying". Identifiers
        /// come through "underlying", and market fields come through "underlying" then "market".
        /// </summary>
        private static object calculateStructuredNoteInstrumentID(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            return JoinNestedValues(rvmap, "|", "debt.structuredNoteUnderlying", "underlying", "instrumentId");
        }

        private static object calculateStructuredNoteDescription(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            return JoinNestedValues(rvmap, "|", "debt.structuredNoteUnderlying", "description");
        }

        private static object calculateStructuredNoteCurrency(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            return JoinNestedValues(rvmap, "|", "debt.structuredNoteUnderlying", "underlyingCurr");
        }

        private static object calculateStructuredNoteSecurityType(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            return JoinNestedValues(rvmap, "|", "debt.structuredNoteUnderlying", "underlyingSecurityTypeDescr");
        }

        private static object calculateStructuredNoteMarketID(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            return JoinNestedValues(rvmap, "|", "debt.structuredNoteUnderlying", "underlying", "market", "marketId");
        }

        private static object calculateStructuredNoteMIC(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            return JoinNestedValues(rvmap, "|", "debt.structuredNoteUnderlying", "underlying", "market", "mic");
        }

        private static object calculateStructuredNoteISIN(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            return JoinNestedValues(rvmap, "|", "debt.structuredNoteUnderlying", "underlying", "instrumentXref", "isin");
        }

        private static object calculateStructuredNoteCUSIP(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            // "cins" is read only when the whole "cusip" join is null. Values are never merged, so
            // if any underlying has a cusip, the cins values are not used.
            object cusip = JoinNestedValues(rvmap, "|", "debt.structuredNoteUnderlying", "underlying", "instrumentXref", "cusip");
            if (cusip == null)
            {
                return JoinNestedValues(rvmap, "|", "debt.structuredNoteUnderlying", "underlying", "instrumentXref", "cins");
            }
            return cusip;
        }

        private static object calculateStructuredNoteSEDOL(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            // The local named cusip holds the sedol join. "idii" is used only when no sedol value
            // is found at all.
            object cusip = JoinNestedValues(rvmap, "|", "debt.structuredNoteUnderlying", "underlying", "market", "xref", "sedol");
            if (cusip == null)
            {
                return JoinNestedValues(rvmap, "|", "debt.structuredNoteUnderlying", "underlying", "market", "xref", "idii");
            }
            return cusip;
        }

        /// <summary>
        /// When apexAssetType is the string "3", the sink schedule is reported only if
        /// mandatorySinkAmountType is present and is not "0" or "3". Other asset types, including a
        /// missing or non-string one, skip this gate. The price and amount calculators repeat the
        /// same gate, so a change must be made in all three.
        /// </summary>
        private static object calculateSinkDateSinkSchedule(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            object assetType;
            string apexAssetType = rvmap.TryGetValue("masterInformation.instrumentMaster.apexAssetType", out assetType) ? assetType as string : null;
            if (apexAssetType == "3")
            {
                object amountType;
                // ToString lets a numeric amount type such as 0 match "0", whereas the asset type
                // above must already be a string.
                string sinkAmountType = rvmap.TryGetValue("debt.sinkDetails.mandatorySinkAmountType", out amountType) ? amountType?.ToString() : null;
                if (sinkAmountType == null || sinkAmountType == "0" || sinkAmountType == "3")
                {
                    return null;
                }
            }
            return JoinNestedValuesDate(rvmap, "|", "debt.sinkSchedule", "mandatorySinkDate");
        }

        private static object calculateSinkPriceSinkSchedule(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            object assetType;
            string apexAssetType = rvmap.TryGetValue("masterInformation.instrumentMaster.apexAssetType", out assetType) ? assetType as string : null;
            if (apexAssetType == "3")
            {
                object amountType;
                string sinkAmountType = rvmap.TryGetValue("debt.sinkDetails.mandatorySinkAmountType", out amountType) ? amountType?.ToString() : null;
                if (sinkAmountType == null || sinkAmountType == "0" || sinkAmountType == "3")
                {
                    return null;
                }
            }
            return JoinNestedValues(rvmap, "|", "debt.sinkSchedule", "mandatorySinkPrice");
        }

        private static object calculateSinkAmountSinkSchedule(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            object assetType;
            string apexAssetType = rvmap.TryGetValue("masterInformation.instrumentMaster.apexAssetType", out assetType) ? assetType as string : null;
            if (apexAssetType == "3")
            {
                object amountType;
                string sinkAmountType = rvmap.TryGetValue("debt.sinkDetails.mandatorySinkAmountType", out amountType) ? amountType?.ToString() : null;
                if (sinkAmountType == null || sinkAmountType == "0" || sinkAmountType == "3")
                {
                    return null;
                }
            }
            return JoinNestedValues(rvmap, "|", "debt.sinkSchedule", "mandatorySinkAmount");
        }

        /* we are looking for a list of "callDetails" that have "callSchedule" that holds the call date
         * if that call array is empty validate there's "callSchedule" in the
         * array or we return null
         * 
         * if the list of "callDetails" is empty presently (object for callDetails might not actually exist)
         * return null */
        private static object calculateCallDateCallSchedule(Dictionary<IIDAPIField, object> vmap, Dictionary<string, object> rvmap)
        {
            // Unlike the sink gate, a missing or non-string asset type returns null here outright.
            string assetType = rvmap.ContainsKey("masterInformation.instrumentMaster.apexAssetType") ? rvmap["masterInformation.instrumentMaster.apexAssetType"] as string : null;
            if (assetType == null)
            {
                return null;
            }
            if (assetType == "3")
            {
                // For asset type "3", call dates from every call detail's schedule are joined,
                // with no filtering.
                return JoinNestedValuesDate(rvmap, "|", "debt.callDetails", "callSchedule", "callDate");
            }
            object callDetails;
            if (rvmap.TryGetValue("debt.callDetails", out callDetails))
            {
                if (callDetails != null)
                {
                    var arrayCallDetails = callDetails as ArrayList;
                    // For the other asset types, callDetails must be a non-empty ArrayList, or the
                    // method ends with null at the bottom.
                    if (arrayCallDetails != null && arrayCallDetails.Count > 0)
                    {
                        if (assetType == "1" || assetType == "2" || assetType == "6")
                        {
                            // For types "1", "2" and "6", only details with callType "2" and a
                            // callPaymentBasisType other than "3" are kept. Both keys must be
                            // present, as FilterObjects requires.
                            var filtered = FilterObjects(arrayCallDetails, "callType", "2", "callPaymentBasisType", "3");
                            if (filtered == null || filtered.Count == 0)
                            {
                                return null;
                            }
                            if (filtered.Count == 1)
                            {
                                // FilterObjects only adds dictionaries, so this cast does not
                                // yield null.
                                return JoinNestedValuesDate(filtered[0] as Dictionary<string, object>, "|", "callSchedule", "callDate");
                            }
                            // With several candidates, the one with the nearest future
                            // callStartDate is used. Example: start dates a month ago and in a
                            // month give the later one's schedule. If none is in the future, the
                            // result is null, with no fallback.
                            Dictionary<string, object> instrument = FindObjectWithNearestFutureDate(filtered, "callStartDate");
                            if (instrument == null)
                            {
                                return null;
                            }
                            return JoinNestedValuesDate(instrument, "|", "callSchedule", "callDate");
                        } else
                        {
                            /* these are all other asset types */
                            Dictionary<string, object> instrument = FindObjectWithMaxDate(arrayCallDetails, "callStartDate");
                            if (instrument == null)
                            {
                                instrument = arrayCallDetails[0] as Dictionary<string, object>;
                            }
                            return JoinNestedValuesDate(instrument, "|", "callSchedule", "callDate");
                        }
                    }
                }
            }
            // Reached when callDetails is missing, null, not an ArrayList, or empty for an asset
            // type other than "3".
            return null;
        }
    }
}
