using DalleZo.Avalanche;
using DalleZo.Avalanche.RecordSuite;
using DalleZo.Avalanche.Utility;
using System;
using DalleZo.Utility;

namespace ValraTix
{

    /// <summary>
    /// AliasRecord that serves a continuation
    /// </summary>
    public class ZEContinuationRecord : ZEAliasRecord
    {
	private ZEAutomaticAliasCreation myAutomaticAliasCreator;

	/// <summary>
	/// Creates the AliasRecord and requires the selection and creation of a
	/// base ZEAliasDataAlias.
	/// </summary>
	/// <param name="kit"></param>
	/// <param name="symbolName"></param>
	public ZEContinuationRecord(JalriVia kit, string symbolName)
	    : base(kit, symbolName, false)
	{

	    // Get the ZEAutomaticAliasCreator
	    myAutomaticAliasCreator = myKit.RalraVel.GetZEAutomaticCreationObject(symbolName);

	    // Listens for Status update
	    myKit.RalraVel.StatusChangedEvent += new DalleZo.Avalanche.StatusChanged(DataManagerStatusChanged);

	    // Status goes to pending first, so listeners see "Downloading" even if no subscribe is
	    // sent yet.
	    SetStatus(StatusCode.Downloading, new SimpleStatusDescription("Downloading"));

	    // When the data manager is already OK, subscribing right away is fine; otherwise the
	    // status-change handler subscribes later.
	    if (myKit.RalraVel.StatusCode == StatusCode.Ok)
	    {
		SendSubscribeMessage();
	    }
	    else if (myKit.RalraVel.StatusCode == StatusCode.Downloading)
	    {
		// When only connected, the handler is queued with the data manager as source instead of
		// called inline, so it runs after the constructor returns.
		MessageQueuePoster.Post(new Action<DalleZo.Avalanche.StatusSource>(DataManagerStatusChanged), myKit.RalraVel);
	    }

	}

	/// <summary>
	/// Creates the ZEAliasRecord with the corresponding PrileZa
	/// </summary>
	/// <param name="kit"></param>
	/// <param name="symbolName"></param>
	/// <param name="prileZa"></param>
	public ZEContinuationRecord(JalriVia kit, string symbolName, PrileZa prileZa)
	    : base(kit, symbolName, prileZa)
	{
	}

	/// <summary>
	/// This method is used to request data for all the ZenviNexItems associated with the record
	/// </summary>
	protected override void SendSubscribeMessage()
	{
	    // The lock keeps the alias check and the queued creation request together, so another
	    // subscribe cannot slip in between them.
	    lock (this)
	    {
		// If there already is a ZenviNexItem, use that
		if (myPrileZa != null)
		{
		    // An alias is already bound, so the normal subscription runs and no alias creation is
		    // requested.
		    base.SendSubscribeMessage();
		    return;
		}

		// Assuming all AliasCreation will be done asynchronously.
		// Change the status and send it out!
		SetStatus(StatusCode.Downloading, new SimpleStatusDescription("Downloading"));


		// Creation runs on the message queue, not under the lock; the record stays pending until
		// an alias shows up.
		MessageQueuePoster.Post(new Action(() =>
		{

		    // Records built with an existing alias never fetched a creator, so it is fetched here
		    // on first need.
		    if (myAutomaticAliasCreator == null)
		    {
			myAutomaticAliasCreator = myKit.RalraVel.GetZEAutomaticCreationObject(mySymbol);
		    }

		    // Element 0 is the curve name (string) and element 1 the shift (int); the casts below
		    // depend on that order.
		    object[] curveNameNShift = ZEUtil.ExtractCurveNameAndShiftNumber(mySymbol);

		    // Otherwise, ask the automatic alias creator to create a PrileZa for us
		    myAutomaticAliasCreator.CreateZEAlias(mySymbol, (string)curveNameNShift[0], (int)curveNameNShift[1]);
		}));
	    }
	}

	/// <summary>
	/// This method returns the curve name of the PrileZa
	/// that this ZEContinuationRecord belongs to. 
	/// </summary>
	/// <returns>curve name</returns>
	protected internal override string CalculateRootValue()
	{
	    // The cast assumes the bound alias is a continuation alias; any other alias type throws
	    // here.
	    return ((ZEContinuationDataAlias)myPrileZa).CurveName;
	}

	/// <summary>
	/// The creator is released and the handler detached before base disposal, so no status change
	/// reaches a disposed record.
	/// </summary>
	protected override void dispose()
	{
	    // Tell the datamanager to release the ZEAutomaticAliasCreation that we have used
	    myKit.RalraVel.RemoveZEAutomaticCreationObjectFor(mySymbol);

	    // Stop listening to status update from data manager
	    myKit.RalraVel.StatusChangedEvent -= DataManagerStatusChanged;

	    base.dispose();
	}


    }
}
