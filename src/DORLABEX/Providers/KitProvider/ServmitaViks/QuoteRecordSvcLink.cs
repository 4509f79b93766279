/*
 * Serves one quote request for a single symbol. Once the kit is connected, it builds a record for
 * the symbol with the requested fields, currencies and units, and copies the field values into the
 * reply. KitConnected sets up myRecord and replies at once unless the record is still downloading;
 * if it is, the status and field-change handlers reply when data arrives. In snapshot mode one
 * reply is sent and the record is released after it, while in streaming mode each field change
 * sends a new reply. DisposeRecord unhooks the handlers and returns the record to the shared
 * cache, and it runs on error, disconnect, release and reconnect.
 */
using DalleZo.Avalanche;
using DalleZo.Avalanche.PlugIn;
using DalleZo.Avalanche.RecordSuite;
using System;
using System.Collections.Generic;
using System.Linq;

using DORLABEX.Base;
using DORLABEX.Base.Quotes;
using RenviRio;

using Kit = DalleZo.Avalanche.KitSupport.Kit;
using ShMem = CU.ShMem;

namespace DORLABEX.Providers.KitProvider.ServmitaViks
{
    public class QuoteRecordSvcLink : DORLABEX.Base.Quotes.QuoteRecordSvcLinkBase, KitListener
    {
        /// <summary>
        /// Record for the requested symbol, which SetValue reads; it is null before KitConnected
        /// and after DisposeRecord.
        /// </summary>
        private Record myRecord;
        /// <summary>
        /// Maps each requested field name to its parsed field; the key is the name exactly as sent,
        /// and it is also the reply cell name.
        /// </summary>
        private Dictionary<string, FieldWithUoM> myUoMRecordFields;
        private bool myIsPython;
        private string mySymbolName;

        /// <summary>
        /// Set once a snapshot reply has gone out, so SetValue does not send a second value reply
        /// while the record is being released.
        /// </summary>
        private bool mySnapshotReplySent;

        public QuoteRecordSvcLink(ShMem.NodeSvcLink link) : base(link)
        {
            // A blank symbol ends the request with an error before the kit listener is registered,
            // so KitConnected never runs for it.
            if( string.IsNullOrWhiteSpace(RqView.Symbol.Value ) )
            {
                SetError( "Missing Symbol Name");
                return;
            }

            KitProvider.Instance.AddListener(this);
        }


        public void KitConnected()
        {
            var kit = KitProvider.Instance.Kit;
            if (kit.ConnectionStatus != CommonUtility.EConnectionStatus.Connected) return;
            // Any record from an earlier connection is dropped first, so a reconnect does not
            // leave old handlers attached.
            DisposeRecord();

            if (!EnablementsHandler.Instance.AllowQuoteTable)
            {
                SetError("Not entitled for Quotes" );
                return;
            }

            string symbolName = RqView.Symbol.Value;
            // Names starting with "=" are kept exactly as sent; all other names lose surrounding
            // white space.
            if (!symbolName.StartsWith("="))
                symbolName = symbolName.Trim();

            var symbolNameObj = new SymbolName(symbolName);
            var clientID = RqView.ClientID.Value == null ? "" : RqView.ClientID.Value;
            // A null client ID counts as empty, and only "python" in any letter case marks a
            // Python client for the entitlement check in SetValue.
            myIsPython = clientID.ToLowerInvariant() == "python";

            myUoMRecordFields = new Dictionary<string, FieldWithUoM>();
            var listCurrency = new HashSet<string>();
            var listUnit = new HashSet<string>();
            bool hasAnalytics = false;

            for (uint field_index = 0; field_index < RqView.FieldList.Count; field_index++)
            {
                var field_name = RqView.FieldList.GetStringAt(field_index);
                var field = new FieldWithUoM(field_name);
                // Fields that did not parse, have an empty item or map to no record field are left
                // out of the reply entirely.
                if (field.item == "" || !field.status || null == field.recordField)
                    continue;

                //# Replace Symbol with DispSymbol despite the request getting Symbol, because the column was selected on purpose,
                //# probably to be used afterwards as the SYMBOL by the Python SDK.
                if (ReferenceEquals(field.recordField, StandardRecordFields.SYMBOL))
                    field.recordField = StandardRecordFields.DISPSYMBOL;

                // A single analytics field is enough to make the whole record an analytics record.
                hasAnalytics |= RecordAnalyticsManager.Instance.IsAnalyticsRecordField( field.recordField );

                // The sets keep each distinct currency and unit postfix once, and both are passed
                // to the record creation below.
                if (field.hasPostfixCurrency)
                    listCurrency.Add(field.postfixCurrency);

                if (field.hasPostfixUnit)
                    listUnit.Add(field.postfixUnit);

                // A field name requested twice keeps its first parsed entry.
                if( !myUoMRecordFields.ContainsKey( field_name ) )
                    myUoMRecordFields.Add(field_name, field);
            }

            var symbol_name_postfix = RqView.Symbol;
            var symbol_name = symbolName;

            var snapshot = RqView.IsSnapshot.Value;

            // The snapshot flag, the analytics flag and the collected currencies decide how the
            // record is created from the kit.
            var symbol = new SymbolWithUoM(symbol_name, (kit as Kit), snapshot, hasAnalytics, listCurrency);
            symbol.CreateQuoteRecord(listCurrency.ToList(), listUnit.ToList());

            myRecord = symbol.Record;
            mySymbolName = symbol.item;

            // Every requested field is read once from the new record before its status is checked.
            foreach (var recordField in myUoMRecordFields.Values)
                myRecord.ReadField(recordField.recordField);

            // A record that is not downloading already holds its data or an error, so the reply is
            // built now; for a snapshot this reply is final and no handlers are attached.
            if (myRecord.StatusCode != StatusCode.Downloading)
            {
                SetValue();
                if (RqView.IsSnapshot.Value) return;
            }

            // Handlers are attached only in streaming mode, or when a snapshot record is still
            // downloading.
            myRecord.FieldsChangedEvent += OnRecordFieldsChanged;
            myRecord.StatusChangedEvent += OnRecordStatusChanged;
        }

