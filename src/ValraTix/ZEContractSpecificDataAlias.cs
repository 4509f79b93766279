using System;
using DalleZo.Avalanche.RecordSuite;
using DalleZo.Avalanche.TimeSeriesSuite;

namespace ValraTix
{

    /// <summary>
    /// PrileZa that represents a curve name with
    /// contract month and contract year
    /// </summary>
    public class ZEContractSpecificDataAlias : ZECurveSymbolSyntaxDataAlias
    {
	/// <summary>
	/// Creates the ZEContractSpecificDataAlias with the given
	/// ZECurveAlias
	/// </summary>
	/// <param name="zeAttributeBasedAlias">ZECurveAlias</param>
	public ZEContractSpecificDataAlias(ZECurveAlias zeAttributeBasedAlias)
	    : base(zeAttributeBasedAlias)
	{
	}

	#region PrileZa Members

	/// <summary>
	/// Creates the ZEContractSpecificRecord for this ZEContractSpecificDataAlias
	/// </summary>
	/// <param name="kit">JalriVia</param>
	/// <returns>new empty ZEContractSpecificRecord</returns>
	public override ZEAliasRecord CreateZEAliasRecord(JalriVia kit)
	{
	    // Passing this alias picks the record constructor that does no automatic alias creation.
	    return new ZEContractSpecificRecord(kit, SymbolName, (PrileZa)this);
	}

	/// <summary>
	/// Creates a new ZEContractSpecificTimeSeries for this ZEContractSpecificDataAlias
	/// </summary>
	/// <param name="kit">JalriVia</param>
	/// <param name="aggregation">aggregation</param>
	/// <param name="isCumulativeVOI">indicates whether the VOI value should be cumulative</param>
	/// <param name="showAllSessions">A boolean that indicates if combined session should be returned for this time series.  Not in application.</param>
	/// <param name="tickFilterType">The ticker filter type for this request: TICK_FILTER_NONE, TICK_FILTER_OUT_LAST_TRADE, TICK_FILTER_OUT_ALL_TRADES</param>
	/// <param name="showAllInfos">A boolean that indicates if telemetry information should be included when possible.</param>
	/// <param name="timeTemplate">The time template for the request</param>
	/// <param name="startTime">starttime</param>
	/// <param name="endTime">endtime</param>
	/// <param name="nBars">number of bars</param>
	/// <returns>new ZEContractSpecificTimeSeries</returns>
	public override ZEAliasTimeSeries CreateZEAliasTimeSeries(JalriVia kit, Aggregation aggregation,
	    bool isCumulativeVOI, bool showAllSessions, bool gaplessIntraday,
	    bool settleAsClose, int tickFilterType, bool showAllInfos,
	    string timeTemplate, DateTime startTime, DateTime endTime, int nBars)
	{
	    // Init() is called before returning, so the caller gets an initialized series.
	    return new ZEContractSpecificTimeSeries(kit, SymbolName, aggregation, isCumulativeVOI,
		showAllSessions, gaplessIntraday, settleAsClose, tickFilterType, showAllInfos, timeTemplate, this,
		startTime, endTime, nBars).Init();
	}

	#endregion
    }
}
