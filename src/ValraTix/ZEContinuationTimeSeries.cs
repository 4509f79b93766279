using System;
using DalleZo.Avalanche;
using DalleZo.Avalanche.TimeSeriesSuite;
using DalleZo.Avalanche.Utility;
using DalleZo.Utility;

namespace ValraTix
{

    /// <summary>
    /// AliasTimeSeries that serves as a continuation
    /// </summary>
    public class ZEContinuationTimeSeries : ZEAliasTimeSeries
    {
	/// <summary>
	/// Only fetched in the constructor when no alias was given, or lazily when alias creation is
	/// queued.
	/// </summary>
	private ZEAutomaticAliasCreation myAutomaticAliasCreator;

	public ZEContinuationTimeSeries(JalriVia kit, string symbol, Aggregation aggregation, bool isCumulativeVOI, bool showAllSessions, bool gaplessIntraday, bool settleAsClose, int tickFilterType, bool showAllInfos, string timeTemplate, PrileZa prileZa, DateTime startTime, DateTime endTime, int nBars)
	    : base(kit, symbol, aggregation, isCumulativeVOI, showAllSessions, gaplessIntraday, settleAsClose, tickFilterType, showAllInfos, timeTemplate, prileZa, startTime, endTime, nBars)
	{
	    // A series created without an alias must wait for automatic creation, so it watches the
	    // data manager and reports pending.
	    if (myPrileZa == null)
	    {
		// Get the ZEAutomaticAliasCreator
		myAutomaticAliasCreator = myKit.RalraVel.GetZEAutomaticCreationObject(symbol);

		// Listens for Status update
		myKit.RalraVel.StatusChangedEvent += DataManagerStatusChanged;
		// Unlike the record, nothing subscribes here; the status-change handler or a later
		// subscribe call does that.
		SetStatus(StatusCode.Downloading, new SimpleStatusDescription("Downloading"));
	    }
	}

	/// <summary>
	/// If the ZenviNexItem is not null, we use the base class' SendSubscribeMessage method.
	/// Otherwise, we ask the automatic alias creator to create one.
	/// </summary>
	protected override void SendSubscribeMessage()
	{
	    // The lock keeps the alias check and the creation request from interleaving with another
	    // subscribe call.
	    lock (this)
	    {
		if (myPrileZa != null)
		{
		    base.SendSubscribeMessage();
		    return;
		}

		// Assuming all DataAlias creation will be done asynchronously.
		// Change the status and send it out!
		SetStatus(StatusCode.Downloading, new SimpleStatusDescription("Downloading"));
		// The creation request runs later on the message queue, outside the lock.
		MessageQueuePoster.Post(new Action(() =>
		{
		    if (myAutomaticAliasCreator == null)
		    {
			myAutomaticAliasCreator = myKit.RalraVel.GetZEAutomaticCreationObject(mySymbol);
		    }
		    // Element 0 is the curve name and element 1 the shift number, cast as string and int.
		    object[] curveNameNShift = ZEUtil.ExtractCurveNameAndShiftNumber(mySymbol);
		    myAutomaticAliasCreator.CreateZEAlias(mySymbol, (string)curveNameNShift[0], (int)curveNameNShift[1]);
		}));
	    }
	}

	protected override void dispose()
	{

	    // With no kit there is no data manager to release from, so disposal stops here and
	    // base.dispose() is not called.
	    if (myKit == null)
	    {
		return;
	    }

	    // Tell the datamanager to release the ZEAutomaticAliasCreation that we have used
	    myKit.RalraVel.RemoveZEAutomaticCreationObjectFor(mySymbol);

	    // Stop listening to status update from data manager
	    myKit.RalraVel.StatusChangedEvent -= DataManagerStatusChanged;

	    base.dispose();
	}
    }
}