        private void OnRecordStatusChanged(StatusSource source)
        {
            // Status events from any source other than the current record are ignored.
            if( !ReferenceEquals( source, myRecord ) )
                return;

            // An error ends the request: the error is sent and the record is released, so no
            // further updates arrive.
            if (myRecord.StatusCode == StatusCode.Error)
            {
                SetError( source.StatusDescription.ToString());
                DisposeRecord();
            }
            else if (myRecord.StatusCode == StatusCode.Ok)
            {
                SetValue();
                // A snapshot is answered once on Ok. The flag blocks later value replies, and the
                // release is handed to the node's Invoke instead of being called inline from the
                // record's event.
                if (RqView.IsSnapshot.Value)
                {
                    mySnapshotReplySent = true;
                    ShMem.Node.Instance.Invoke(new ShMem.TCallback0.DCallback(DisposeRecord));
                }
            }
        }

        private void OnRecordFieldsChanged(Record record, RecordField[] changedFields)
        {
            // While a snapshot record is still downloading, partial field changes are not sent;
            // the status handler answers once the record turns Ok.
            if (RqView.IsSnapshot.Value && record.StatusCode == StatusCode.Downloading)
                return;

            SetValue();
            if (RqView.IsSnapshot.Value)
            {
                mySnapshotReplySent = true;
                ShMem.Node.Instance.Invoke(new ShMem.TCallback0.DCallback(DisposeRecord));
            }
        }

