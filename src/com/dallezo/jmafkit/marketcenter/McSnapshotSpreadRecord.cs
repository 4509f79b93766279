/*
 * Snapshot form of McSpreadRecord, removed through the session's snapshot registry. One
 * constructor starts from a session and symbol, marks the record as downloading and sets up only
 * the symbols. The other copies a sibling spread's state and clones its two leg records. PostInit,
 * from WithPostInitialization, later runs InitSymbols2.
 */
using com.dallezo.jmaf;
using com.dallezo.jmaf.tuple;
using RenviRio;

namespace com.dallezo.jmafkit.marketcenter
{
	/// <summary>
	/// Snapshot quote record
	/// </summary>
	public class McSnapshotSpreadRecord : McSpreadRecord, WithPostInitialization
	{
		public McSnapshotSpreadRecord(McSession session, string symbol)
		{
			InitRecord(session, symbol);
			SetState(TupleStatus.INITIALIZING, "Downloading");
			// InitSymbols2 would also set up the submitted order events, which a snapshot does not need
			InitSymbols();
		}

		public McSnapshotSpreadRecord(McSpreadRecord siblingRecord)
		{
			InitRecord(siblingRecord.mySession, siblingRecord.mySymbol);
			// Status and description are copied as they stand, so a sibling that is still
			// downloading yields a copy marked the same way.
			SetState(siblingRecord.Status, siblingRecord.StatusDescription.ToString());
			// The Clone() results are stored instead of the sibling's own leg objects, and a null
			// leg stays null.
			myLeftSpreadRecord = siblingRecord.myLeftSpreadRecord != null ? (McActiveRecord) siblingRecord.myLeftSpreadRecord.Clone() : null;
			myRightSpreadRecord =  siblingRecord.myRightSpreadRecord != null ? (McActiveRecord) siblingRecord.myRightSpreadRecord.Clone() : null;
			myIsServerSpread = siblingRecord.myIsServerSpread;
			mySymbol1Name = siblingRecord.mySymbol1Name;
			mySymbol2Name = siblingRecord.mySymbol2Name;
			mySettleChange = siblingRecord.mySettleChange;
			mySchgOld = siblingRecord.mySchgOld;
			mySchgNew =	siblingRecord.mySchgNew;
			myOldSettle1 =	siblingRecord.myOldSettle1;
			myNewSettle1 =	siblingRecord.myNewSettle1;
			myOldSettle2 =	siblingRecord.myOldSettle2;
			myNewsettle2 =	siblingRecord.myNewsettle2;
			myNameInverted =	siblingRecord.myNameInverted;
			mySettleCalcInverted =	siblingRecord.mySettleCalcInverted;
			mySpreadCalcInverted =	siblingRecord.mySpreadCalcInverted;
		}

		public override void PostInit()
		{
			InitSymbols2();
		}

		protected internal override void RemoveRecordFromRegistry()
		{
			mySession.RemoveSnapshotRecordFromRegistry(mySymbol);
		}

		/// <summary>
		/// Returns if record is for snapshot
		/// </summary>
		public override bool AmISnapshotRecord()
		{
			return true;
		}
	}
}
