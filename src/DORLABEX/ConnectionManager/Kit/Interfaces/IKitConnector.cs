using System;
using System.Collections.Generic;
using CommonUtility;
using DORLABEX.ConnectionManager.Common.Interfaces;
using DORLABEX.ConnectionManager.Kit.Entities;
using EvbeRix;
using DalleZo.Avalanche;
using DalleZo.Avalanche.RecordSuite;
using DalleZo.Avalanche.TimeSeriesSuite;

namespace DORLABEX.ConnectionManager.Kit.Interfaces
{
	public interface IKitConnector : IConnector<Input, Output>, IConnector, IDisposable
	{
		/// <summary>
		/// This must be called before Step will connect; until then the status stays Idle.
		/// </summary>
		void Initialize(ZephyrLoginHandler zephyrLoginHandler, EServerConnectionType connectionType);

		/// <summary>
		/// Return all record fields
		/// </summary>
		/// <returns>Enumerable of Record fields</returns>
		IEnumerable<RecordField> GetAllFields();

		/// <summary>
		/// Return all time series fields
		/// </summary>
		/// <param name="isIntraday">Intraday TimeSeries?</param>
		/// <returns>Enumerable of Time Series fields</returns>
		IEnumerable<TimeSeriesField> GetTimeSeriesFields(bool isIntraday);

		/// <summary>
		/// Return all Flex Fields info.
		/// </summary>
		IEnumerable<ELJFieldInfo> GetFlexFieldsInfo();

		/// <summary>
		/// Returns TimeSeriesField for all flex fields
		/// </summary>
		IEnumerable<TimeSeriesField> GetFlexFields();

		/// <summary>
		/// Returns the FuturesChain for the specified root
		/// </summary>
		/// <param name="root">The root Symbol</param>
		/// <param name="liveOnly">Used to specify whether or not to retrieve Live contracts only; otherwise historical and live are included</param>
		/// <returns>IFuturesChain</returns>
		IFuturesChain GetFuturesChainFor(string root, bool liveOnly);

		/// <summary>
		/// Returns the option chain for the specified root.
		/// </summary>
		/// <param name="root">The root option symbol</param>
		/// <param name="type">Option chain type</param>
		IOptionChain GetOptionChainFor(string root, byte type);

		/// <summary>
		/// Returns a Record object for the specified symbol with the specified fields.
		/// </summary>
		/// <param name="symbol">The symbol to track</param>
		/// <param name="isSnapshot">Request snapshot?</param>
		/// <returns>Record</returns>
		Record GetRecordFor(SymbolName symbol, bool isSnapshot);

		/// <summary>
		/// Returns the time series.
		/// </summary>
		/// <param name="symbol">The symbol to track</param>
		/// <param name="tsProps">Time series properties</param>
		/// <returns>Time Series</returns>
		TimeSeries GetTimeSeriesFor(SymbolName symbol, TimeSeriesProperties tsProps);

		/// <summary>
		/// This may return null when the connector is disconnected, or when a proxy has no owning
		/// connector.
		/// </summary>
		ELJKit GetKit();
	}
}
