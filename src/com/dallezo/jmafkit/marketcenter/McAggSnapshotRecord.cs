/*
 * Snapshot form of the aggregated record. It sends a one-off query with code 9 instead of a
 * subscription, never sends an unsubscribe, and removes itself from the session's snapshot
 * registry. The copy constructor takes the sibling's identity and aggregator fields. It then
 * either copies the sibling's loaded values and reports status 2, or sends its own query if the
 * session is connected.
 */
using System;
using System.Collections.Generic;
using com.dallezo.jmaf.tuple;
using com.dallezo.util;
using RenviRio;
using com.dallezo.jmaf;
using com.dallezo.jmaf.util;
namespace com.dallezo.jmafkit.marketcenter
{
    public class McAggSnapshotRecord : McAggRecord
    {
        private static readonly RenviRio.Logger logger = RenviRio.LoggerFactory.GetLogger(typeof(McAggSnapshotRecord));

        /// <summary>
        /// Constructor to create the record using the given Session and for the specified symbol.
        /// </summary>
        /// <param name="session">The session to which the record belongs.</param>
        /// <param name="symbol">The symbol for the active record</param>
        /// <param name="recordMonitor">The monitor interface to notify the record updates.</param>
        public McAggSnapshotRecord(McSession session, string symbol, ActiveRecordMonitor recordMonitor)
            :base(session, symbol, recordMonitor)
        { }

        /// <summary>
        /// Initialize from a sibling record 
        /// </summary>
        /// <param name="siblingRecord"></param>
        public McAggSnapshotRecord(McAggRecord siblingRecord)
        {
            myRecordMonitor = siblingRecord.myRecordMonitor;
            mySession = siblingRecord.mySession;
            mySymbol = siblingRecord.mySymbol;
            mySymbolName = siblingRecord.mySymbolName;
            myServerSymbol = siblingRecord.myServerSymbol;
            myAggSymbol = siblingRecord.myAggSymbol;
            // Internal status is recomputed from the copied symbol's prefix rather than copied.
            isInternal = mySymbol.StartsWith(McActiveRecord.INTERNAL);
            doIsupport52wFlags = siblingRecord.doIsupport52wFlags;

            // The monitor learns of the record before its name, format and time zone objects
            // exist.
            myRecordMonitor.RecordAdded(this, mySymbol);
            // The display name uses mySymbolName, not the alias that createErgonomicName would
            // choose.
            myErgonomicName = new SimpleErgonomicName(mySymbolName, mySymbolName, 0);
            myFormatDef = new SimpleLiveFormatDef(siblingRecord.FormatDefinition, 0);
            // The time zone offset is taken from the sibling's current EXCHANGE_GMT_OFFSET value.
            myTimeZoneOffset = new SimpleTimeZoneOffset(siblingRecord.ReadIntField(StandardActiveFields.EXCHANGE_GMT_OFFSET));

            myErgonomicName.AddErgonomicNameListener(this);
            myFormatDef.AddFormatDefinitionUpdateListener(this);
            myTimeZoneOffset.AddTimeZoneOffsetListener(this);

            mySession.AddCommunicationEventsListener(this);

            // Without sibling data, a query is sent only if connected. Otherwise the record stays
            // uninitialized.
            if (!siblingRecord.Initialized)
            {
                if (mySession.Connected)
                    SendSubscribeQuery();
            }
            else
            {
                myCurrentLast = siblingRecord.myCurrentLast;
                myIsDelayed = siblingRecord.myIsDelayed;
                // A new dictionary is made so that later changes to either record's map do not
                // affect the other. The stored values themselves are shared.
                myValues = new Dictionary<ActiveField, Object>(siblingRecord.myValues);
                myIsInitialized = true;
                myRecordMonitor.RecordStatusChanged(this, mySymbol, 2);
            }
        }

        /// <summary>
        /// Same packet as the base class, but with code 9, which marks this as a snapshot query.
        /// </summary>
        protected internal override void SendSubscribeQuery()
        {
            if (!"".Equals(mySymbolName))
            {
                this.SetState(1, "Downloading");

                var packet = FormSubscribePacket(9);
                mySession.SendPacketToServer (packet);
                myRecordMonitor.RecordStatusChanged(this, mySymbol, 1);

                logger.info("Sending SnapshotQuery for symbol [" + myServerSymbol + "] " + mySymbolName);
            }
        }
        /// <summary>
        /// Left empty, so closing a snapshot sends nothing to the server.
        /// </summary>
        protected internal override void SendUnsubscribeQuery()
        {
        }
        protected internal override void RemoveRecordFromRegistry()
        {
            mySession.RemoveSnapshotRecordFromRegistry(mySymbol);
        }
        public override bool AmISnapshotRecord()
        {
            return true;
        }
    }
}