        private void SetValue()
        {
            // Errors whose description starts with "no data" (in any letter case) are not sent as
            // errors; the reply goes on with the status and whatever cells can be read.
            if (myRecord.StatusCode == StatusCode.Error && !myRecord.StatusDescription.ToString().StartsWith("no data", StringComparison.InvariantCultureIgnoreCase))
            {
                ReplyBuilder.SetError(myRecord.StatusDescription.ToString());
                return;
            }

            // The error branch above still runs after a snapshot reply; only value replies are
            // stopped here.
            if (mySnapshotReplySent) return; //No need to reply for a second time

            // Only Python clients are checked, by symbol and by the record's EXCHANGE field read
            // as a string, which is null if the value is not a string.
            bool notEntitledForPython =
                myIsPython && !EnablementsHandler.Instance.CheckPythonSymbol(mySymbolName, myRecord.ReadField(StandardRecordFields.EXCHANGE) as string);

            // The status cell is written first, so even a not-entitled reply carries it.
            MergeCell("status", myRecord.StatusCode.ToString());
            if (notEntitledForPython)
            {
                MergeCell("NotEntitledForPython", true);
                FlushReply();
                return;
            }

            foreach (var recordField in myUoMRecordFields)
            {
                // A field the record cannot present gets an error in its own cell, and the other
                // fields still go out.
                if( !recordField.Value.recordField.IsPresentable )
                {
                    SetError(recordField.Key, "Field " + recordField.Value.recordField.Name + " not found" );
                    continue;
                }

                object value;

                // A proxy whose base is a RecordUoM, or a RecordUoM itself, is read with the full
                // FieldWithUoM; any other record is read with the plain record field only.
                if (myRecord is DalleZo.Avalanche.ProxyKitSupport.ProxyRecord &&
                    ((DalleZo.Avalanche.ProxyKitSupport.ProxyRecord)myRecord).BaseRecord is RecordUoM)
                {
                    value = ((RecordUoM)((DalleZo.Avalanche.ProxyKitSupport.ProxyRecord)myRecord).BaseRecord).ReadField(recordField.Value);
                }
                else if (myRecord is RecordUoM)
                {
                    value = ((RecordUoM)myRecord).ReadField(recordField.Value);
                }
                else
                {
                    value = myRecord.ReadField(recordField.Value.recordField);
                }

                value = ValueHelpers.NullIfInvalid(value);

                // Integers, prices, greeks and volatilities are all sent as double.
                if (value is Int32)
                {
                    value = (double)(Int32)value;
                }
                else if (value is Int64)
                {
                    value = (double)(Int64)value;
                }
                else if (value is Price)
                {
                    value = (double)(Price)value;
                }
                else if (value is TGreek)
                {
                    value = ((TGreek)value).DoubleValue;
                }
                else if (value is TVolatility)
                {
                    value = ((TVolatility)value).DoubleValue;
                }


                if (value != null)
                {
                    // Undefined dates become null instead of being sent as a value.
                    if (value is DalleZo.Utility.Date)
                    {
                        if (DalleZo.Avalanche.Value.IsDefined((DalleZo.Utility.Date)value))
                        {
                            value = new CU.Date(((DalleZo.Utility.Date)value).ToDateTime());
                        }
                        else
                        {
                            value = null;
                        }
                    }
                    else if (value is DateTime)
                    {
                        // A DateTime is sent as local time unless the field is formatted as a
                        // date; in that case only its date part is sent.
                        if( recordField.Value.recordField.FormatType != typeof(DalleZo.Utility.Date) )
                        {
                            if( DalleZo.Avalanche.Value.IsDefined((DateTime)value) )
                                value = ((DateTime)value).ToLocalTime();
                            else
                                value = null;
                        }
                        else if (DalleZo.Avalanche.Value.IsDefined((DateTime)value))
                        {
                            value = new CU.Date(((DateTime)value).Date);
                        }
                        else
                        {
                            value = null;
                        }
                    }
                    else if(value is double && recordField.Value.recordField.FormatType == typeof(DateTime) )
                    {
                        // A double in a time-formatted field holds HHMMSS followed by three
                        // millisecond digits, and adding 500 rounds to the nearest second. For
                        // example, 93015600 becomes 93016100, then 93016 seconds, which gives 16
                        // s, 30 min and 9 h, sent as "09:30:16".
                        var value_seconds = (int)((double)value + 500) / 1000;
                        var seconds = value_seconds % 100;
                        var value_minutes = value_seconds / 100;
                        var minutes = value_minutes % 100;
                        var hours = value_minutes / 100 % 100;

                        value = string.Format("{0:D2}:{1:D2}:{2:D2}", hours, minutes, seconds);
                    }
                    else if (value is DalleZo.Avalanche.SymbolName)
                    {
                        value = ((DalleZo.Avalanche.SymbolName)value).Decoded;
                    }
                    else if(value is DalleZo.Avalanche.InstrumentType)
                    {
                        value = ((DalleZo.Avalanche.InstrumentType)value).ToString();
                    }
                }

                // Each cell is keyed by the field name exactly as the client sent it.
                MergeCell(recordField.Key, value);
            }

            FlushReply();
        }

        private void DisposeRecord()
        {
            // A second call finds myRecord null and does nothing, so every path can call it.
            if (myRecord != null)
            {
                myRecord.FieldsChangedEvent -= OnRecordFieldsChanged;
                myRecord.StatusChangedEvent -= OnRecordStatusChanged;

                // The record goes back to the shared cache and is not disposed here.
                SymbolWithUoM.LinkRecordCache.Instance.ReleaseRecord(myRecord);
                myRecord = null;
            }
        }

        public void KitDisconnected()
        {
            // Only the record is dropped; the listener stays registered, so the next KitConnected
            // builds a new record.
            DisposeRecord();
        }

        public override void Release()
        {
            // The record is released first, then the listener is removed, then the base release
            // runs.
            DisposeRecord();

            KitProvider.Instance.RemoveListener(this);

            base.Release();
        }
    }
}
