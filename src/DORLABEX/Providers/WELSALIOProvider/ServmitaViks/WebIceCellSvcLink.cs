/*
 * Serves one cell request of the form "symbol:field". The constructor parses the request, looks up
 * the field and record in the provider's data source, and subscribes to the record's FieldsChanged
 * event. SetValue writes either the record's error text or the field's converted value into the
 * reply. It runs once at construction if the record is Ok, then again each time the watched field
 * changes. Release unsubscribes and gives the record back through DecrementRefCount.
 */
using System;
using System.Collections.Generic;
using DORLABEX.Base.WebIce;
using DORLABEX.WELSALIO.Data;
using DORLABEX.WELSALIO.Interfaces;
using CU.ShMem;
using DalleZo.Avalanche;

namespace DORLABEX.Providers.WELSALIOProvider.ServmitaViks
{
    public class WebIceCellSvcLink : WebIceCellSvcLinkBase
    {
        private string mySymbol = null;
        private WELSALIOField myField = null;
        private WELSALIORecord myRecord = null;
        private bool myFirstReplySent = false;

        public WebIceCellSvcLink(NodeSvcLink link) : base(link)
        {
            var dataSource = WELSALIOProvider.Instance.DataSource;
            // Empty pieces are dropped, so "ABC::Bid" still yields two parts, while "ABC:Bid:x"
            // yields three and is rejected.
            var parts = RqView.GetString().Split(new []{':'}, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length != 2)
            {
                SetError("Malformed input");
                return;
            }
            // A symbol made only of spaces, as in " :Bid", passes the split but is refused here.
            if (string.IsNullOrWhiteSpace(parts[0]))
            {
                SetError("Missing Symbol Name");
                return;
            }
            myField = dataSource.GetFieldByWebICEName(parts[1]);
            if (myField == null)
            {
                SetError("Field " + parts[1] + " not found");
                return;
            }
            mySymbol = parts[0];
            myRecord = dataSource.GetRecordFor(mySymbol) as WELSALIORecord;
            // The subscription is made before the status check. If the record is not yet Ok, the
            // first reply waits for a change event.
            myRecord.FieldsChanged += onRecordFieldsChanged;
            if (myRecord.StatusCode == StatusCode.Ok)
            {
                SetValue();
            }
        }

        private void onRecordFieldsChanged(IITDSRecord record, HashSet<IITDSField> changedFields)
        {
            // The handler receives events for every field of the record, so changes to other
            // records or fields are ignored.
            if (!ReferenceEquals(record, myRecord) || !changedFields.Contains(myField))
                return;
            SetValue();
        }

        private void SetValue()
        {
            var flush = false;

            // An error whose description starts with "no data" is not reported as an error. It
            // falls through to reading the field, which usually gives an empty cell.
            if (myRecord.StatusCode == StatusCode.Error
                && !myRecord.StatusDescription.ToString().StartsWith("no data", StringComparison.InvariantCultureIgnoreCase))
            {
                string desc = myRecord.StatusDescription.ToString();
                // The error is set and flushed only when IsErrorText returns false for this text.
                flush = !ReplyBuilder.IsErrorText(desc);
                if (flush)
                    ReplyBuilder.SetError(desc);
            }
            else
            {
                object val = myRecord.ReadField(myField);
                if (val != null)
                {
                    if (val is DateTime && myField.Type == typeof(DateTime?))
                    {
                        // A boxed nullable date arrives as a plain DateTime, so the field's declared
                        // type tells nullable date fields, converted without local-time adjustment,
                        // from plain DateTime fields.
                        if (((DateTime?) val).HasValue && (DateTime) val != DateTime.MinValue)
                        {
                            // Nullable date fields are converted as stored, with no ToLocalTime
                            // call.
                            val = ((DateTime) val).ToOADate();
                        }
                        else
                        {
                            val = null; // represent invalid datetime by null-empty cell
                        }
                    }
                    else if (val is DateTime)
                    {
                        if ((DateTime) val != DateTime.MinValue)
                        {
                            val = ((DateTime) val).ToLocalTime().ToOADate();
                        }
                        else
                        {
                            val = null; // represent invalid datetime by null-empty cell
                        }
                    }
                    else if (!(val is Double || val is int || val is long))
                    {
                    }
                }
                // Also catches int.MinValue, long.MinValue and NaN read straight from the field.
                val = ValueHelpers.NullIfInvalid(val);

                // reply only when need to
                flush = !ReplyBuilder.IsValue(val) || !myFirstReplySent;
                if (flush)
                    ReplyBuilder.Set(val);
            }
            if (!flush)
                return; // leaving as is
            // Set only after a flush, so a suppressed update does not count as the first reply.
            myFirstReplySent = true;
            FlushReply();
        }

        private void DisposeRecord()
        {
            lock (this)
            {
                // A second Release finds myRecord null and returns, so the event handler is
                // removed and the ref count decremented only once.
                if (myRecord == null) return;
                myRecord.FieldsChanged -= onRecordFieldsChanged;
                myRecord.DecrementRefCount();
                myRecord = null;
            }
        }

        public override void Release()
        {
            // The record is detached before the base release, so no change event can call SetValue
            // on a released link.
            DisposeRecord();
            base.Release();
        }
    }
}
