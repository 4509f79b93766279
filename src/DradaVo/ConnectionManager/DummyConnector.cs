/*
 * Provides one shared connector that answers every connector interface it lists without ever
 * reaching a data source. It derives from Common.ConnectionManager and overrides its connection
 * members, so IsConnected stays false, Connect and Disconnect do nothing, and both status texts
 * are empty. Most members are explicit interface implementations, so a caller reaches them only
 * through the interface type. Field queries give empty sequences, session and data-source getters
 * give null, and nearly every other lookup or action throws NotSupportedException without reading
 * its arguments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.dallezo.jmaf;
using DORLABEX.ConnectionManager.Factory.Common;
using DORLABEX.ConnectionManager.Factory.ELJ;
using DORLABEX.ConnectionManager.Factory.ESignal;
using DORLABEX.ConnectionManager.Factory.Kit;
using DORLABEX.ConnectionManager.Factory.Launcher;
using DORLABEX.ConnectionManager.Factory.Recognition;
using DORLABEX.ConnectionManager.Factory.SSO;
using DORLABEX.ConnectionManager.Factory.Zephyr;
using DORLABEX.CScreen;
using DORLABEX.IPA;
using DORLABEX.Recognition.Context;
using DORLABEX.Recognition.Data;
using DORLABEX.Recognition.TimeAndSales;
using DORLABEX.Recognition.TimeSeries;
using EvbeRix;
using DalleZo.Avalanche;
using DalleZo.Avalanche.RecordSuite;
using DalleZo.Avalanche.SymbolSearch;
using static DalleZo.Avalanche.SymbolSearch.SLExchangeManager;
using DalleZo.Avalanche.TimeSeriesSuite;
using StatusChanged = DORLABEX.ConnectionManager.Factory.Common.StatusChanged;
using TimeSeries = DalleZo.Avalanche.TimeSeriesSuite.TimeSeries;
using TimeSeriesFacet = DORLABEX.Recognition.TimeSeries.TimeSeriesFacet;
using TimeAndSalesFacet = DORLABEX.Recognition.TimeAndSales.TimeAndSalesFacet;
using ICE.Launcher.SDK.Data;
using ICE.Launcher.SDK.Data.Enums;
using DradaVo.ConnectionManager.Common;
using DORLABEX.ConnectionManager.Factory.CScreen;
using DORLABEX.CScreen.Interfaces;
using DORLABEX.ConnectionManager.Factory.IPA;
using DORLABEX.IPA.Interfaces;
using DORLABEX.ConnectionManager.Factory.IDAPI;
using DORLABEX.IDAPI.Interfaces;
using DORLABEX.ConnectionManager.Factory.WELSALIO;
using DORLABEX.WELSALIO.Interfaces;
using DORLABEX.WELSALIO.Data;

namespace DradaVo.ConnectionManager {
	/// <summary>
	/// A single shared no-op connector that implements every connector interface. Field and list
	/// queries return empty sequences, session and data-source getters return null, and most other
	/// calls throw NotSupportedException. Callers must be able to handle all three.
	/// </summary>
	class DummyConnector : Common.ConnectionManager, IKitConnector, IESignalConnector, IELJConnector, IZephyrConnector, ISSOConnector, ILauncherConnector, IRecognitionConnector, ICScreenConnector, IIPAConnector, IIDAPIConnector, IITDSConnector {
		/// <summary>
		/// This field is public and not readonly, so the shared instance can be replaced.
		/// </summary>
		public static DummyConnector Instance = new DummyConnector();

		/// <summary>
		/// Always reports not connected; Connect and Disconnect do nothing, so it never changes.
		/// </summary>
		public override bool IsConnected {
			get { return false; }
		}

		/// <summary>
		/// Private, so no other class can create another connector; outside code reaches it through
		/// Instance.
		/// </summary>
		private DummyConnector() {
		}

		public override void Connect() {

		}

		public override void Disconnect() {

		}

		/// <summary>
		/// The empty status and description strings have no trailing newline, so the combiner adds
		/// one for each of them.
		/// </summary>
		public override string GetStatus() {
			return string.Empty;
		}

		/// <summary>
		/// Returns the same empty text as GetStatus, so the status and its description never
		/// differ.
		/// </summary>
		public override string GetStatusDescription() {
			return string.Empty;
		}

		#region IZephyrConnector Members

		/// <summary>
		/// Reading the init parameters throws rather than giving an empty dictionary, so a caller
		/// cannot read even an empty set of parameters from here.
		/// </summary>
		Dictionary<string, string> IZephyrConnector.InitParameters {
			get { throw new NotSupportedException(); }
		}

		#endregion

		#region ILauncherConnector Members

		/// <summary>
		/// Adding or removing a handler throws. A caller that subscribes to this connector's events
		/// fails at once.
		/// </summary>
		event QuotesReceivedDelegate ILauncherConnector.OnQuotesReceived {
			add { throw new NotSupportedException(); }
			remove { throw new NotSupportedException(); }
		}

		event EventHandler<MessageEventArgs> ILauncherConnector.OnSubscribedToMarkets {
			add { throw new NotSupportedException(); }
			remove { throw new NotSupportedException(); }
		}

		event EventHandler<MessageEventArgs> ILauncherConnector.OnMessageReceived {
			add { throw new NotSupportedException(); }
			remove { throw new NotSupportedException(); }
		}

		#endregion

		#region IRecognitionConnector Members

		/// <summary>
		/// The recognition status events throw on subscription in the same way, so no status change
		/// or connect notice is ever delivered from this connector.
		/// </summary>
		event StatusChanged IRecognitionConnector.OnStatusChanged {
			add { throw new NotSupportedException(); }
			remove { throw new NotSupportedException(); }
		}

		event StatusChanged IRecognitionConnector.OnConnected {
			add { throw new NotSupportedException(); }
			remove { throw new NotSupportedException(); }
		}

		#endregion

		/// <summary>
		/// The kit field queries return empty sequences, so a caller that enumerates them gets
		/// nothing and no exception.
		/// </summary>
		IEnumerable<RecordField> IKitConnector.GetAllFields() {
			return Enumerable.Empty<RecordField>();
		}

		IEnumerable<TimeSeriesField> IKitConnector.GetTimeSeriesFields(bool isIntraday) {
			return Enumerable.Empty<TimeSeriesField>();
		}

		IEnumerable<ELJFieldInfo> IKitConnector.GetFlexFieldsInfo() {
			return Enumerable.Empty<ELJFieldInfo>();
		}

		IEnumerable<TimeSeriesField> IKitConnector.GetFlexFields() {
			return Enumerable.Empty<TimeSeriesField>();
		}

		/// <summary>
		/// Chain, record, time series and kit lookups throw for any arguments, including null ones,
		/// because the arguments are never read.
		/// </summary>
		IFuturesChain IKitConnector.GetFuturesChainFor(string root, bool liveOnly) {
			throw new NotSupportedException();
		}

		IOptionChain IKitConnector.GetOptionChainFor(string root, byte type) {
			throw new NotSupportedException();
		}

		Record IKitConnector.GetRecordFor(SymbolName symbol, bool isSnapshot) {
			throw new NotSupportedException();
		}

		TimeSeries IKitConnector.GetTimeSeriesFor(SymbolName symbol, TimeSeriesProperties tsProps) {
			throw new NotSupportedException();
		}

		ELJKit IKitConnector.GetKit() {
			throw new NotSupportedException();
		}

		EnablementsHandler IESignalConnector.GetEnablements() {
			// Hands back the shared EnablementsHandler instance, not an empty one.
			return EnablementsHandler.Instance;
		}

		/// <summary>
		/// Exchange group, auto-suggest, symbol lookup and taxonomy calls all throw, so only the
		/// enablements getter above gives this interface a usable result.
		/// </summary>
		SLExchangeGroup[] IESignalConnector.GetGroupsForExchangeCodesAndPaths(string[] codes, string[] counts, Dictionary<string, string> hitsByPath, bool returnAllGroups) {
			throw new NotSupportedException();
		}

		SLExchangeGroup[] IESignalConnector.GetAllSLExchangeGroups() {
			throw new NotSupportedException();
		}

		BasicAutoSuggestHandler IESignalConnector.CreateAutoSuggestHandler(string keyword, string srchType) {
			throw new NotSupportedException();
		}

		BasicSymbolLookupHandler IESignalConnector.CreateSymbolLookupHandler(string query, string filter, int start, int rows) {
			throw new NotSupportedException();
		}

		Taxonomy IESignalConnector.GetTaxonomy(string path) {
			throw new NotSupportedException();
		}

		// IELJConnector

		IEnumerable<com.dallezo.jmaf.tuple.ActiveField> IELJConnector.GetAllFields() {
			// The ELJ field queries return empty sequences of their own field types, matching the
			// kit field queries above.
			return Enumerable.Empty<com.dallezo.jmaf.tuple.ActiveField>();
		}

		IEnumerable<com.dallezo.jmaf.charts.TimeSeriesField> IELJConnector.GetAllTimeSeriesFields() {
			return Enumerable.Empty<com.dallezo.jmaf.charts.TimeSeriesField>();
		}

		IEnumerable<com.dallezo.jmaf.charts.TimeSeriesField> IELJConnector.GetTimeSeriesFields(bool isIntraday) {
			return Enumerable.Empty<com.dallezo.jmaf.charts.TimeSeriesField>();
		}

		/// <summary>
		/// Mapping, chain, record, time series and session lookups on the ELJ interface throw,
		/// whatever mapping type or symbol is passed.
		/// </summary>
		com.dallezo.jmaf.mapping.MappingProvider IELJConnector.GetMappingProviderFor(int mappingType) {
			throw new NotSupportedException();
		}

		IEnumerable<com.dallezo.jmaf.charts.TimeSeriesField> IELJConnector.GetFlexFields() {
			return Enumerable.Empty<com.dallezo.jmaf.charts.TimeSeriesField>();
		}

		com.dallezo.jmaf.futureschain.FuturesChain IELJConnector.GetFuturesChainFor(string root) {
			throw new NotSupportedException();
		}

		com.dallezo.jmaf.options.OptionChain IELJConnector.GetOptionChainFor(RawSymbolName symbol, byte type) {
			throw new NotSupportedException();
		}

		com.dallezo.jmaf.tuple.ActiveRecord IELJConnector.GetActiveRecordFor(RawSymbolName symbol, bool isSnapshot) {
			throw new NotSupportedException();
		}

		com.dallezo.jmaf.charts.TimeSeries IELJConnector.GetTimeSeriesFor(com.dallezo.jmafkit.marketcenter.TimeSeriesParameters parameters) {
			throw new NotSupportedException();
		}

		com.dallezo.jmafkit.marketcenter.McSession IELJConnector.GetMcSession() {
			throw new NotSupportedException();
		}

		// IZephyrConnector

		bool IZephyrConnector.CheckCredentials(string url, string username, string token, string password, string deviceId, string otpCode, CommonUtility.ProxySettings proxySettings, out string ssoDeviceIds, out string ssoToken, out int code, out string error) {
			// Credential checks never succeed: C# requires every out value to be set before
			// returning, so each call gives the error text, empty device ids and token, code -1,
			// and false.
			error = "Unable to connect to Zephyr.";
			ssoDeviceIds = string.Empty;
			ssoToken = string.Empty;
			code = -1;
			return false;
		}

		// ILauncherConnector

		void ILauncherConnector.Authenticate() {
			// The launcher actions throw, including IsInstalled, so this connector cannot report
			// whether any environment is installed.
			throw new NotSupportedException();
		}

		void ILauncherConnector.FocusLauncher() {
			throw new NotSupportedException();
		}

		bool ILauncherConnector.IsInstalled(EnvironmentName name) {
			throw new NotSupportedException();
		}

		// IRecognitionConnector

		VallariaContext IRecognitionConnector.GetVallariaContext() {
			// Context and facet getters throw, while the two field getters below return empty
			// sequences.
			throw new NotSupportedException();
		}

		RecognitionRecordFacet IRecognitionConnector.GetVallariaFacet() {
			throw new NotSupportedException();
		}

		TimeSeriesFacet IRecognitionConnector.GetTimeSeriesFacet() {
			throw new NotSupportedException();
		}

		TimeAndSalesFacet IRecognitionConnector.GetTimeAndSalesFacet() {
			throw new NotSupportedException();
		}

		IEnumerable<RecognitionRecordField> IRecognitionConnector.GetQuoteFields() {
			return Enumerable.Empty<RecognitionRecordField>();
		}

		IEnumerable<RecognitionTimeSeriesField> IRecognitionConnector.GetTimeSeriesFields() {
			return Enumerable.Empty<RecognitionTimeSeriesField>();
		}

		DORLABEX.CScreen.SessionManager ICScreenConnector.GetSessionManager() {
			// Returns null here, where the field getters return empty sequences, so callers must
			// check for null.
			return null;
		}

		/// <summary>
		/// Like the CScreen getter, the IPA session manager getter returns null, but the IPA data
		/// provider getter below throws.
		/// </summary>
		DORLABEX.IPA.SessionManager IIPAConnector.GetSessionManager() {
			return null;
		}

		DataProvider IIPAConnector.GetDataProvider() {
			throw new NotSupportedException();
		}

		/// <summary>
		/// This public GetDataSource is a separate method from the explicit IIDAPI and IITDS
		/// versions below. All of them return null.
		/// </summary>
		public IIDAPIDataSource GetDataSource() {
			return null;
		}

		/// <summary>
		/// These three public record members throw for any input; being public, they can also be
		/// called on the class itself, not only through an interface.
		/// </summary>
		public RecordFacet GetRecordFacet() {
			throw new NotSupportedException();
		}

		/// <summary>
		/// This throws, unlike the other field getters, which return empty sequences.
		/// </summary>
		public IEnumerable<IITDSField> GetRecordFields() {
			throw new NotSupportedException();
		}

		public IITDSRecord GetRecordFor(int marketKey, bool isSnapshot, string eSignalSymbol) {
			throw new NotSupportedException();
		}

		/// <summary>
		/// Each interface needs its own explicit GetDataSource, because C# cannot declare two
		/// methods that differ only in return type; a call through IITDSConnector reaches this one.
		/// </summary>
		IITDSDataSource IITDSConnector.GetDataSource() {
			return null;
		}

		IIDAPIDataSource IIDAPIConnector.GetDataSource() {
			return null;
		}
	}

}
