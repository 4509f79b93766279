/*
 * Builds the descriptor lists of time-series fields that the kit offers for charts, ticks and
 * daily IDAPI data. BuildTimeSeriesFieldInfos fills several lists from the historic record
 * definitions, adds the flex and CQ lists, and indexes the result by name.
 * GetTickFieldsListForSymbol chooses tick fields for one symbol. CQ-prefixed symbols take their
 * own path; other symbols use their flex-dictionary exchange's field tree, flattened and mapped to
 * standard fields, with a fixed fallback set. The IDAPI methods turn a resolved symbol's asset
 * type code into dataset names and query daily fields for each one. ResolveCQDatasets hands CQ
 * dataset lookup to a resolver, or reports an empty result at once.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Net.Http;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Web;
using DalleZo.Avalanche;
using System.Xml.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows;

using DalleZo.Avalanche.KitSupport;
using System.Xml.XPath;
using DalleZo.Avalanche.Charts;

using System.Configuration; // needs reference to System.Configuration
using com.dallezo.jmaf.charts;
using DORLABEX.Base.TimeSeries;
using CU.ShMem;
using System.Collections.Concurrent;
using LanriLia;
using System.Security.Cryptography;
using CommonUtility;
using DORLABEX.Base;
using System.Reflection.Emit;
using DORLABEX.IDAPI.Interfaces;
using DalleZo.Avalanche.TimeSeriesSuite;
using DalleZo.Avalanche.RecordSuite;
using DalleZo.Avalanche.HistoricRecord;
using DalleZo.Avalanche.Forex;
using DalleZo.Avalanche.MarketDepth;

using DalleZo.Avalanche.TimeSeriesSuite;
using EvbeRix;
using DalleZo.Utility;
using com.dallezo.jmafkit.marketcenter;
using com.dallezo.jmaf;
using com.dallezo.jmafkit.marketcenter.flexdatadictionary;
using com.dallezo.jmafkit.marketcenter.liberator;
using CU.Core;

using TimeSeriesField = DalleZo.Avalanche.TimeSeriesSuite.TimeSeriesField;
using StandardFields = DalleZo.Avalanche.TimeSeriesSuite.StandardFields;
using Aggregation = DalleZo.Avalanche.TimeSeriesSuite.Aggregation;
using JmafTimeSeriesField = com.dallezo.jmaf.charts.TimeSeriesField;
using JmafStandardFields = com.dallezo.jmaf.charts.StandardFields;
using JmafAggregation = com.dallezo.jmaf.charts.Aggregation;

namespace EvbeRix 
{
	public partial class ELJKit : Kit, IDisposable, RecordFacet, SymbolInfoFacet, TimeSeriesFacet, IConnectionStatus, IOptionChainFacet, TimeAndSalesFacet, IFuturesChainFacet, ForexAndUnitConversionFacet, MarketDepthFacet,
		AdditionalTimeAndSalesProvider, ISymbolsListFacet, InterestRatesFacet
	{
#region Public Methods
		/// <summary>
		/// Rebuilds every field-info list from scratch, so calling it again replaces rather than
		/// appends. myFlexTSFieldInfos and myCQTSFieldInfos must already be non-null, because
		/// List.AddRange throws on null. The bid/ask, bid-ask time and last time lists are always
		/// created but stay empty unless myIsConnectFlex is set.
		/// </summary>
		private void BuildTimeSeriesFieldInfos()
		{
			myAllTSFieldInfos = new List<ELJTSFieldInfo>();
			// Fields whose RtdName is blank or whitespace are skipped here and in every loop
			// below, so only fields with an RTD name become choices.
			foreach (RecordField field in HistoricRTDRecord.GetDefinedFields())
			{
				if (field.RtdName.Trim().Length > 0)
				{
					// Bar time and date get fixed types (DateTime and Date) instead of
					// field.FieldType, and both of their boolean flags are false even where other
					// fields would set them.
					if (field == StandardRecordFields.BAR_TIME)
					{
						myAllTSFieldInfos.Add(new ELJTSFieldInfo(field.Name, field.Caption, field.Description, typeof(DateTime), 
							null, field.Name, "$IDXDP$", null, false, false, "IDWM", "", false, "", ""));
					}
					else if (field == StandardRecordFields.DATE)
					{
						myAllTSFieldInfos.Add(new ELJTSFieldInfo(field.Name, field.Caption, field.Description, typeof(Date), 
							null, field.Name, "$IDXDP$", null, false, false, "IDWM", "", false, "", ""));
					}
					else
					{
						// For ordinary fields, the two flags are true only for double or Price
						// types, and the later flag is true only for the field named "Last".
						myAllTSFieldInfos.Add(new ELJTSFieldInfo(field.Name, field.Caption, field.Description, field.FieldType, 
							null, field.Name, "ALL", null, field.FieldType == typeof(double) || field.FieldType == typeof(Price), 
							field.FieldType == typeof(double) || field.FieldType == typeof(Price), "IDWM", "", field.Name == "Last", "", ""));
					}
				}
			}

			myUnadjustedTSFieldInfos = new List<ELJTSFieldInfo>();
			foreach (RecordField field in HistoricRTDRecord.GetDefinedUnadjustedFields())
			{
				if (field.RtdName.Trim().Length > 0)
				{
					// Unadjusted fields are built exactly like ordinary historic fields. They are
					// kept in their own list but still feed the shared name index below.
					myUnadjustedTSFieldInfos.Add(new ELJTSFieldInfo(field.Name, field.Caption, field.Description, field.FieldType, null, 
						field.Name, "ALL", null, field.FieldType == typeof(double) || field.FieldType == typeof(Price), 
						field.FieldType == typeof(double) || field.FieldType == typeof(Price), "IDWM", "", field.Name == "Last", "", ""));
				}
			}

			myBidAskFieldInfos = new List<ELJTSFieldInfo>();
			myBidAskTimeFieldInfos = new List<ELJTSFieldInfo>();
			myLastTimeFieldInfos = new List<ELJTSFieldInfo>();
			myBidAskFieldInfosIntradayOnly = new List<ELJTSFieldInfo>();
			if (myIsConnectFlex)
			{
				foreach (RecordField field in HistoricRTDRecord.GetDefinedBidAskFields())
				{
					if (field.RtdName.Trim().Length > 0)
					{
						myBidAskFieldInfos.Add(new ELJTSFieldInfo(field.Name, field.Caption, field.Description, field.FieldType,
							null, field.Name, "ALL", null, field.FieldType == typeof(double) || field.FieldType == typeof(Price), 
							field.FieldType == typeof(double) || field.FieldType == typeof(Price), "IDWM", "", field.Name == "Last", "", ""));

						// This intraday-only twin matches the entry above except that it passes
						// "I" instead of "IDWM".
						myBidAskFieldInfosIntradayOnly.Add(new ELJTSFieldInfo(field.Name, field.Caption, field.Description, field.FieldType, 
							null, field.Name, "ALL", null, field.FieldType == typeof(double) || field.FieldType == typeof(Price), 
							field.FieldType == typeof(double) || field.FieldType == typeof(Price), "I", "", field.Name == "Last", "", ""));
					}
				}

				foreach (RecordField field in HistoricRTDRecord.GetDefinedBidAskTimeFields())
				{
					if (field.RtdName.Trim().Length > 0)
					{
						ELJTSFieldInfo info;
						// Unlike the other lists, these time fields use RtdName as both their name
						// and their lookup name, not field.Name.
						info = new ELJTSFieldInfo(field.RtdName, field.Caption, field.Description, field.FieldType,
						null, field.RtdName, "ALL", null, field.FieldType == typeof(double) || field.FieldType == typeof(Price), 
						field.FieldType == typeof(double) || field.FieldType == typeof(Price), "I", "", field.Name == "Last", "", "");

						myBidAskTimeFieldInfos.Add(info);
					}
				}


				foreach (RecordField field in HistoricRTDRecord.GetDefinedLastTimeFields())
				{
					if (field.RtdName.Trim().Length > 0)
					{
						ELJTSFieldInfo info;
						info = new ELJTSFieldInfo(field.RtdName, field.Caption, field.Description, field.FieldType,
						null, field.RtdName, "ALL", null, field.FieldType == typeof(double) || field.FieldType == typeof(Price), 
						field.FieldType == typeof(double) || field.FieldType == typeof(Price), "I", "", field.Name == "Last", "", "");

						myLastTimeFieldInfos.Add(info);
					}
				}
			}

			// Flex and CQ infos are added after the historic fields, so they come after them in
			// myAllTSFieldInfos.
			myAllTSFieldInfos.AddRange(myFlexTSFieldInfos);
			myAllTSFieldInfos.AddRange(myCQTSFieldInfos);
			// The index ignores case, and a later entry overwrites an earlier one with the same
			// name. For example, a CQ field "close" replaces a historic "Close", and unadjusted
			// fields, added last, win over all. Bid/ask and time lists are not indexed.
			myAllTSFieldsByName = new Dictionary<string, ELJTSFieldInfo>(System.StringComparer.OrdinalIgnoreCase);
			foreach (ELJTSFieldInfo info in myAllTSFieldInfos) 
			{
				myAllTSFieldsByName[info.Name] = info;
			}
			foreach (ELJTSFieldInfo info in myUnadjustedTSFieldInfos)
			{
				myAllTSFieldsByName[info.Name] = info;
			}
		}

		// get a list of TimeSeriesFieldInfos for the given symbol and exchange from the flex dictionary
		public List<ITimeSeriesFieldInfo> GetTickFieldsListForSymbol(string symbol, string exchange, out bool hasFactSetFields)
		{
			// Stays false unless a non-sentinel symbol resolves to an exchange whose name starts
			// with "FactSet". In that case the caller gets only the fallback fields.
			hasFactSetFields = false;
			// CQ field infos are loaded lazily, on the first call that finds the list empty while
			// the Liberator service is up.
			if (myCQTSFieldInfos.Count == 0 && LiberatorService.Enabled && LiberatorService.Instance.Initialized)
			{
				InitializeCQ();
			}
			if (LiberatorService.Enabled && LiberatorService.Instance.Initialized)
			{
				// Symbols prefixed "cq^" or "cq@" (any case) bypass the flex dictionary
				// completely. This happens only while the Liberator service is enabled and
				// initialized; otherwise they fall through to the normal lookup.
				if (symbol.StartsWith("cq^", StringComparison.OrdinalIgnoreCase) || symbol.StartsWith("cq@", StringComparison.OrdinalIgnoreCase))
				{
					return GetTimeSeriesFieldsForCQSymbol(symbol, true);
				}
			}
			
			List<ELJTSFieldInfo> fields = new List<ELJTSFieldInfo>();
			FlexDictionaryManager mgr = FlexDictionaryManager.Instance;
			FlexExchange ex;
			bool fetchFactSetFields = false;
			// The sentinel symbol "$FACTSET_FIELDS$" looks up the exchange by category and also
			// records each field's tree path for the descriptors.
			if (symbol == "$FACTSET_FIELDS$")
			{
				ex = mgr.GetExchangeForCategory(symbol, JmafAggregation.TICK, 1);
				fetchFactSetFields = true;
			}
			else if (string.IsNullOrWhiteSpace(exchange))
			{
				// With no exchange given, the lookup uses only the symbol, trimmed and
				// upper-cased. With one given, the lookup is also limited to tick aggregation.
				ex = mgr.GetExchangeFor(symbol.Trim().ToUpperInvariant(), exchange);
			}
			else
			{
				ex = mgr.GetExchangeFor(symbol.Trim().ToUpperInvariant(), JmafAggregation.TICK, exchange);
			}

			HashSet<JmafTimeSeriesField> additionalTickfields = new HashSet<JmafTimeSeriesField>();
			List<TimeSeriesField> tsFields = new List<TimeSeriesField>();

			Dictionary<string, string> factSetFieldTreePaths = new Dictionary<string, string>(System.StringComparer.OrdinalIgnoreCase);
			// A FactSet exchange is dropped here by nulling ex, so tsFields stays empty and the
			// four-field fallback below applies.
			if (!fetchFactSetFields && ex != null && ex.Name.StartsWith("FactSet", StringComparison.InvariantCultureIgnoreCase))
			{
				hasFactSetFields = true;
				ex = null;
			}

			if (ex != null)
			{
				JmafTimeSeriesField[] jmafFields = ex.GetTimeSeriesFields(true);
				if (fetchFactSetFields)
				{
					assignFactSetPaths(jmafFields, factSetFieldTreePaths);
				}
				List<JmafTimeSeriesField> jmafFieldsWithFlexFieldsRemoved = new List<JmafTimeSeriesField>();
				// Flattens the exchange's field tree into plain fields before they are converted
				// to standard fields.
				for (int i = 0; i < jmafFields.Length; i++)
				{
					// The symbol field is never offered as a choice.
					if (jmafFields[i].InternalName.Equals("symbol", StringComparison.InvariantCultureIgnoreCase))
					{
						continue; // ignore Symbol for TS chooser
					}
					// A field mapped to close is replaced by the standard close field itself.
					if (jmafFields[i].MappedToField == JmafStandardFields.close)
					{
						jmafFieldsWithFlexFieldsRemoved.Add(JmafStandardFields.close);
					}
					else if (jmafFields[i] is FlexibleTimeSeriesField && !ex.Name.EndsWith("AggKPLR") /* KPLR hack */)
					{
						foreach (JmafTimeSeriesField tickField in ((FlexibleTimeSeriesField)jmafFields[i]).Children)
						{
							jmafFieldsWithFlexFieldsRemoved.Add(tickField);
						}
					}
					else if (jmafFields[i].IsSpecialField)
					{
						if (jmafFields[i].MappedToField != null)
						{
							jmafFieldsWithFlexFieldsRemoved.Add(jmafFields[i].MappedToField);
						}
						else if (((SpecialTimeSeriesField)jmafFields[i]).DefaultChildField.MappedToField != null)
						{
							jmafFieldsWithFlexFieldsRemoved.Add(((SpecialTimeSeriesField)jmafFields[i]).DefaultChildField.MappedToField);
						}
						else
						{
							jmafFieldsWithFlexFieldsRemoved.Add(jmafFields[i]);
						}
					}
					else
						jmafFieldsWithFlexFieldsRemoved.Add(jmafFields[i].MappedToField != null ? jmafFields[i].MappedToField : jmafFields[i]);

					// Hybrid exchanges may name extra standard tick fields for each source field.
					// The HashSet keeps each one only once, however many source fields ask for it.
					if (ex.HasFlexHybridAdditionalInfo())
					{
						FlexHybridAdditionalInfo flexHybridAdditionalInfo = ex.FlexHybridAdditionalInfo;
						if (flexHybridAdditionalInfo.HasStandardTickFieldsToAdd(jmafFields[i]))
						{
							additionalTickfields.UnionWith(flexHybridAdditionalInfo.GetStandardTickFieldsToAdd(jmafFields[i]));
						}
					}
				}

				if (additionalTickfields.Count > 0)
				{
					jmafFieldsWithFlexFieldsRemoved.AddRange(additionalTickfields);
				}

				// Fields with no standard equivalent (null from TSFieldFromELJField) are dropped,
				// and Distinct merges source fields that map to the same standard field.
				tsFields = new List<TimeSeriesField>(jmafFieldsWithFlexFieldsRemoved.Select(x => ELJTimeSeriesIterator.TSFieldFromELJField(x)).Where(y => y != null).Distinct());
				// Open, high, low, settlement and open interest are removed from tick fields even
				// when the exchange supplies them.
				tsFields.RemoveAll(x => x == StandardFields.Open || x == StandardFields.High || x == StandardFields.Low || x == StandardFields.Settlement || x == StandardFields.OpenInterest);
			}

			// Used when no exchange was found, for FactSet exchanges, or when every field was
			// filtered out.
			if (tsFields.Count == 0)
			{
				tsFields.Add(StandardFields.Close);
				tsFields.Add(StandardFields.Volume);
				tsFields.Add(StandardFields.Ask);
				tsFields.Add(StandardFields.Bid);
			}

			foreach (TimeSeriesField field in tsFields)
			{
				// DisplayName serves as name, caption and description. Each tick descriptor is
				// flagged "T", and none is marked the way "Last" is marked elsewhere.
				fields.Add(new ELJTSFieldInfo(field.DisplayName, field.DisplayName, field.DisplayName, 
					field.FieldType, null, field.Name, "ALL", null, field.FieldType == typeof(double) || field.FieldType == typeof(Price), 
					field.FieldType == typeof(double) || field.FieldType == typeof(Price), "T", "", false, "", ""));
			}

			foreach (var field in fields)
			{
				// factSetFieldTreePaths is filled only for the sentinel symbol, so for any other
				// symbol this loop changes nothing.
				if (factSetFieldTreePaths.ContainsKey(field.Name))
				{
					field.TreePath = factSetFieldTreePaths[field.Name];
				}
			}

			// Recognition record fields are appended only if both Close and Volume survived the
			// filtering, and they come in a fixed order: bid, ask, trade, then the three sizes.
			// Missing keys are skipped.
			if (ourRecognitionTimeAndSalesFacet != null && ourRecognitionRecordFieldsMap != null && ourRecognitionRecordFieldsMap.Count > 0) {
				if (tsFields.Contains(StandardFields.Close) && tsFields.Contains(StandardFields.Volume)) {
					List<RecordField> recFields = new List<RecordField>();
					if (ourRecognitionRecordFieldsMap.ContainsKey("im bid")) {
						recFields.Add(ourRecognitionRecordFieldsMap["im bid"]);
					}
					if (ourRecognitionRecordFieldsMap.ContainsKey("im ask")) {
						recFields.Add(ourRecognitionRecordFieldsMap["im ask"]);
					}
					if (ourRecognitionRecordFieldsMap.ContainsKey("im trade")) {
						recFields.Add(ourRecognitionRecordFieldsMap["im trade"]);
					}
					if (ourRecognitionRecordFieldsMap.ContainsKey("im bid size")) {
						recFields.Add(ourRecognitionRecordFieldsMap["im bid size"]);
					}
					if (ourRecognitionRecordFieldsMap.ContainsKey("im ask size")) {
						recFields.Add(ourRecognitionRecordFieldsMap["im ask size"]);
					}
					if (ourRecognitionRecordFieldsMap.ContainsKey("im trade size")) {
						recFields.Add(ourRecognitionRecordFieldsMap["im trade size"]);
					}
					foreach (RecordField field in recFields) {
						fields.Add(new ELJTSFieldInfo(field.Name, field.Caption, field.Caption, field.FieldType, null, field.Name, "ALL", null, field.FieldType == typeof(double) || field.FieldType == typeof(Price), field.FieldType == typeof(double) || field.FieldType == typeof(Price), "T", "", false, "", ""));
					}
				}
			}

			return fields.Select(x => (ITimeSeriesFieldInfo)x).ToList();
		}

		/// <summary>
		/// Returns an empty array unless an IDAPI source exists and the symbol is both resolved and
		/// confirmed as IDAPI. A null from IsIDAPISymbol counts as not IDAPI.
		/// </summary>
		public TimeSeriesField[] GetIDAPITimeSeriesFieldsForSymbol(string symbol)
		{
			if (IDAPIDataSource == null || !IDAPIDataSource.IsIDAPISymbolResolved(symbol) || IDAPIDataSource.IsIDAPISymbol(symbol) != true)
			{
				return new TimeSeriesField[0];
			}
			
			IIDAPIResolverData resolverData = IDAPIDataSource.GetResolverDataFor(symbol);

			List<string> symbols = new List<string>();
			// Maps asset type codes to dataset names. For example, code 3 gives PRICING, COUPON,
			// STEPSCHRATEMUNI and PRIFACTOR (INFFACTOR excludes 3). Code 18 gives only NAV, and
			// code 7 gives nothing, which yields an empty result.
			if (resolverData.AssetTypeCode >= 1 && resolverData.AssetTypeCode <= 8 && resolverData.AssetTypeCode != 7)
			{
				symbols.Add("PRICING"); 
			}
			if (resolverData.AssetTypeCode == 1 || resolverData.AssetTypeCode == 2 || resolverData.AssetTypeCode == 3 || resolverData.AssetTypeCode == 6)
			{
				symbols.Add("COUPON");
			}
			if (resolverData.AssetTypeCode >= 17 && resolverData.AssetTypeCode <= 19)
			{
				symbols.Add("NAV");
			}
			if (resolverData.AssetTypeCode == 1 || resolverData.AssetTypeCode == 2 || resolverData.AssetTypeCode == 6)
			{
				symbols.Add("STEPSCHRATECORP");
			}
			if (resolverData.AssetTypeCode == 3)
			{
				symbols.Add("STEPSCHRATEMUNI");
			}
			if (resolverData.AssetTypeCode >= 1 && resolverData.AssetTypeCode <= 6)
			{
				symbols.Add("PRIFACTOR");
			}
			if (resolverData.AssetTypeCode >= 1 && resolverData.AssetTypeCode <= 6 && resolverData.AssetTypeCode != 3)
			{
				symbols.Add("INFFACTOR");
			}
			if (resolverData.AssetTypeCode == 4)
			{
				symbols.Add("CMOMONTHLYSTATISTICS");
			}
			if (resolverData.AssetTypeCode == 5)
			{
				symbols.Add("MBSMONTHLYSTATISTICS");
			}

			List<TimeSeriesField> tsFields = new List<TimeSeriesField>();
			foreach (string s in symbols)
			{
				// Every dataset is queried with daily aggregation. Null or empty answers are
				// skipped, and fields repeated across datasets are not deduplicated.
				TimeSeriesField[] fields = ourIDAPITimeSeriesFacet.GetFieldsFor(new SymbolName(s), new SimpleTimeSeriesProperties(Aggregation.Daily));
				if (fields != null && fields.Length > 0)
				{
					tsFields.AddRange(fields);
				}
			}
			
			// Drops any field whose display name is "timeline", ignoring case.
			return tsFields.Where(x => x.DisplayName.ToLowerInvariant() != "timeline").ToArray();
		}

		/// <summary>
		/// Gathers daily fields from a fixed set of datasets, whatever the symbol. Unlike the
		/// per-symbol lists, it includes FACTOR and leaves out the monthly statistics datasets.
		/// </summary>
		private List<TimeSeriesField> getAllIDAPITSFields()
		{
			if (IDAPIDataSource == null)
			{
				return new List<TimeSeriesField>();
			}

			List<string> symbols = new List<string> { "PRICING", "COUPON", "NAV", "FACTOR", "STEPSCHRATECORP", "STEPSCHRATEMUNI", "PRIFACTOR", "INFFACTOR" };

			List<TimeSeriesField> tsFields = new List<TimeSeriesField>();
			foreach (string s in symbols)
			{
				TimeSeriesField[] fields = ourIDAPITimeSeriesFacet.GetFieldsFor(new SymbolName(s), new SimpleTimeSeriesProperties(Aggregation.Daily));
				if (fields != null && fields.Length > 0)
				{
					tsFields.AddRange(fields);
				}
			}

			return tsFields;
		}


		/// <summary>
		/// Uses the same asset-code rules as GetIDAPITimeSeriesFieldsForSymbol, so both selections
		/// need to change together to stay consistent. The difference is that it wraps each field
		/// in a daily ("D") descriptor.
		/// </summary>
		public List<ITimeSeriesFieldInfo> GetIDAPITimeSeriesFieldInfosForSymbol(string symbol)
		{
			if (IDAPIDataSource == null || !IDAPIDataSource.IsIDAPISymbolResolved(symbol) || IDAPIDataSource.IsIDAPISymbol(symbol) != true)
			{
				return new List<ITimeSeriesFieldInfo>();
			}

			IIDAPIResolverData resolverData = IDAPIDataSource.GetResolverDataFor(symbol);

			List<string> symbols = new List<string>();
			if (resolverData.AssetTypeCode >= 1 && resolverData.AssetTypeCode <= 8 && resolverData.AssetTypeCode != 7)
			{
				symbols.Add("PRICING");
			}
			if (resolverData.AssetTypeCode == 1 || resolverData.AssetTypeCode == 2 || resolverData.AssetTypeCode == 3 || resolverData.AssetTypeCode == 6)
			{
				symbols.Add("COUPON");
			}
			if (resolverData.AssetTypeCode >= 17 && resolverData.AssetTypeCode <= 19)
			{
				symbols.Add("NAV");
			}
			if (resolverData.AssetTypeCode == 1 || resolverData.AssetTypeCode == 2 || resolverData.AssetTypeCode == 6)
			{
				symbols.Add("STEPSCHRATECORP");
			}
			if (resolverData.AssetTypeCode == 3)
			{
				symbols.Add("STEPSCHRATEMUNI");
			}
			if (resolverData.AssetTypeCode >= 1 && resolverData.AssetTypeCode <= 6)
			{
				symbols.Add("PRIFACTOR");
			}
			if (resolverData.AssetTypeCode >= 1 && resolverData.AssetTypeCode <= 6 && resolverData.AssetTypeCode != 3)
			{
				symbols.Add("INFFACTOR");
			}
			if (resolverData.AssetTypeCode == 4)
			{
				symbols.Add("CMOMONTHLYSTATISTICS");
			}
			if (resolverData.AssetTypeCode == 5)
			{
				symbols.Add("MBSMONTHLYSTATISTICS");
			}

			List<TimeSeriesField> tsFields = new List<TimeSeriesField>();
			foreach (string s in symbols)
			{
				TimeSeriesField[] fields = ourIDAPITimeSeriesFacet.GetFieldsFor(new SymbolName(s), new SimpleTimeSeriesProperties(Aggregation.Daily));
				if (fields != null && fields.Length > 0)
				{
					tsFields.AddRange(fields);
				}
			}

			
			List<ITimeSeriesFieldInfo> infos = new List<ITimeSeriesFieldInfo>();
			foreach (TimeSeriesField field in tsFields)
			{
				// Timeline and hidden fields never reach the chooser.
				if (field.DisplayName.ToLowerInvariant() == "timeline")
					continue;
				if (field is HiddenTimeSeriesField) continue;

				string[] parts = field.DisplayName.Split(new[] {' '}, StringSplitOptions.RemoveEmptyEntries);
				string cap = "";
				string path = "";
				// Fields that carry a parent use that parent as their group caption and their eval
				// flavor as the path.
				if (field is TimeSeriesFieldWithParentAndEvalFlavor)
				{
					cap = ((TimeSeriesFieldWithParentAndEvalFlavor) field).Parent;
					path = ((TimeSeriesFieldWithParentAndEvalFlavor)field).EvalFlavor;
				}
				else
				{
					// Strips a trailing open/high/low/close word so that related fields share a
					// caption. For example, "Bid Price EOD Close" gives "Bid Price EOD". Trim
					// removes the space left by the blanked last part.
					string last = parts[parts.Length - 1].ToLowerInvariant();
					if (last == "open" || last == "high" || last == "low" || last == "close")
					{
						parts[parts.Length - 1] = "";
						cap = string.Join(" ", parts).Trim();
					}
					else
					{
						cap = field.DisplayName;
					}
				}

				// The group caption goes where the other builders pass the field name, and the
				// eval flavor goes in the later path slot. Only "bid price eod close" gets the
				// flag that other builders give to "Last", and the numeric flags here check for
				// double only, not Price.
				infos.Add(new ELJTSFieldInfo(field.DisplayName, field.DisplayName, field.DisplayName, 
					field.FieldType, null, cap, "*", "", field.FieldType == typeof(double), field.FieldType == typeof(double),
					"D", "", field.DisplayName.ToLower() == "bid price eod close", path, ""));
			}

			return infos;
		}

		public void ResolveCQDatasets(string symbol, Action<string[]> onResolved)
		{
			if (!LiberatorService.Enabled || !LiberatorService.Instance.Initialized)
			{
				// When the Liberator service is down, the callback still runs, receiving an empty
				// array posted through MessageQueuePoster rather than being called directly.
				MessageQueuePoster.Post(onResolved, new object[] { new string[0] });
				return;
			}

			// The lookup and the call to onResolved are left to CQSymbolDatasetsResolver, which
			// receives the session, the symbol and the callback. The local variable is not used
			// again.
			var task = new CQSymbolDatasetsResolver(mySession, symbol, onResolved);
		}

#endregion
	}
}
