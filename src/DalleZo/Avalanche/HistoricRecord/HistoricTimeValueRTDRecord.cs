/*
 * Exposes one bar time, picked by index from a shared timeline record, as a Record with a single
 * BAR_TIME field. The constructor takes a reference on the timeline and subscribes to its field
 * and status events. dispose undoes both and nulls the timeline. Field changes on the timeline are
 * re-raised as BAR_TIME changes only while the timeline holds times, and a timeline error is
 * copied into this record's status.
 */
using System;

using CommonUtility;
using DalleZo.Avalanche;
using DalleZo.Avalanche.Utility;
using DalleZo.Utility;
using DalleZo.Avalanche.HistoricRecord;
using DalleZo.Avalanche.RecordSuite;

namespace DalleZo.Avalanche.HistoricRecord
{
    public class HistoricTimeValueRTDRecord : RefCountedStatusSource, Record
    {
        private readonly int myIndex;
        private HistoricTimeRTDRecord myTimelineRecord;

        public HistoricTimeValueRTDRecord( HistoricTimeRTDRecord timelineRecord, int index ) 
        {
            myIndex = index;
            myTimelineRecord = timelineRecord;
            if ( myTimelineRecord != null )
            {
                myTimelineRecord.IncrementRefCount();

                myTimelineRecord.FieldsChangedEvent += myTimelineRecord_FieldsChangedEvent;
                myTimelineRecord.StatusChangedEvent += myTimelineRecord_StatusChangedEvent;
                // If the timeline is not downloading, its data may already be present. A
                // field-change notification is therefore queued instead of waiting for the next
                // timeline event.
                if ( myTimelineRecord.StatusCode != StatusCode.Downloading )
                    MessageQueuePoster.Post( new Action( () => myTimelineRecord_FieldsChangedEvent( myTimelineRecord, null ) ) );
            }
        }

        private void myTimelineRecord_StatusChangedEvent( StatusSource source )
        {
            // Only Error is carried over. Other timeline statuses leave this record's status as it
            // is, so a cleared error is not reset here.
            if ( source.StatusCode == StatusCode.Error )
            {
                SetStatus( source.StatusCode, source.StatusDescription );
            }
        }

        private void myTimelineRecord_FieldsChangedEvent( Record record, RecordField[] changedFields )
        {
            if ( myTimelineRecord == null )
                return;

            if ( myTimelineRecord.DateTimes != null && myTimelineRecord.DateTimes.Count > 0 && FieldsChangedEvent != null )
                FieldsChangedEvent( this, new[] { StandardRecordFields.BAR_TIME } );
        }

        public RecordField[] GetFields()
        {
            return new[] { StandardRecordFields.BAR_TIME };
            
        }

        public object ReadField( RecordField field )
        {
            // SYMBOL always reads as empty, even when this record is in error.
            if ( field == StandardRecordFields.SYMBOL )
                return string.Empty;

            if ( StatusCode == StatusCode.Error )
                return StatusDescriptionUtils.SafeGetText( StatusDescription );

            if ( field == StandardRecordFields.BAR_TIME )
            {
                var barTime = myTimelineRecord.GetTimeAtIndex( myIndex );
                // An index with no time yields an Error value rather than null.
                if ( !barTime.HasValue )
                    return new Error( 0, "No data" );
                // For daily or longer aggregation the time is shifted to midday. For example, a
                // bar stamped 00:00 reads as 12:00 on the same date.
                if ( barTime.HasValue && myTimelineRecord.Aggregation.IsDailyOrGreater )
                    return barTime.Value.AddHours( 12 );
                return barTime;
            }

            // Any field other than SYMBOL and BAR_TIME reads as null when not in error.
            return null;
        }

        public event FieldsChangedDelegate FieldsChangedEvent;

        public bool Initialized => myTimelineRecord.Initialized;

        public bool IsSnapshot
        {
            // A snapshot means the timeline has a fixed, non-floating time range. The setter
            // ignores assignments.
            get { return myTimelineRecord != null && myTimelineRecord.TimeRange != null && !myTimelineRecord.TimeRange.IsFloating; }
            set { }
        }

        public void Refresh()
        {
            myTimelineRecord.Refresh();
        }

        protected override void dispose()
        {
            releaseTimeRecord();
        }

        private void releaseTimeRecord()
        {
            if ( myTimelineRecord != null )
            {
                myTimelineRecord.FieldsChangedEvent -= myTimelineRecord_FieldsChangedEvent;
                myTimelineRecord.StatusChangedEvent -= myTimelineRecord_StatusChangedEvent;
                // The reference taken in the constructor is released only after unsubscribing, so
                // no timeline event reaches this record afterwards.
                myTimelineRecord.DecrementRefCount();
                myTimelineRecord = null;
            }
        }
    }
}
