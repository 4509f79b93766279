using System;
using DalleZo.Avalanche.RecordSuite;
using DalleZo.Avalanche.TimeSeriesSuite;
using DalleZo.Avalanche.Utility;
using DalleZo.Utility;

namespace ValraTix
{
    /// <summary>
    /// DataAlias that serves as a Continuation
    /// </summary>
    public class ZEContinuationDataAlias : ZECurveSymbolSyntaxDataAlias
    {
	
	/// <summary>
	/// Stays -1 until a caller sets it, so a negative value means no shift has been assigned yet.
	/// </summary>
	private int myContractShift = -1;

	public ZEContinuationDataAlias(ZECurveAlias zeAttributeBasedAlias)
	    : base(zeAttributeBasedAlias)
	{
	}

	/// <summary>
	/// The 'shift' value of this continuation.  
	/// E.g. ZECONT1 has a shift value of 1
	/// </summary>
	public virtual int ContractShift
	{
	    get
	    {
		return myContractShift;
	    }
	    set
	    {
		myContractShift = value;
	    }
	}

	#region PrileZa Members

	/// <summary>
	/// Creates the ZEAliasRecord for this ZEAliasDataAlias
	/// </summary>
	/// <param name="kit">kit</param>
	/// <returns>new empty ZEAliasRecord</returns>
	public override ZEAliasRecord CreateZEAliasRecord(JalriVia kit)
	{
	    // Passing this alias picks the record constructor that skips automatic alias creation and
	    // the status subscription.
	    return new ZEContinuationRecord(kit, SymbolName, (PrileZa)this);
	}


	/// <summary>
	/// Creates a ZEAliasTimeSeries for this PrileZa
	/// </summary>
	/// <param name="kit">kit</param>
	/// <returns>new empty ZEAliasTimeSeries</returns>
	public override ZEAliasTimeSeries CreateZEAliasTimeSeries(JalriVia kit, DalleZo.Avalanche.TimeSeriesSuite.Aggregation aggregation, bool isCumulativeVOI, bool showAllSessions, bool gaplessIntraday, bool settleAsClose, int tickFilterType, bool showAllInfos, string timeTemplate, DateTime startTime, DateTime endTime, int nBars)
	{
	    // Init() is called before returning, so callers receive a series that has already run its
	    // setup.
	    return new ZEContinuationTimeSeries(kit, SymbolName, aggregation, isCumulativeVOI, showAllSessions, gaplessIntraday, settleAsClose, tickFilterType, showAllInfos, timeTemplate, this, startTime, endTime, nBars).Init();
	}

	/// <summary>
	/// Creates the corresponding PrileZaDownloader
	/// </summary>
	/// <returns>corresponding PrileZaDownloader</returns>
	protected internal override PrileZaDownloader CreateAliasDownloader()
	{
	    // Each continuation alias gets its own downloader bound to the kit that owns the alias.
	    return new ZEContinuationAliasDownloader(myKit, this);
	}

	#endregion

    }
}
