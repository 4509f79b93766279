/*
 * Keeps a process-wide set of HistoricTimeRTDRecord objects and, once per wall-clock minute,
 * queues a CalendarTimerFired call for each one through MessageQueuePoster. Register adds a record
 * and lazily creates the single instance, whose one-second timer does the checking; Unregister
 * only removes the record. The static set is guarded by a lock on itself, because callers and the
 * timer's Elapsed handler both use it.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using CommonUtility;
using DalleZo.Avalanche.RecordSuite;
using DalleZo.Avalanche.Utility;
using DalleZo.Utility;
using Logger = CommonUtility.Logger;
using System.Timers;


namespace DalleZo.Avalanche.HistoricRecord
{
    class CalendarTimer
    {
        public static void Register( HistoricTimeRTDRecord record )
        {
            lock ( myRecords )
            {
                if ( !myRecords.Contains( record ) )
                    myRecords.Add( record );

                // Created at most once, under the lock; the instance keeps running even after
                // every record is unregistered.
                if ( myInstance == null )
                    myInstance = new CalendarTimer();
            }
        }

        public static void Unregister( HistoricTimeRTDRecord record )
        {
            lock ( myRecords )
            {
                myRecords.Remove( record );
            }
        }

        private CalendarTimer()
        {
            myTimer = new Timer( 1000 );
            myTimer.AutoReset = true;
            myTimer.Elapsed += myTimer_Elapsed;
            myTimer.Start();
        }

        private void myTimer_Elapsed( object sender, ElapsedEventArgs e )
        {
            // On the first tick the current time is stored, so the minute check below cannot fire
            // on that tick.
            if ( myTimeLastFired == DateTime.MinValue )
                myTimeLastFired = DateTime.UtcNow;

            // Only the Minute component is compared. For example, last fired at 10:05:59 and now
            // 10:06:00 gives 5 != 6, so it fires. The one-second ticks catch each minute change
            // within about a second.
            if ( DateTime.UtcNow.Minute != myTimeLastFired.Minute )
            {
                myTimeLastFired = DateTime.UtcNow;

                lock ( myRecords )
                {
                    if(myRecords.Count > 0)
                        Logger.Log.Debug( "CalendarTimer elapsed, firing events" );

                    foreach ( var record in myRecords )
                    {
                        // A local copy, so each queued action captures its own record.
                        var r = record;
                        MessageQueuePoster.PostAction( () => r.CalendarTimerFired() );
                    }
                }
            }
        }

        static readonly HashSet<HistoricTimeRTDRecord> myRecords = new HashSet<HistoricTimeRTDRecord>();

        private Timer myTimer;
        private DateTime myTimeLastFired = DateTime.MinValue;
        private static CalendarTimer myInstance;
    }
}
