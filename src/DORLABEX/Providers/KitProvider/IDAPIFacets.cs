/*
 * Serves records and daily time series for symbols that the connector's data source accepts,
 * through one shared instance created on first use. Each record and series it builds is added to a
 * lock-guarded list. When the connector reports a change in its connected state, every item on
 * those lists is told the new state, and RemoveRecord and RemoveSeries take items off the lists.
 * The IDAPIConnector setter moves the status handler from the old connector to the new one, and
 * the factory methods dereference the connector, so it must be set before they are called. Field
 * lists are looked up by reserved group names rather than by instrument.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using DalleZo.Avalanche;
using DalleZo.Avalanche.Charts;
using DalleZo.Avalanche.KitSupport;
using DalleZo.Avalanche.RecordSuite;
using DalleZo.Avalanche.TimeSeriesSuite;
using DORLABEX.ConnectionManager.Factory.Common;
using DORLABEX.ConnectionManager.Factory.IDAPI;
using DORLABEX.IDAPI.Interfaces;
using DORLABEX.Recognition.Data;

namespace DORLABEX.Providers.KitProvider
{
	public partial class IDAPIFacets : RecordFacet, TimeSeriesFacet, Kit, IDisposable
	{
		/// <summary>
		/// Last connected state passed on to records and series; since it starts false, a first
		/// report of "not connected" sends nothing.
		/// </summary>
		private bool myConnectorConnected = false;
		/// <summary>
		/// Records returned by GetRecordFor; the list also serves as its own lock object, as
		/// mySeries does for series.
		/// </summary>
		private List<IDAPIRecord> myRecords = new List<IDAPIRecord>();
		private List<IDAPITimeSeries> mySeries = new List<IDAPITimeSeries>();

		private IIDAPIConnector myConnector;

		private static IDAPIFacets ourInstance;
		public static IDAPIFacets Instance
		{
			get
			{
				// Created on the first read of Instance and returned on every later read.
				if (ourInstance == null)
					ourInstance = new IDAPIFacets();
				return ourInstance;
			}
		}
		public IIDAPIConnector IDAPIConnector
		{
			get { return myConnector; }
			set
			{
				// Unhooking from the previous connector keeps its status changes from reaching
				// this instance; assigning the same connector again unhooks and rehooks it,
				// leaving a single subscription.
				if (myConnector != null)
					myConnector.OnStatusChanged -= onConnectorStatusChanged;
				myConnector = value;
				if (myConnector != null)
					myConnector.OnStatusChanged += onConnectorStatusChanged;
			}
		}

		#region Kit

		public string KitPrefix => "ID";
		/// <summary>
		/// Does nothing, so the shared instance keeps its connector subscription and both lists.
		/// </summary>
		public void Dispose() { }

		public bool ThrottleTimeSeriesUpdates { get; set; }
		public int TimeSeriesUpdatesPerSecond { get; set; }
		public bool GaplessIntraday { get; set; }
		public bool UseCloseOnlyForDailyBars { get; set; }
		public bool FixSettleRange
		{
			get;
			set;
		}

		public bool ThrottleRecordUpdates { get; set; }

		private void onConnectorStatusChanged(IConnector sender)
		{
			// Only real transitions are forwarded; a repeated report of the same state stops here.
			if (myConnector.IsConnected == myConnectorConnected)
				return;

			myConnectorConnected = myConnector.IsConnected;
			// The loops run over copies taken under the list locks, as records and series are
			// added and removed on other threads.
			IDAPIRecord[] recs;
			lock (myRecords) { recs = myRecords.ToArray(); }
			foreach (var rec in recs)
				rec.ConnectorStatusChanged(myConnectorConnected);
			IDAPITimeSeries[] seriesList;
			lock (mySeries) { seriesList = mySeries.ToArray(); }
			foreach (var ts in seriesList)
				ts.ConnectorStatusChanged(myConnectorConnected);
		}

		internal void RemoveRecord(IDAPIRecord rec)
		{
			lock (myRecords) { myRecords.Remove(rec); }
		}

		internal void RemoveSeries(IDAPITimeSeries ts)
		{
			lock (mySeries) { mySeries.Remove(ts); }
		}

		/// <summary>
		/// Maps the resolver's snapshot name to the pricing snapshot enum, ignoring case, so "13:00
		/// LONDON" gives EHPSLondon1300; null, empty or unmatched names fall back to the 16:00 New
		/// York snapshot.
		/// </summary>
		private EHistoricPricingSnapshot getSnapFromName(string snapName)
		{
			if (string.IsNullOrEmpty(snapName))
				return EHistoricPricingSnapshot.EHPSNewYork1600;
 			if (snapName.ToLowerInvariant() == "15:00 new york")
				return EHistoricPricingSnapshot.EHPSNewYork1500;
			if (snapName.ToLowerInvariant() == "16:00 new york")
				return EHistoricPricingSnapshot.EHPSNewYork1600;
			if (snapName.ToLowerInvariant() == "13:00 london")
				return EHistoricPricingSnapshot.EHPSLondon1300;
			if (snapName.ToLowerInvariant() == "16:15 london")
				return EHistoricPricingSnapshot.EHPSLondon1615;
			if (snapName.ToLowerInvariant() == "17:30 asia pacific")
				return EHistoricPricingSnapshot.EHPSAsiaPacific;
			return EHistoricPricingSnapshot.EHPSNewYork1600;
		}

		/// <summary>
		/// Returns null when the data source rejects the symbol. Non-daily aggregation, missing
		/// resolver data, or an asset type code of Int32.MinValue each give an empty series.
		/// Otherwise it builds a series from the resolver's snapshot, asset type, start date, SEDOL
		/// and quotation country, and registers it for status updates.
		/// </summary>
		public TimeSeries GetTimeSeriesFor(SymbolName symbol, TimeSeriesProperties timeSeriesProperties)
		{
			if (!myConnector.GetDataSource().IsIDAPICandidate(symbol.Decoded))
				return null;

			// if this isn't daily data then return an empty chart
			if (timeSeriesProperties.Aggregation != Aggregation.Daily)
				return new EmptyTimeSeries(this, timeSeriesProperties);

			// check this IS an ID symbol - primarily for DC
			var resolverData = myConnector.GetDataSource().GetResolverDataFor(symbol.Decoded);

			// Int32.MinValue as the asset type code is handled the same way as absent resolver
			// data.
			if (resolverData == null || resolverData.AssetTypeCode == Int32.MinValue)
				return new EmptyTimeSeries(this, timeSeriesProperties);

			IDAPITimeSeries ts = new IDAPITimeSeries(myConnector, symbol, timeSeriesProperties, getSnapFromName(resolverData.EvaluationSnap),resolverData.AssetTypeCode, resolverData.DataStartDate, resolverData.PrimarySEDOL, resolverData.CountryOfQuotationISO);
			lock (mySeries) { mySeries.Add(ts); }
			return ts;
		}

		/// <summary>
		/// Follows GetTimeSeriesFor, but also passes the start, end and bar count to the series.
		/// Here only null resolver data gives an empty series, and that empty series is built
		/// without the time range and bar count, unlike the non-daily case.
		/// </summary>
		public HistoryTimeSeries GetHistoryTimeSeriesFor(SymbolName symbol, TimeSeriesProperties timeSeriesProperties, DateTime startTime, DateTime endTime, int nBars)
		{
			if (!myConnector.GetDataSource().IsIDAPICandidate(symbol.Decoded))
				return null;

			// if this isn't daily data then return an empty chart
			if (timeSeriesProperties.Aggregation != Aggregation.Daily)
				return new EmptyTimeSeries(this, timeSeriesProperties, startTime, endTime, nBars);

			// check this IS an ID symbol - primarily for DC
			var resolverData = myConnector.GetDataSource().GetResolverDataFor(symbol.Decoded);

			// if this is not a cusip, there are no fields
			if(resolverData == null)
				return new EmptyTimeSeries(this, timeSeriesProperties);

			IDAPITimeSeries ts = new IDAPITimeSeries(myConnector, symbol, timeSeriesProperties, getSnapFromName(resolverData.EvaluationSnap), resolverData.AssetTypeCode,resolverData.DataStartDate, resolverData.PrimarySEDOL, resolverData.CountryOfQuotationISO, startTime, endTime, nBars);
			lock (mySeries) { mySeries.Add(ts); }
			return ts;
		}

		// time series
		public TimeSeriesField[] GetFieldsFor(SymbolName symbol, TimeSeriesProperties timeSeriesProperties)
		{
			// The reserved name "$ALLIDAPIFIELDS$" returns the union of all nine field groups. The
			// HashSet drops duplicates as TimeSeriesField equality defines them, and the array
			// order is not defined.
			if (symbol.Decoded.ToUpperInvariant() == "$ALLIDAPIFIELDS$")
			{
				var fields = new HashSet<TimeSeriesField>();
				fields.UnionWith(IDAPITimeSeries.PricingFields);
				fields.UnionWith(IDAPITimeSeries.NAVFields);
				fields.UnionWith(IDAPITimeSeries.CouponFields);
				fields.UnionWith(IDAPITimeSeries.StepScheduleRateCorpFields);
				fields.UnionWith(IDAPITimeSeries.StepScheduleRateMuniFields);
				fields.UnionWith(IDAPITimeSeries.PrincipalFactorFields);
				fields.UnionWith(IDAPITimeSeries.InflationFactorFields);
				fields.UnionWith(IDAPITimeSeries.CMOTimeSeriesFields);
				fields.UnionWith(IDAPITimeSeries.MBSTimeSeriesFields);
				return fields.ToArray();
			}

			// Group names are matched after upper-casing, so "coupon" and "Coupon" both return
			// CouponFields.
			if (symbol.Decoded.ToUpperInvariant() == "PRICING")
				return IDAPITimeSeries.PricingFields;

			if (symbol.Decoded.ToUpperInvariant() == "NAV")
				return IDAPITimeSeries.NAVFields;

			if (symbol.Decoded.ToUpperInvariant() == "COUPON")
				return IDAPITimeSeries.CouponFields;

			if (symbol.Decoded.ToUpperInvariant() == "STEPSCHRATECORP")
				return IDAPITimeSeries.StepScheduleRateCorpFields;

			if (symbol.Decoded.ToUpperInvariant() == "STEPSCHRATEMUNI")
				return IDAPITimeSeries.StepScheduleRateMuniFields;

			if (symbol.Decoded.ToUpperInvariant() == "PRIFACTOR")
				return IDAPITimeSeries.PrincipalFactorFields;

			if (symbol.Decoded.ToUpperInvariant() == "INFFACTOR")
				return IDAPITimeSeries.InflationFactorFields;

			if (symbol.Decoded.ToUpperInvariant() == "CMOMONTHLYSTATISTICS")
				return IDAPITimeSeries.CMOTimeSeriesFields;

			if (symbol.Decoded.ToUpperInvariant() == "MBSMONTHLYSTATISTICS")
				return IDAPITimeSeries.MBSTimeSeriesFields;

			// Any other symbol gets an empty array rather than null.
			return new TimeSeriesField[0];
		}

		public TimeSeriesField GetDefaultFieldFor(SymbolName symbol, TimeSeriesProperties timeSeriesProperties)
		{
			return null;
		}

		// record
		public Record GetRecordFor(SymbolName symbol)
		{
			return GetRecordFor(symbol, false);
		}
		/// <summary>
		/// Returns null for symbols the data source rejects; otherwise each call creates and
		/// registers a new record, even for a symbol already requested.
		/// </summary>
		public Record GetRecordFor(SymbolName symbol, bool isSnapshot)
		{
			if (!myConnector.GetDataSource().IsIDAPICandidate(symbol.Decoded))
				return null;

			IDAPIRecord rec = new IDAPIRecord(myConnector, symbol.Decoded, isSnapshot);
			lock (myRecords) { myRecords.Add(rec); }
			return rec;
		}

		/// <summary>
		/// Historic and bid/ask records are not served here; both methods return null.
		/// </summary>
		public Record GetHistoricRecordFor(SymbolName symbol, DateTime forWhen, Aggregation ag, bool exactTime)
		{
			return null;
		}
		public Record GetHistoricBidAskRecordFor(SymbolName symbol, Aggregation ag, DateTime forWhen, int index, bool fillForward)
		{
			return null;
		}

		/// <summary>
		/// The record field list comes from IDAPIRecord and does not depend on any symbol.
		/// </summary>
		public RecordField[] GetFields()
		{
			return IDAPIRecord.GetRecordFields();
		}

		public event Action FieldsChanged;

		#endregion

		// Like the recognition facets, these time series queries are not served by this kit.
		public string GetAdditionalFieldsForSymbol(string symbol, string exchange) => throw new NotImplementedException();
		public ServerDataRange GetDataRangeFor(SymbolName symbol, Aggregation ag) => throw new NotImplementedException();
		public string GetMultiTimeRefList() => throw new NotImplementedException();
		public SessionTimes GetSessionTimes(SymbolName symbol, int nSession) => throw new NotImplementedException();
		public string GetTickFieldsForSymbol(string symbol, string exchange) => throw new NotImplementedException();
	}
}
