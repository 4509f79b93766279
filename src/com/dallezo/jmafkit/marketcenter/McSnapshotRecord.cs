/*
 * Snapshot form of McActiveRecord: it sends one snapshot request for a symbol rather than holding
 * a subscription, so unsubscribing does nothing and removal goes through the session's snapshot
 * registry. A record is built either from a session and symbol, requesting at once when connected,
 * or from a sibling record, whose values it copies when the sibling is already initialized. A
 * static counter tracks how many instances are live.
 */
using System;
using System.Collections.Generic;
using com.dallezo.jmaf.tuple;
using com.dallezo.jmaf;
using com.dallezo.jmaf.util;
using com.dallezo.jmafkit.marketcenter;
using RenviRio;

namespace com.dallezo.jmafkit.marketcenter
{
	/// <summary>
	/// Snapshot quote record
	/// </summary>
	public class McSnapshotRecord : McActiveRecord
	{

		private static readonly Logger logger = LoggerFactory.GetLogger(typeof(McSnapshotRecord));

		/// <summary>
		/// Both constructors raise this, and Dispose lowers it only when myRefCount is 1 on entry,
		/// so it counts records whose last reference has not been released.
		/// </summary>
		internal static int ourTotalCount = 0;

		public McSnapshotRecord(McActiveRecord siblingRecord)
		{
			ourTotalCount++;
			myRecordMonitor = siblingRecord.myRecordMonitor;
			mySession = siblingRecord.mySession;
			mySymbol = siblingRecord.mySymbol;

			// For an internal symbol the display name is the text after the first space; with no
			// space IndexOf gives -1, Substring(0) runs, and the whole symbol is kept.
			isInternal = mySymbol.StartsWith(INTERNAL);
			if (!isInternal)
			{
				mySymbolName = mySymbol;
			}
			else
			{
				mySymbolName = mySymbol.Substring(mySymbol.IndexOf(" ") + 1);
			}

			doIsupport52wFlags = siblingRecord.doIsupport52wFlags;
			// Field substitutions are turned on only if the FieldOverrideMapper singleton holds
			// any entries at the moment this record is built.
			myUseFieldSubstitutions = !FieldOverrideMapper.Instance.Empty;
			myRecordMonitor.RecordAdded(this, mySymbol);
			myErgonomicName =
				new SimpleErgonomicName(mySymbolName, mySymbolName, status: 0);
			myFormatDef =
				new SimpleLiveFormatDef(siblingRecord.FormatDefinition, status: 0);
			myTimeZoneOffset = new SimpleTimeZoneOffset(
				siblingRecord.ReadIntField(StandardActiveFields.EXCHANGE_GMT_OFFSET)
			);
			myErgonomicName.AddErgonomicNameListener(this);
			myFormatDef.AddFormatDefinitionUpdateListener(this);
			myTimeZoneOffset.AddTimeZoneOffsetListener(this);
			mySession.AddCommunicationEventsListener(this);
			// An uninitialized sibling has no values to copy, so this record downloads its own
			// snapshot, but only if the session is connected right now.
			if (!siblingRecord.Initialized)
			{
				if (mySession.Connected)
				{
					SendSubscribeQuery();
				}
			}
			else
			{
				// The values go into a new dictionary, so adding or removing entries on either
				// record leaves the other's map alone, and the record reports UPDATABLE without
				// contacting the server.
				myCurrentLast = siblingRecord.myCurrentLast;
				myIsDelayed = siblingRecord.myIsDelayed;
				myValues = new Dictionary<ActiveField, object>(siblingRecord.myValues);
				myIsInitialized = true;
				myRecordMonitor.RecordStatusChanged(
					this,
					mySymbol,
					newStatus: TupleStatus.UPDATABLE
				);
			}
		}

		/** Constructor */
		public McSnapshotRecord(
			McSession session,
			string symbol,
			ActiveRecordMonitor recordMonitor,
			bool supports52wFlags
		)
		{
			ourTotalCount++;
			InitRecord(session, symbol, recordMonitor, supports52wFlags);
			if (mySession.Connected) SendSubscribeQuery();
		}

		public override void Dispose()
		{
			// Only a release that starts with a reference count of 1 lowers the instance counter,
			// and that happens before base.Dispose runs.
			if (myRefCount == 1)
			{
				ourTotalCount--;
			}
			base.Dispose();
		}

		/// <summary>
		/// sends a quotes subscribe request for this symbol
		/// </summary>
		protected internal override void SendSubscribeQuery()
		{
			// An empty display name sends nothing and leaves the state unchanged; a name longer
			// than 40 characters goes to ProcessInvalidSymbol and is never sent.
			if (!mySymbolName.Equals(""))
			{
				if (mySymbolName.Length > 40)
				{
					ProcessInvalidSymbol();
					return;
				}
				// The state becomes INITIALIZING before the packet is sent, and the monitor is
				// told only after sending.
				SetState(TupleStatus.INITIALIZING, "Downloading");
				byte[] requestData = FormSnapshotRequestPacket();
				mySession.SendPacketToServer(requestData);

				myRecordMonitor.RecordStatusChanged(this, mySymbol, TupleStatus.INITIALIZING);
				logger.info("Sending SnapshotQuery for symbol " + mySymbolName);
			}
		}

		/// <summary>
		/// does nothing; a snapshot record holds no subscription on the server
		/// </summary>
		protected internal override void SendUnsubscribeQuery()
		{
			/* no unsubscriptions for snapshot records */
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

		/// <summary>
		/// Snapshot deltas are ignored, so the record keeps the values it already holds.
		/// </summary>
		public override void OnQuotesSnapshotDelta(SnapshotData quotesDeltas)
		{
		}

		public static int TotalCount
		{
			get { return ourTotalCount; }
		}
	}
}
