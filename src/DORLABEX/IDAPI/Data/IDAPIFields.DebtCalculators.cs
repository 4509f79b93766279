using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DORLABEX.IDAPI.Interfaces;
using RenviRio;

namespace DORLABEX.IDAPI.Data
{
	using idapiStringDictionary = Dictionary<string, object>;
	using idapiStringDitionaryWithKeyObj = Dictionary<IIDAPIField, object>;

	public partial class IDAPIFields {

		/// <summary>
		/// Looks up a field by its registered name and returns null instead of throwing when the
		/// name is not in ourAllFieldsByName.
		/// </summary>
		private static IDAPIField tryGetField(string key) {
			if (ourAllFieldsByName.ContainsKey(key))
			{
				return ourAllFieldsByName[key];
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Tags the given field with the three raw rvmap keys that IsNONUSCMO inspects, so the
		/// field is linked to the same inputs that test reads.
		/// </summary>
		private static void AddNONUSCMOTags(IDAPIField field)
		  {
			field.AddTag("NONUSCMOs", "debt.cmoDetails.trancheNumber");
			field.AddTag("NONUSMBSs1", "debt.mbsDetails.agencyCode");
			field.AddTag("NONUSMBSs2", "debt.mbsDetails.unitNumber");
		  }

		/// <summary>
		/// Returns true only for asset type "4" or "5" whose identifying keys are present in rvmap
		/// but hold null. A missing key counts as false, so an absent key and a null value are
		/// treated differently.
		/// </summary>
		private static bool IsNONUSCMO(idapiStringDictionary rvmap)
		   {
				string apexAssetType = rvmap.ContainsKey("masterInformation.instrumentMaster.apexAssetType") ? rvmap["masterInformation.instrumentMaster.apexAssetType"] as string : null;
				// Any other asset type, or a missing or non-string asset type, can never match.
				if (apexAssetType == null || (apexAssetType != "4" && apexAssetType != "5"))  
				{
					return false;
				}
				if (apexAssetType == "4")
				{
					// For type "4", the tranche number key must exist with a null value:
					// {"debt.cmoDetails.trancheNumber": null} gives true, while a map without that
					// key gives false.
					return rvmap.ContainsKey("debt.cmoDetails.trancheNumber") && rvmap["debt.cmoDetails.trancheNumber"] == null;
				}
				else
				{
					// For type "5", both agencyCode and unitNumber must be present and both null;
					// if either has a value, the result is false.
					return rvmap.ContainsKey("debt.mbsDetails.agencyCode") && rvmap.ContainsKey("debt.mbsDetails.unitNumber") && rvmap["debt.mbsDetails.agencyCode"] == null && rvmap["debt.mbsDetails.unitNumber"] == null;
				}
		   }

		    /// <summary>
		    /// Finds a FIGI by trying several places in order and returning the first hit. For
		    /// null, "11" or "12" asset types it checks the market xref bloombergSymbology bbgid,
		    /// then the first pricingXref entry with bloombergGlobalId, then the same inside
		    /// instrumentXref. For any asset type it finally checks the flat
		    /// instrumentXref.bloombergSymbology list.
		    /// </summary>
		    private static object calculateFigi(idapiStringDitionaryWithKeyObj vmap, idapiStringDictionary rvmap)   
		   {
				string inputIdType = rvmap.ContainsKey("inputIdType") ? rvmap["inputIdType"] as string : null;
				// The comparison ignores case, so "ICEConnectSymbol" also returns null before any
				// lookup is made.
				if ("iceconnectsymbol".Equals(inputIdType, StringComparison.OrdinalIgnoreCase))
				{
					return null;
				}
				string apexAssetType = rvmap.ContainsKey("masterInformation.instrumentMaster.apexAssetType") ? rvmap["masterInformation.instrumentMaster.apexAssetType"] as string : null;
				// A missing asset type is only logged, not rejected; it then takes the same xref
				// search path as types "11" and "12".
				if (apexAssetType == null)
				{
					logger.warn("No asset type for " + (rvmap.ContainsKey("inputIdValue") ? rvmap["inputIdValue"] : "<null>"));
				}
				if (apexAssetType == null || apexAssetType == "12" || apexAssetType == "11")
				{
					idapiStringDictionary market = GetMarketWithKey(rvmap, "xref");
					if (market != null)
					{
						idapiStringDictionary xref = market.ContainsKey("xref") ? market["xref"] as idapiStringDictionary : null;
						if (xref != null && xref.TryGetValue("bloombergSymbology", out object objBloombergSymbology))
						{
							idapiStringDictionary bloombergSymbology = objBloombergSymbology as idapiStringDictionary;
							if (bloombergSymbology != null && bloombergSymbology.TryGetValue("bbgid", out object objFigi))
							{
								return objFigi;
							}
						}
						// The pricingXref and instrumentXref fallbacks sit inside the block for
						// the market found with an xref key, so they are reached only when
						// GetMarketWithKey returned a market for "xref".
						market = GetMarketWithKey(rvmap, "pricingXref");
						if (market != null)
						{
							ArrayList pricingXref = market.ContainsKey("pricingXref") ? market["pricingXref"] as ArrayList : null;
							if (pricingXref != null)
							{
								// The first entry that has the bloombergGlobalId key wins, even if
								// its value is null, which ends the search early with a null
								// result.
								foreach (idapiStringDictionary pricing in pricingXref)
								{
									if (pricing != null && pricing.ContainsKey("bloombergGlobalId"))
									{
										return pricing["bloombergGlobalId"];
									}
								}
							}
							market = GetMarketWithKey(rvmap, "instrumentXref");
							if (market != null)
							{
								idapiStringDictionary instrumentXref = market.ContainsKey("instrumentXref") ? market["instrumentXref"] as idapiStringDictionary : null;
								if (instrumentXref != null && instrumentXref.ContainsKey("pricingXref"))
								{
									ArrayList instrumentPricingXref = instrumentXref["pricingXref"] as ArrayList;
									if (instrumentPricingXref != null)
									{
										foreach (idapiStringDictionary instrumentPricing in instrumentPricingXref)
										{
											if (instrumentPricing != null && instrumentPricing.ContainsKey("bloombergGlobalId"))
											{
												return instrumentPricing["bloombergGlobalId"];
											}
										}
									}
								}
							}
						}
					}
				}
				// This is the last resort for every asset type and the only source for types other
				// than null, "11" and "12". Only the first list element is examined, and an empty
				// list returns null.
				if (rvmap.TryGetValue("masterInformation.instrumentXref.bloombergSymbology", out object objSymbology) && objSymbology != null)
				{
					if ((objSymbology as ArrayList).Count == 0 || !((objSymbology as ArrayList)[0] as idapiStringDictionary).TryGetValue("bbgid", out object figi))
					{
						return null;
					}
					return figi;
				}
				return null;
		   }

		/// <summary>
		/// Returns the bond currency code for asset types "1", "2" and "6", or for instruments
		/// IsNONUSCMO accepts; any other type returns null without reading debt.bondCurrency.
		/// </summary>
		private static object calculateIssueAmountCurrencyISO(idapiStringDitionaryWithKeyObj vmap, idapiStringDictionary rvmap) 
		   {
			   string apexAssetType = rvmap.ContainsKey("masterInformation.instrumentMaster.apexAssetType") ? rvmap["masterInformation.instrumentMaster.apexAssetType"] as string : null;
			   if (apexAssetType == null)
			   {
				   return null;
			   }
			   if (apexAssetType != "1" && apexAssetType != "2" && apexAssetType != "6" && !IsNONUSCMO(rvmap))
			   {
				   return null;
			   }
			   if (!rvmap.TryGetValue("debt.bondCurrency", out object objBondCurrency) || objBondCurrency == null)
			   {
				   return null;
			   }
			   ArrayList bondCurrency = objBondCurrency as ArrayList;
			   // Scans the entries in list order and returns the first non-empty code whose type
			   // is "4" or "12". For example, [{code "USD", type "1"}, {code "EUR", type "4"}]
			   // gives "EUR".
			   foreach (idapiStringDictionary currency in bondCurrency)
			   {
				   if (currency != null && currency.ContainsKey("currencyCode"))
				   {
					   string currencyCode = currency["currencyCode"] as string;
					   if (!string.IsNullOrEmpty(currencyCode) && currency.ContainsKey("currencyType"))
					   {
						   // currencyType is compared as a string, so a numeric 4 stored in the
						   // map would not match.
						   if (currency["currencyType"] as string == "4" || currency["currencyType"] as string == "12")
						   {
							   return currencyCode;
						   }
					   }
				   }
			   }
			   return null;
		   }

		/// <summary>
		/// Maps the ISO code through the "currency" tag table; a null ISO result skips the mapping
		/// and returns null.
		/// </summary>
		private static object calculateIssueAmountCurrency(idapiStringDitionaryWithKeyObj vmap, idapiStringDictionary rvmap)
		   {
				Object currencyISO = calculateIssueAmountCurrencyISO(vmap, rvmap);
				if (currencyISO != null)
				{
					return GetMappedValueForTag("currency", currencyISO as string, null);
				}
				return null;
		   }

		/// <summary>
		/// Reads only vmap, so the "Payment in kind (PIK) Indicator" and "Asset Type" fields must
		/// already have been computed. Indexing ourAllFieldsByName directly requires both names to
		/// be registered.
		/// </summary>
		private static object calculatePikFlag(idapiStringDitionaryWithKeyObj vmap)
		  {
				IDAPIField pikField = ourAllFieldsByName["Payment in kind (PIK) Indicator"];
				IDAPIField assetTypeField = ourAllFieldsByName["Asset Type"];
				if (!vmap.ContainsKey(pikField) || !vmap.ContainsKey(assetTypeField))
				{
					return null;
				}

				object pikValue = vmap[pikField];
				// Only the exact, case-sensitive "Bank Loan" asset type yields a PIK value; every
				// other type returns null even when a PIK value exists.
				if (vmap[assetTypeField] as string != "Bank Loan")
				{
					return null;
				}
				// A bool value is passed through unchanged; strings are parsed instead.
				if (pikValue is bool)
				{
					return pikValue;
				}
				// The parse ignores case, so "TRUE" gives true and "False" gives false. Any other
				// text, such as "yes", and any other value type give null.
				if (pikValue is string && !string.IsNullOrWhiteSpace(pikValue as string))
				{
					string pikText = (pikValue as string).ToLowerInvariant();
					if (pikText == "false")
					{
						return false;
					}
					if (pikText == "true")
					{
						return true;
					}
					return null;
				}
				return null;
		  }

		/// <summary>
		/// For types "4" and "5", firstPaymentDate is preferred and firstCouponDate is used only
		/// when the first is missing or not a string. All other types read firstCouponDate alone,
		/// and the chosen string goes through toDateTimeValue.
		/// </summary>
		private static object calculateFirstPaymentDate(idapiStringDitionaryWithKeyObj vmap, idapiStringDictionary rvmap)
		  {
			string apexAssetType = rvmap.ContainsKey("masterInformation.instrumentMaster.apexAssetType") ? rvmap["masterInformation.instrumentMaster.apexAssetType"] as string : null;
			if (apexAssetType == null)
			{
				return null;
			}
			string value;
			if (apexAssetType == "4" || apexAssetType == "5")
			{
				value = rvmap.ContainsKey("debt.fixedIncome.firstPaymentDate") ? rvmap["debt.fixedIncome.firstPaymentDate"] as string : null;
				if (value == null)
				{
					value = rvmap.ContainsKey("debt.fixedIncome.firstCouponDate") ? rvmap["debt.fixedIncome.firstCouponDate"] as string : null;
				}
			}
			else
			{
				value = rvmap.ContainsKey("debt.fixedIncome.firstCouponDate") ? rvmap["debt.fixedIncome.firstCouponDate"] as string : null;
			}
			return toDateTimeValue(value);
		  }

		/// <summary>
		/// Type "5", unless IsNONUSCMO accepts it, uses mbsDetails.mirrorIssueDate and falls back
		/// to instrumentMaster.issueDate when that is null or empty. Every other type, including a
		/// type "5" that IsNONUSCMO accepts, reads fixedIncome.accrualDate.
		/// </summary>
		private static object calculateAccrualDate(idapiStringDitionaryWithKeyObj vmap, idapiStringDictionary rvmap)
		  {
			string apexAssetType = rvmap.ContainsKey("masterInformation.instrumentMaster.apexAssetType") ? rvmap["masterInformation.instrumentMaster.apexAssetType"] as string : null;
			if (apexAssetType == null) {
				return null;
			}
			string value = null;
			if(apexAssetType == "5" && !IsNONUSCMO(rvmap)) {
				value = rvmap.ContainsKey("debt.mbsDetails.mirrorIssueDate") ? rvmap["debt.mbsDetails.mirrorIssueDate"] as string : null;
				if (string.IsNullOrEmpty(value)) {
					value = rvmap.ContainsKey("masterInformation.instrumentMaster.issueDate") ? rvmap["masterInformation.instrumentMaster.issueDate"] as string : null;
				}
			} else {
				if (rvmap.ContainsKey("debt.fixedIncome.accrualDate")) {
					value = rvmap["debt.fixedIncome.accrualDate"] as string;
				}
			}
			return toDateTimeValue(value);
		  }

		/// <summary>
		/// Returns "True" or "False" as strings. The one exception is null, for a missing asset
		/// type or for types "4" and "5" that IsNONUSCMO does not accept.
		/// </summary>
		private static object calculateCondSpecRedemptionFlag(idapiStringDitionaryWithKeyObj vmap, idapiStringDictionary rvmap)
		   {
				string apexAssetType = rvmap.ContainsKey("masterInformation.instrumentMaster.apexAssetType") ? rvmap["masterInformation.instrumentMaster.apexAssetType"] as string : null;
				if (apexAssetType == null)
				{
					return null;
				}
				// For type "3", any call-detail entry holding a non-"0" optional or mandatory
				// redemption code makes the flag "True". A missing or empty callDetails list gives
				// "False".
				if (apexAssetType == "3")
				{
					ArrayList data = rvmap.ContainsKey("debt.callDetails") ? rvmap["debt.callDetails"] as ArrayList : null;
					if (data == null || data.Count == 0)
					{
						return "False";
					}
					// Each entry is checked for optional codes first and mandatory codes second.
					// The method returns on the first qualifying code across all entries.
					foreach (idapiStringDictionary map in data)
					{
						if(map.ContainsKey("optionalRedemptionCode"))
						{
							ArrayList optionalCodeList = map["optionalRedemptionCode"] as ArrayList;
							if (optionalCodeList != null && optionalCodeList.Count > 0)
							{
								foreach (idapiStringDictionary optionalCode in optionalCodeList)
								{
									if (optionalCode.ContainsKey("optionalRedemptionCode"))
									{
										string optRedVal = optionalCode["optionalRedemptionCode"] as string;
										// A null code and "0" both count as no redemption;
										// anything else, such as "2", counts as one.
										if (optRedVal != null && optRedVal != "0")
										{
											return "True";
										}
									}
								}
							}
						}
						if(map.ContainsKey("mandatoryRedemptionCode"))
						{
							ArrayList mandatoryCodeList = map["mandatoryRedemptionCode"] as ArrayList;
							if (mandatoryCodeList != null && mandatoryCodeList.Count > 0)
							{
								foreach (idapiStringDictionary mandatoryCode in mandatoryCodeList)
								{
									if (mandatoryCode.ContainsKey("mandatoryRedemptionCode"))
									{
										string varRedVal = mandatoryCode["mandatoryRedemptionCode"] as string;
										if (varRedVal != null && varRedVal != "0")
										{
											return "True";
										}
									}
								}
							}
						}
					}
					return "False";
				}
				else if (apexAssetType == "1" || IsNONUSCMO(rvmap))
				{
					// For type "1" or IsNONUSCMO instruments, the flag is "True" when any
					// call-detail entry has callType "1". Otherwise it is "False", including for
					// an empty list.
					ArrayList list = rvmap.ContainsKey("debt.callDetails") ? rvmap["debt.callDetails"] as ArrayList : null;
					if (list == null || list.Count == 0)
					{
						return "False";
					}
					foreach (idapiStringDictionary map in list)
					{
						if (map.ContainsKey("callType") && (map["callType"] as string == "1"))
						{
							return "True";
						}
					}
					return "False";
				}
				else if (apexAssetType == "4" || apexAssetType == "5") 
				{
					// Types "4" and "5" reach here only when IsNONUSCMO rejected them, and for
					// those the flag is left null.
					return null;
				}
				// Any remaining asset type, for example "2", defaults to "False".
				return "False";
		   }

		private static object calculateOriginalDealAmount(idapiStringDitionaryWithKeyObj vmap, idapiStringDictionary rvmap)
		   {
				string apexAssetType = rvmap.ContainsKey("masterInformation.instrumentMaster.apexAssetType") ? rvmap["masterInformation.instrumentMaster.apexAssetType"] as string : null;
				if (apexAssetType == null)
				{
					return null;
				}
				if (apexAssetType == "3")
				{
					object value = rvmap.ContainsKey("debt.fixedIncome.issueAmount") ? rvmap["debt.fixedIncome.issueAmount"] : null;
					if (value == null)
					{
						return null;
					}
					return toDoubleValue(value);
				}
				object originalDealAmount = rvmap.ContainsKey("debt.cmoDetails.originalDealAmount") ? rvmap["debt.cmoDetails.originalDealAmount"] : null;
				if (originalDealAmount == null)
				{
					return null;
				}
				return toDoubleValue(originalDealAmount);
		   }

		/// <summary>
		/// Only the first call-detail entry is examined in both branches. Type "3" reads its
		/// makeWholeCall bool, and type "1" or IsNONUSCMO instruments check whether
		/// callPaymentBasisType is "3".
		/// </summary>
		private static object calculateWholeCallFlag(idapiStringDitionaryWithKeyObj vmap, idapiStringDictionary rvmap)
		   {
				string apexAssetType = rvmap.ContainsKey("masterInformation.instrumentMaster.apexAssetType") ? rvmap["masterInformation.instrumentMaster.apexAssetType"] as string : null;
				if (apexAssetType == null)
				{
					return null;
				}
				// When the debt.callDetails key is absent, neither branch returns. Control falls
				// to the final checks, which give null for "4"/"5" and "False" otherwise.
				if (apexAssetType == "3")
				{
					if (rvmap.ContainsKey("debt.callDetails"))
					{
						ArrayList callDatails = rvmap["debt.callDetails"] as ArrayList;
						if (callDatails == null || callDatails.Count < 1)
						{
							return "False";
						}
						idapiStringDictionary map = callDatails[0] as idapiStringDictionary;
						if (map == null || !map.ContainsKey("makeWholeCall"))
						{
							return "False";
						}
						object makeWholeOption = map["makeWholeCall"];
						if (makeWholeOption is bool)
						{
							// Only a real bool is honoured; a string "true" falls through to
							// "False".
							return (bool)makeWholeOption ? "True" : "False";
						}
						return "False";
					}	
				}
				else if (apexAssetType == "1" || IsNONUSCMO(rvmap))
				{
					if (rvmap.ContainsKey("debt.callDetails"))
					{
						ArrayList list = rvmap["debt.callDetails"] as ArrayList;
						if (list == null || list.Count < 1)
						{
							return "False";
						}
						idapiStringDictionary map = list[0] as idapiStringDictionary;
						if (map == null || !map.ContainsKey("callPaymentBasisType"))
						{
							return "False";
						}
						if (!(map["callPaymentBasisType"] as string == "3"))
						{
							return  "False";
						}
						return "True";
					}
				}
				// This point is reached for types outside "1"/"3"/IsNONUSCMO and for those types
				// when callDetails is missing. So a type "4" accepted by IsNONUSCMO without
				// callDetails returns null here.
				if (apexAssetType == "4" || apexAssetType == "5")
				{
					return null;
				}
				return "False";
		   }

		/// <summary>
		/// Walks the market list and uses the first entry whose primaryMarketInd is a true bool and
		/// which has an xref map. sedol is preferred over idii. A primary entry whose xref has
		/// neither key does not stop the loop, so a later primary entry can still supply a value.
		/// </summary>
		private static object calculatePrimarySedol(ArrayList container)
		  {
				if (container == null || container.Count < 1)
				{
					return null;
				}
				foreach (idapiStringDictionary map in container)
				{
					if (map != null && map.ContainsKey("primaryMarketInd"))
					{
						if (map["primaryMarketInd"] != null && map["primaryMarketInd"] is bool && (bool)map["primaryMarketInd"] && map.ContainsKey("xref"))
						{
							idapiStringDictionary xref = map["xref"] as idapiStringDictionary;
							if (xref != null)
							{
								if (xref.ContainsKey("sedol"))
								{
									return xref["sedol"];
								}
								if (xref.ContainsKey("idii"))
								{
									return xref["idii"];
								}
							}
						}
					}
				}
				return null;
		  }

		/// <summary>
		/// Type "3" returns the first call entry that has nextCallDate. For other types, the list
		/// passes through FilterObjects with the callType/"2" and callPaymentBasisType/"3" pairs,
		/// and the date comes from the surviving entries.
		/// </summary>
		private static object calculateNextCallDate(idapiStringDitionaryWithKeyObj vmap, idapiStringDictionary rvmap)
		   {
				string apexAssetType = rvmap.ContainsKey("masterInformation.instrumentMaster.apexAssetType") ? rvmap["masterInformation.instrumentMaster.apexAssetType"] as string : null;
				if (apexAssetType == null)
				{
					return null;
				}
				if (!rvmap.TryGetValue("debt.callDetails", out object objCallDetails) || objCallDetails == null)
				{
					return null;
				}
				// The raw callDetails value is cast to ArrayList here and in the filter call
				// below, so a non-list value is not handled like a missing one.
				if (apexAssetType == "3")
				{
					foreach (idapiStringDictionary map in objCallDetails as ArrayList)
					{
						if (map != null && map.ContainsKey("nextCallDate"))
						{
							return toDateTimeValue(map["nextCallDate"]);
						}
					}
					return null;
				}
				ArrayList nonSpecialTemporayCalls = FilterObjects(objCallDetails as ArrayList, "callType", "2", "callPaymentBasisType", "3");
				if (nonSpecialTemporayCalls == null || nonSpecialTemporayCalls.Count == 0)
				{
					return null;
				}
				// A single surviving entry is used directly. If it lacks nextCallDate, control
				// still falls through to the nearest-date search over that one-element list.
				if (nonSpecialTemporayCalls.Count == 1)
				{
					idapiStringDictionary map = nonSpecialTemporayCalls[0] as idapiStringDictionary;
					if (map != null && map.ContainsKey("nextCallDate"))
					{
						return toDateTimeValue(map["nextCallDate"]);
					}
				}
				// With several survivors, the entry is chosen by
				// FindObjectWithNearestFutureDateOrMaxDate on nextCallDate, and its date is
				// converted through toDateTimeValue.
				idapiStringDictionary nearestFutureNextCallDate = FindObjectWithNearestFutureDateOrMaxDate(nonSpecialTemporayCalls, "nextCallDate");
				if (nearestFutureNextCallDate != null && nearestFutureNextCallDate.ContainsKey("nextCallDate"))
				{
					return toDateTimeValue(nearestFutureNextCallDate["nextCallDate"]);
				}
				return null;
		   }
		
		private static object calculateNextCallPrice(idapiStringDitionaryWithKeyObj vmap, idapiStringDictionary rvmap)
		   {
				string apexAssetType = rvmap.ContainsKey("masterInformation.instrumentMaster.apexAssetType") ? rvmap["masterInformation.instrumentMaster.apexAssetType"] as string : null;
				if (apexAssetType == null)
				{
					return null;
				}
				if (!rvmap.TryGetValue("debt.callDetails", out object objCallDetails) || objCallDetails == null)
				{
					return null;
				}
				if (apexAssetType == "3")
				{
					foreach (idapiStringDictionary map in objCallDetails as ArrayList)
					{
						if (map.ContainsKey("nextCallPrice"))
						{
							return map["nextCallPrice"];
						}
					}
					return null;
				}
				ArrayList nonSpecialTemporayCalls = FilterObjects(objCallDetails as ArrayList, "callType", "2", "callPaymentBasisType", "3");
				if (nonSpecialTemporayCalls == null || nonSpecialTemporayCalls.Count == 0)
				{
					return null;
				}
				if (nonSpecialTemporayCalls.Count == 1)
				{
					idapiStringDictionary map = nonSpecialTemporayCalls[0] as idapiStringDictionary;
					if (map != null && map.ContainsKey("nextCallPrice"))
					{
						return map["nextCallPrice"];
					}
				}
				idapiStringDictionary nearestFutureNextCallDate = FindObjectWithNearestFutureDateOrMaxDate(nonSpecialTemporayCalls, "nextCallDate");
				if (nearestFutureNextCallDate != null && nearestFutureNextCallDate.ContainsKey("nextCallPrice"))
				{
					return nearestFutureNextCallDate["nextCallPrice"];
				}
				return null;
		   }

		/// <summary>
		/// Gathers candidate put dates, sorts them, and returns the earliest one on or after
		/// today's local date. If all dates are past, it returns the latest. Only values that
		/// toDateTimeValue turns into DateTime are kept.
		/// </summary>
		private static object calculateNextPutDate(idapiStringDitionaryWithKeyObj vmap, idapiStringDictionary rvmap)
		   {
				string apexAssetType = rvmap.ContainsKey("masterInformation.instrumentMaster.apexAssetType") ? rvmap["masterInformation.instrumentMaster.apexAssetType"] as string : null;
				if (apexAssetType == null)
				{
					return null;
				}
				if (!rvmap.ContainsKey("debt.putDetails") || rvmap["debt.putDetails"] == null)
				{
					return null;
				}
				// Type "3" accepts every entry with nextPutDate. Other types need
				// conditionalPutType and putPaymentBasisType present and then filter on their
				// values.
				bool floater = apexAssetType == "3";
				List<DateTime> validPutDates = new List<DateTime>();
				foreach (idapiStringDictionary map in rvmap["debt.putDetails"] as ArrayList)
				{
					if (map != null && map.ContainsKey("nextPutDate"))
					{
						if (floater || (map.ContainsKey("conditionalPutType") && map.ContainsKey("putPaymentBasisType")))
						{
							// Because ?: binds loosest, the test reads as floater ||
							// (conditionalPutType == "1" && putPaymentBasisType != "3"). A failing
							// entry passes null into toDateTimeValue, and that result is dropped
							// by the DateTime check.
							object nextPutdate = toDateTimeValue(floater || map["conditionalPutType"] as string == "1" && map["putPaymentBasisType"] as string != "3" ? map["nextPutDate"] as string : null);
							if (nextPutdate is DateTime)
							{
								validPutDates.Add((DateTime)nextPutdate);
							}
						}
					}
				}
				if (validPutDates.Count == 0)
				{
					return null;
				}
				if (validPutDates.Count == 1)
				{
					return validPutDates[0];
				}
				// For example, with the dates 2020-01-01, 2030-06-01 and 2031-01-01, and a date in
				// between as today, sorting and scanning returns 2030-06-01. The list must be
				// sorted first, or an earlier future date could be skipped.
				validPutDates.Sort();
				foreach (DateTime date in validPutDates)
				{
					if (date >= DateTime.Now.Date) {
						return date;
					}
				}
				// No date is on or after today, so the newest past put date is returned.
				return validPutDates.Last();
		   }

		private static object calculateIssueAmount(idapiStringDitionaryWithKeyObj vmap, idapiStringDictionary rvmap)
		   {
				string apexAssetType = rvmap.ContainsKey("masterInformation.instrumentMaster.apexAssetType") ? rvmap["masterInformation.instrumentMaster.apexAssetType"] as string : null;
				if (apexAssetType == null)
				{
					return null;
				}
				object valueVar = null;
				if (apexAssetType == "5")
				{
					// For type "5", a missing "original" key returns null at once, so the
					// issueAmount fallback below applies only when the key exists but is not a
					// list.
					if (!rvmap.ContainsKey("debt.mbsStatistics.original")) 
					{
						return null;
					}
					ArrayList original = rvmap["debt.mbsStatistics.original"] as ArrayList;
					if (original == null && rvmap.ContainsKey("debt.fixedIncome.issueAmount"))
					{
						return toDoubleValue(rvmap["debt.fixedIncome.issueAmount"]);
					}
					// An empty list or a non-dictionary first element is treated like no data and
					// returns null.
					idapiStringDictionary originalList = original == null || original.Count == 0 ? null : original[0] as idapiStringDictionary;
					if(originalList == null)
					{
						return null;
					}
					if(!originalList.ContainsKey("balance"))
					{
						return null;
					}
					valueVar = originalList["balance"];
				}
				else if (apexAssetType == "3") {
					if (!rvmap.ContainsKey("debt.fixedIncome.origPrincipalAmount"))
					{
						return null;
					}
					valueVar = rvmap["debt.fixedIncome.origPrincipalAmount"];
				} 
				else
				{
					if (!rvmap.ContainsKey("debt.fixedIncome.issueAmount")) 
					{
						return null;
					}
					valueVar = rvmap["debt.fixedIncome.issueAmount"];
				}
				return toDoubleValue(valueVar);
		   }

		private static object calculateIssuePrice(idapiStringDitionaryWithKeyObj vmap, idapiStringDictionary rvmap)
		  {
				string apexAssetType = rvmap.ContainsKey("masterInformation.instrumentMaster.apexAssetType") ? rvmap["masterInformation.instrumentMaster.apexAssetType"] as string : null;
				if (apexAssetType == null) {
					return null;
				}
				object valueVar = null;
				if (apexAssetType == "3" || apexAssetType == "8")
				{
					if (!rvmap.ContainsKey("masterInformation.instrumentMaster.issuePrice"))
					{
						return null;
					}
					valueVar = rvmap["masterInformation.instrumentMaster.issuePrice"];
				}
				else
				{
					if (!rvmap.ContainsKey("masterInformation.instrumentMaster.issuePricePct"))
					{
						return null;
					}
					valueVar = rvmap["masterInformation.instrumentMaster.issuePricePct"];
				}
				return toDoubleValue(valueVar);
		  }

		/// <summary>
		/// Uses the last entry of the payment schedule as the current one. Type "1", an empty
		/// schedule, a missing paymentAmount or a null amount each give null.
		/// </summary>
		private static object calculatePaymentAmount(idapiStringDitionaryWithKeyObj vmap, idapiStringDictionary rvmap)
		  {
				string apexAssetType = rvmap.ContainsKey("masterInformation.instrumentMaster.apexAssetType") ? rvmap["masterInformation.instrumentMaster.apexAssetType"] as string : null;
				if (apexAssetType == null) { 
					return null;
				}
				if (apexAssetType == "1") {
					return null;
				}
				ArrayList schedule = rvmap.ContainsKey("debt.paymentSchedule") ? rvmap["debt.paymentSchedule"] as ArrayList : null;
				if (schedule == null || schedule.Count == 0) {
					return null;
				}
				idapiStringDictionary lastPayment = schedule[schedule.Count - 1] as idapiStringDictionary;
				if (lastPayment == null || !lastPayment.ContainsKey("paymentAmount")) {
					return null;
				}
				object paymentAmount = lastPayment["paymentAmount"];
				if (paymentAmount != null) {
					return toDoubleValue(paymentAmount);
				}
				return null;
		  }

		/// <summary>
		/// Follows the same last-schedule-entry rule as calculatePaymentAmount but reads
		/// poolFactor; the local variable name is reused from that method.
		/// </summary>
		private static object calculatePoolFactor(idapiStringDitionaryWithKeyObj vmap, idapiStringDictionary rvmap)
		  {
				string apexAssetType = rvmap.ContainsKey("masterInformation.instrumentMaster.apexAssetType") ? rvmap["masterInformation.instrumentMaster.apexAssetType"] as string : null;
				if (apexAssetType == null) {
					return null;
				}
				if (apexAssetType == "1") {
					return null;
				}
				ArrayList schedule = rvmap.ContainsKey("debt.paymentSchedule") ? rvmap["debt.paymentSchedule"] as ArrayList : null;
				if (schedule == null || schedule.Count == 0) {
					return null;
				}
				idapiStringDictionary lastPayment = schedule[schedule.Count - 1] as idapiStringDictionary;
				if (lastPayment == null || !lastPayment.ContainsKey("poolFactor")) {
					return null;
				}
				object paymentAmount = lastPayment["poolFactor"];
				if (paymentAmount != null) {
					return toDoubleValue(paymentAmount);
				}
				return null;
		  }

		/// <summary>
		/// Tries three sources in order: the last mbsStatistics monthly record, the first
		/// cmoStatistics monthly record, then the last payment schedule entry's accruedFromDate.
		/// The monthly sources apply to every asset type; type "1" skips only the schedule. A
		/// monthly date that does not convert to DateTime moves on to the next source rather than
		/// returning.
		/// </summary>
		private static object calculateBeginAccrualDate(idapiStringDitionaryWithKeyObj vmap, idapiStringDictionary rvmap)
		  {
				string apexAssetType = rvmap.ContainsKey("masterInformation.instrumentMaster.apexAssetType") ? rvmap["masterInformation.instrumentMaster.apexAssetType"] as string : null;
				if (apexAssetType == null) {
					return null;
				};
				if (rvmap.ContainsKey("debt.mbsStatistics.monthly")) {
					ArrayList monthly = rvmap["debt.mbsStatistics.monthly"] as ArrayList;
					if (monthly != null && monthly.Count > 0) {
						idapiStringDictionary latestRecord = monthly[monthly.Count - 1] as idapiStringDictionary;
						if (latestRecord != null && latestRecord.ContainsKey("beginAccrualDate")) {
							// The value is stringified before conversion, so a stored DateTime or
							// other object goes through its ToString form.
							object value = toDateTimeValue(latestRecord["beginAccrualDate"].ToString());
							if (value is DateTime) {
								return value;
							}
						}
					}
				}
				if (rvmap.ContainsKey("debt.cmoStatistics.monthly"))
				{
					ArrayList monthly = rvmap["debt.cmoStatistics.monthly"] as ArrayList;
					if (monthly != null && monthly.Count > 0)
					{
						// The CMO statistics list is read from index 0, while the MBS list above
						// is read from its last index.
						idapiStringDictionary latestRecord = monthly[0] as
							idapiStringDictionary;
						if (latestRecord != null && latestRecord.ContainsKey("beginAccrualDate"))
						{
							object value = toDateTimeValue(latestRecord["beginAccrualDate"].ToString());
							if (value is DateTime)
							{
								return value;
							}
						}
					}
				}
				if (apexAssetType == "1")
				{
					return null;
				}
				ArrayList schedule = rvmap.ContainsKey("debt.paymentSchedule") ? rvmap["debt.paymentSchedule"] as ArrayList : null;
				if (schedule == null || schedule.Count == 0) {
					return null;
				}
				idapiStringDictionary lastPayment = schedule[schedule.Count - 1] as idapiStringDictionary;
				if (lastPayment == null || !lastPayment.ContainsKey("accruedFromDate")) {
					return null;
				}
				// The schedule result is returned as toDateTimeValue gives it, without the
				// DateTime check used for the monthly sources.
				return toDateTimeValue(lastPayment["accruedFromDate"].ToString());
		  }

		/// <summary>
		/// Mirrors calculateBeginAccrualDate with the same source order and the same index choices,
		/// reading endAccrualDate from the monthly records and accruedToDate from the schedule.
		/// </summary>
		private static object calculateEndAccrualDate(idapiStringDitionaryWithKeyObj vmap, idapiStringDictionary rvmap)
		  {
				string apexAssetType = rvmap.ContainsKey("masterInformation.instrumentMaster.apexAssetType") ? rvmap["masterInformation.instrumentMaster.apexAssetType"] as string : null;
				if (apexAssetType == null) { 
					return null;
				};
				if (rvmap.ContainsKey("debt.mbsStatistics.monthly")) {
					ArrayList monthly = rvmap["debt.mbsStatistics.monthly"] as ArrayList;
					if (monthly != null && monthly.Count > 0) {
						idapiStringDictionary latestRecord = monthly[monthly.Count - 1] as idapiStringDictionary;
						if (latestRecord != null && latestRecord.ContainsKey("endAccrualDate")) {
							object value = toDateTimeValue(latestRecord["endAccrualDate"].ToString());
							if (value is DateTime) {
								return value;
							}
						}
					}
				}
				if (rvmap.ContainsKey("debt.cmoStatistics.monthly"))
				{
					ArrayList monthly = rvmap["debt.cmoStatistics.monthly"] as ArrayList;
					if (monthly != null && monthly.Count > 0)
					{
						idapiStringDictionary latestRecord = monthly[0] as
							idapiStringDictionary;
						if (latestRecord != null && latestRecord.ContainsKey("endAccrualDate"))
						{
							object value = toDateTimeValue(latestRecord["endAccrualDate"].ToString());
							if (value is DateTime)
							{
								return value;
							}
						}
					}
				}
				if (apexAssetType == "1")
				{
					return null;
				}
				ArrayList schedule = rvmap.ContainsKey("debt.paymentSchedule") ? rvmap["debt.paymentSchedule"] as ArrayList : null;
				if (schedule == null || schedule.Count == 0) {
					return null;
				}
				idapiStringDictionary lastPayment = schedule[schedule.Count - 1] as idapiStringDictionary;
				if (lastPayment == null || !lastPayment.ContainsKey("accruedToDate")) {
					return null;
				}
				return toDateTimeValue(lastPayment["accruedToDate"].ToString());
		  }

		/// <summary>
		/// Only types "4" and "5" get a payment date. The sources are tried in order: the last MBS
		/// monthly record's currentPaymentDate, the first CMO monthly record's paymentDate, then
		/// the last schedule entry's paymentDate.
		/// </summary>
		private static object calculatePaymentDate(idapiStringDitionaryWithKeyObj vmap, idapiStringDictionary rvmap)
		  {
				string apexAssetType = rvmap.ContainsKey("masterInformation.instrumentMaster.apexAssetType") ? rvmap["masterInformation.instrumentMaster.apexAssetType"] as string : null;
				if (apexAssetType == null) {
					return null;
				}
				if (!(apexAssetType == "4" || apexAssetType == "5")) {
					return null;
				}
				if (rvmap.ContainsKey("debt.mbsStatistics.monthly")) {
					ArrayList monthly = rvmap["debt.mbsStatistics.monthly"] as ArrayList;
					if (monthly != null && monthly.Count > 0) {
						idapiStringDictionary latestRecord = monthly[monthly.Count - 1] as idapiStringDictionary;
						if (latestRecord != null && latestRecord.ContainsKey("currentPaymentDate")) {
							object value = toDateTimeValue(latestRecord["currentPaymentDate"].ToString());
							if (value is DateTime) {
								return value;
							}
						}
					}
				}
				// The CMO monthly record is read under "paymentDate", not the "currentPaymentDate"
				// key used for the MBS records.
				if (rvmap.ContainsKey("debt.cmoStatistics.monthly"))
				{
					ArrayList monthly = rvmap["debt.cmoStatistics.monthly"] as ArrayList;
					if (monthly != null && monthly.Count > 0)
					{
						idapiStringDictionary latestRecord = monthly[0] as
							idapiStringDictionary;
						if (latestRecord != null && latestRecord.ContainsKey("paymentDate"))
						{
							object value = toDateTimeValue(latestRecord["paymentDate"].ToString());
							if (value is DateTime)
							{
								return value;
							}
						}
					}
				}
				ArrayList schedule = rvmap.ContainsKey("debt.paymentSchedule") ? rvmap["debt.paymentSchedule"] as ArrayList : null;
				if (schedule == null || schedule.Count == 0) {
					return null;
				}
				idapiStringDictionary lastPayment = schedule[schedule.Count - 1] as idapiStringDictionary;
				if (lastPayment == null || !lastPayment.ContainsKey("paymentDate")) {
					return null;
				}
				return toDateTimeValue(lastPayment["paymentDate"].ToString());
		  }
	}
}
