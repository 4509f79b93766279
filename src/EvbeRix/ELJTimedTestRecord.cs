/*
 * A fake record that takes its field list from the symbol name and, every five seconds, changes
 * exactly one field. It first fills fields with random values one per tick, then clears them one
 * per tick, and repeats. Each change raises FieldsChangedEvent with that one field. Timer
 * callbacks are reposted so that state changes and events happen on the message-queue posting
 * thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DalleZo.Avalanche;
using DalleZo.Avalanche.RecordSuite;
using DalleZo.Avalanche.Utility;
using DalleZo.Utility;
using System.Timers;

namespace EvbeRix
{
    public class ELJTimedTestRecord : RefCountedStatusSource, Record
    {
        /// <summary>
        /// True while null fields are being filled, and false while filled fields are being
        /// cleared.
        /// </summary>
        bool myPopulating = true;
        Random myRandom = new Random();
        public ELJTimedTestRecord(ELJKit kit, SymbolName symbolName) : base( StatusCode.Ok, new SimpleStatusDescription( "Ok" ) ) 
        {

                mySymbolName = symbolName.Decoded;

                // Whatever follows the prefix-length characters is split on '|', so
                // "!TIMEDTESTREC|Bid|Ask" yields "Bid" and "Ask". A decoded name shorter than the
                // prefix makes Substring throw.
                string[] splt = mySymbolName.Substring("!TIMEDTESTREC".Length).Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                HashSet<string> fNames = new HashSet<string>(splt, StringComparer.OrdinalIgnoreCase);

                // Only presentable fields whose Name matches, ignoring case, are kept. Unknown
                // names are silently dropped.
                myFields = ELJRecord.AllFields.Where(x => x.IsPresentable && fNames.Contains(x.Name)).ToHashSet();

            // An empty or unmatched list falls back to BID and ASK.
            if (myFields.Count == 0)
                myFields = new HashSet<RecordField> { StandardRecordFields.BID, StandardRecordFields.ASK};

            // A null value marks a field as not yet populated.
            myValues = new Dictionary<RecordField, object>();
            foreach(RecordField fld in myFields)
            {
                myValues[fld] = null;
            }

            myTimer = new Timer(5000);
            myTimer.Elapsed += onMyTimer_Elapsed;
            myTimer.Start();
        }

        private void onMyTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // A call off the posting thread is requeued there and then ignored, so myValues is
            // only touched on that thread.
            if(!MessageQueuePoster.IsPostingThread)
            {
                MessageQueuePoster.Post(new ElapsedEventHandler(onMyTimer_Elapsed), sender, e);
                return;
            }
            // The method returns right after one change, so the enumeration never continues past a
            // modification. With BID and ASK it runs: set BID, set ASK, switch mode silently,
            // clear BID, clear ASK, switch back. That makes six ticks per cycle.
            if(myPopulating)
            {
                foreach(RecordField fld in myValues.Keys)
                {
                    if(myValues[fld] == null)
                    {
                        myValues[fld] = getRandomValue(fld.FieldType);
                        fireFieldsChanged(fld);
                        return;
                    }
                }
                myPopulating = false;
            } else
            {
                foreach (RecordField fld in myValues.Keys)
                {
                    if (myValues[fld] != null)
                    {
                        myValues[fld] = null;
                        fireFieldsChanged(fld);
                        return;
                    }
                }
                myPopulating = true;
            }
        }

        void fireFieldsChanged(RecordField fld)
        {
            FieldsChangedEvent?.Invoke(this, new RecordField[] { fld });
        }

        private object getRandomValue(Type type)
        {
            if (type == typeof(Price)) return new Price(myRandom.NextDouble()*100);
            if (type == typeof(double)) return myRandom.NextDouble()*100;
            if (type == typeof(int)) return myRandom.Next(1,1000);
            if (type == typeof(long)) return (long)myRandom.Next(1, 1000);
            if (type == typeof(string)) return "S" + myRandom.Next(1, 1000).ToString();
            if (type == typeof(bool)) return myRandom.Next(1, 1000) > 500;
            // Unlisted types get an empty string rather than a typed value.
            return "";
        }

        /// <summary>
        /// Returns every ELJRecord field, not only the ones this record changes.
        /// </summary>
        public RecordField[] GetFields()
        {
            return ELJRecord.AllFields;
        }

        public object ReadField(RecordField field)
        {
            // Null entries and fields outside myFields both read as the undefined value for the
            // field's type.
            if (myValues.ContainsKey(field) && myValues[field] != null) return myValues[field];
            return Value.GetUndefinedFor(field.FieldType);
        }

        public void Refresh()
        {
        }

        protected override void dispose()
        {
            if(myTimer != null)
            {
                myTimer.Stop();
                myTimer.Dispose();
                // Clearing the reference makes a second dispose skip this block.
                myTimer = null;
            }
        }

        public bool Initialized => true;

        public bool IsSnapshot { get; set; }
        private string mySymbolName;
        private HashSet<RecordField> myFields;
        private Timer myTimer;
        private Dictionary<RecordField, object> myValues;
        public string ShortName => mySymbolName;
        public string LongName => mySymbolName;
        public event FieldsChangedDelegate FieldsChangedEvent;
        public event ErgonomicNameChanged ErgonomicNameChanged;
    }
}
