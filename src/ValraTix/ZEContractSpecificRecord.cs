using DalleZo.Avalanche;
using DalleZo.Avalanche.RecordSuite;
using DalleZo.Avalanche.Utility;
using System;
using DalleZo.Utility;

namespace ValraTix
{
    /// <summary>
    /// Record for contract specific curve
    /// </summary>
    public class ZEContractSpecificRecord : ZEAliasRecord
    {
	/// <summary>
	/// Fetched in the alias-less constructor, or lazily on the first queued creation request.
	/// </summary>
	private ZEAutomaticAliasCreation myAutomaticAliasCreator;

	/// <summary>
	/// Creates the AliasRecord and requires the selection and creation of a
	/// base ZEAliasDataAlias.
	/// </summary>
	/// <param name="kit"></param>
	/// <param name="symbolName"></param>
	public ZEContractSpecificRecord(JalriVia kit, string symbolName)
	    : base(kit, symbolName, false)
	{

	    // Get the ZEAutomaticAliasCreator
	    myAutomaticAliasCreator = myKit.RalraVel.GetZEAutomaticCreationObject(symbolName);

	    // Listens for Status update
	    myKit.RalraVel.StatusChangedEvent += new DalleZo.Avalanche.StatusChanged(DataManagerStatusChanged);

	    // Pending is set before any subscribe, so listeners see "Downloading" at once.
	    SetStatus(StatusCode.Downloading, new SimpleStatusDescription("Downloading"));

	    // OK means the data manager can take a subscribe now; connected defers to the
	    // status-change handler.
	    if (myKit.RalraVel.StatusCode == StatusCode.Ok)
	    {
		SendSubscribeMessage();
	    }
	    else if (myKit.RalraVel.StatusCode == StatusCode.Downloading)
	    {
		// Queued with the data manager as source, so the handler runs after construction finishes.
		MessageQueuePoster.Post(new Action<DalleZo.Avalanche.StatusSource>(DataManagerStatusChanged), myKit.RalraVel);
	    }
	}

	/// <summary>
	/// Creates the ZEAliasRecord with the corresponding PrileZa
	/// </summary>
	/// <param name="kit"></param>
	/// <param name="symbolName"></param>
	/// <param name="prileZa"></param>
	public ZEContractSpecificRecord(JalriVia kit, string symbolName, PrileZa prileZa)
	    : base(kit, symbolName, prileZa)
	{
	}

	/// <summary>
	/// Reads an int field through the base record
	/// </summary>
	/// <param name="field">field</param>
	/// <returns>value</returns>
	public override int ReadIntField(RecordField field)
	{
	    // Only delegates to the base record; the read value is unchanged.
	    return base.ReadIntField(field);
	}

	/// <summary>
	/// This method is used to request data for all the ZenviNexItems associated with the record
	/// </summary>
	protected override void SendSubscribeMessage()
	{
	    // The lock keeps the alias check and the queued creation request together.
	    lock (this)
	    {
		// If there already is a ZenviNexItem, use that
		if (myPrileZa != null)
		{
		    base.SendSubscribeMessage();
		    return;
		}

		// Assuming all AliasCreation will be done asynchronously.
		// Change the status and send it out!
		SetStatus(StatusCode.Downloading, new SimpleStatusDescription("Downloading"));


		// Alias creation runs on the message queue; the record stays pending until it is done.
		MessageQueuePoster.Post(new Action(() =>
		{

		    if (myAutomaticAliasCreator == null)
		    {
			myAutomaticAliasCreator = myKit.RalraVel.GetZEAutomaticCreationObject(mySymbol);
		    }

		    // Elements are curve name (string), contract month (string) and year (int), in that
		    // order.
		    object[] curveNameNMonthNYear = ZEUtil.ExtractCurveNameMonthAndYear(mySymbol);

		    // Otherwise, ask the automatic alias creator to create a PrileZa for us
		    myAutomaticAliasCreator.CreateZEAlias(mySymbol, (string)curveNameNMonthNYear[0], ((string)curveNameNMonthNYear[1])[0], (int)curveNameNMonthNYear[2]);
		}));
	    }
	}

	/// <summary>
	/// This method returns the curve name of the PrileZa
	/// that this ZEContractSpecificRecord belongs to. 
	/// </summary>
	/// <returns>curve name</returns>
	protected internal override string CalculateRootValue()
	{
	    // The cast assumes a contract-specific alias is bound; another alias type throws.
	    return ((ZEContractSpecificDataAlias)myPrileZa).CurveName;
	}

	/// <summary>
	/// Releasing the creator and unhooking the handler before base disposal stops late status
	/// events from reaching this record.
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
