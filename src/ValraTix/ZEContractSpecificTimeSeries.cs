using System;
using DalleZo.Avalanche;
using DalleZo.Avalanche.TimeSeriesSuite;
using DalleZo.Avalanche.Utility;
using DalleZo.Utility;

namespace ValraTix
{

    /// <summary>
    /// AliasTimeSeries for Contract Specific
    /// </summary>
    public class ZEContractSpecificTimeSeries : ZEAliasTimeSeries
    {
	private ZEAutomaticAliasCreation myAutomaticAliasCreator;

	/// <summary>
	/// Constructs the ZEContractSpecificTimeSeries
	/// </summary>
	/// <param name="kit">kit</param>
	/// <param name="symbol">symbol</param>
	/// <param name="aggregation">aggregation</param>
	/// <param name="isCumulativeVOI">is cumulative VOI?</param>
	/// <param name="showAllSessions">show all sessions?</param>
	/// <param name="tickFilterType">Tick filter type</param>
	/// <param name="showAllInfos">show all infos?</param>
	/// <param name="timeTemplate">time template</param>
	/// <param name="prileZa">PrileZa</param>
	/// <param name="startTime">time series start time</param>
	/// <param name="endTime">time series end time</param>
	/// <param name="nBars">number of bars</param>
	public ZEContractSpecificTimeSeries(JalriVia kit, string symbol, Aggregation aggregation, bool isCumulativeVOI, bool showAllSessions, bool gaplessIntraday, bool settleAsClose, int tickFilterType, bool showAllInfos, string timeTemplate, PrileZa prileZa, DateTime startTime, DateTime endTime, int nBars)
			: base(kit, symbol, aggregation, isCumulativeVOI, showAllSessions, gaplessIntraday, settleAsClose, tickFilterType, showAllInfos, timeTemplate, prileZa, startTime, endTime, nBars)
	{
	    // Without an alias the series watches the data manager and stays pending until automatic
	    // creation provides one.
	    if (myPrileZa == null)
	    {
		// Get the ZEAutomaticAliasCreator
		myAutomaticAliasCreator = myKit.RalraVel.GetZEAutomaticCreationObject(symbol);

		// Listens for Status update
		myKit.RalraVel.StatusChangedEvent += DataManagerStatusChanged;
		// No subscribe is sent from the constructor; that comes from the status handler or a later
		// subscribe call.
		SetStatus(StatusCode.Downloading, new SimpleStatusDescription("Downloading"));
	    }
	}

	/// <summary>
	/// This method is used to request data for all the ZenviNexItems associated with the record
	/// </summary>
	protected override void SendSubscribeMessage()
	{
	    // The lock keeps the alias check and the creation request from interleaving with a
	    // concurrent subscribe.
	    lock (this)
	    {
		if (myPrileZa != null)
		{
		    base.SendSubscribeMessage();
		}
		else
		{
		    // Assuming all DataAlias creation will be done asynchronously.
		    // Change the status and send it out!
		    SetStatus(StatusCode.Downloading, new SimpleStatusDescription("Downloading"));
		    // The creation request is queued and runs outside the lock.
		    MessageQueuePoster.Post(new Action(() =>
		    {
			if (myAutomaticAliasCreator == null)
			{
			    myAutomaticAliasCreator = myKit.RalraVel.GetZEAutomaticCreationObject(mySymbol);
			}

			// Elements are curve name, month string and year int; only the first character of the
			// month is used below.
			object[] curveNameMNYear = ZEUtil.ExtractCurveNameMonthAndYear(mySymbol);

			myAutomaticAliasCreator.CreateZEAlias(mySymbol, (string)curveNameMNYear[0], ((string)curveNameMNYear[1])[0], (int)curveNameMNYear[2]);
		    }));
		}
	    }
	}

	protected override void dispose()
	{
	    // With no kit disposal stops early, and base.dispose() is not reached.
	    if (myKit == null)
	    {
		return;
	    }

	    // Tell the datamanager to release the ZEAutomaticAliasCreation that we have used
	    myKit.RalraVel.RemoveZEAutomaticCreationObjectFor(mySymbol);

	    // Stop listening to status update from data manager
	    myKit.RalraVel.StatusChangedEvent -= DataManagerStatusChanged;

	    // Dispose the object.
	    base.dispose();
	}

    }
}
