/*
 * Serves a quote table for many symbols as a single snapshot reply built directly from kit
 * records. On connect, KitConnected checks the request and entitlements, parses the field list
 * once and creates one snapshot record per symbol. Records that are still downloading go into a
 * pending map with a one-shot status handler. When the map empties, or nothing was pending to
 * begin with, setValue writes one row per symbol and flushes the reply. myReplySent keeps this to
 * one reply until Refresh clears it, and DisposeRecords unhooks all records and returns them to
 * the shared cache on release, refresh and disconnect.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ShMem = CU.ShMem;
using RenviRio;

using DORLABEX.Base;
using DORLABEX.Base.Quotes;

using DalleZo.Avalanche.RecordSuite;
using DalleZo.Avalanche.PlugIn;

using CommonUtility;

using DalleZo.Utility;
using DalleZo.Avalanche;

using Kit = DalleZo.Avalanche.KitSupport.Kit;

namespace DORLABEX.Providers.KitProvider.ServmitaViks
{
    public class QuoteTableDirectSvcLink : DORLABEX.Base.Quotes.QuoteTableSvcLinkBase, KitListener
    {
        /// <summary>
        /// Records still downloading, each mapped to its symbol; the final reply is built when this
        /// map becomes empty.
        /// </summary>
        Dictionary<Record, SymbolWithUoM> mySymbolsToProcess = new Dictionary<Record, SymbolWithUoM>();
        /// <summary>
        /// One entry per distinct requested symbol, in request order; setValue writes the rows in
        /// this order.
        /// </summary>
        List<SymbolWithUoM> myUOMSymbols = new List<SymbolWithUoM>();

        Dictionary<string, FieldWithUoM> myUoMRecordFields;
        /// <summary>
        /// Set when setValue starts writing rows; only Refresh resets it.
        /// </summary>
        bool myReplySent;

        private static RenviRio.Logger log = RenviRio.LoggerFactory.GetLogger(typeof(QuoteTableDirectSvcLink));

        bool myIsPython;

        public QuoteTableDirectSvcLink(ShMem.NodeSvcLink link) : base(link)
        {
            KitProvider.Instance.AddListener(this);
        }



        public void KitConnected()
        {
            var kit = KitProvider.Instance.Kit;
            if (kit.ConnectionStatus != CommonUtility.EConnectionStatus.Connected) return;

            // Symbols and fields are uppercased and de-duplicated, so "ibm" and "IBM" give one
            // row; empty entries are dropped.
            List<string> symbols = RqView.SymbolList.GetStringList().Where(x => !String.IsNullOrEmpty(x)).Select(x => x.ToUpperInvariant()).Distinct().ToList();
            List<string> fields = RqView.FieldList.GetStringList().Where(x => !String.IsNullOrEmpty(x)).Select(x => x.ToUpperInvariant()).Distinct().ToList();
            HashSet<string> names = new HashSet<string>();
            // With no symbols or no fields, an empty reply is sent and no records are created.
            if (symbols.Count == 0 || fields.Count == 0)
            {
                FlushReply();
                return;
            }

            if( !EnablementsHandler.Instance.AllowQuoteTable)
            {
                SetError("Not entitled for Quotes" );
                return;
            }

            string clientID = RqView.Base.ClientID.Value?.Trim().ToLowerInvariant();
            // A blank client ID passes. Any other client ID except python is rejected, and python
            // is rejected only when Python use is not allowed.
            if( !string.IsNullOrWhiteSpace(clientID) )
            {
                if ((clientID == "python" && !EnablementsHandler.Instance.AllowPython) ||
                    (clientID != "python"))
                {
                    SetError("Not entitled for " + clientID);
                    return;
                }
            }

            // clientID may be null here, which counts as not Python.
            myIsPython = clientID == "python";
            myUoMRecordFields = new Dictionary<string, FieldWithUoM>();
            var listCurrency = new HashSet<string>();
            var listUnit = new HashSet<string>();
            bool hasAnalytics = false;

            // This loop reads the raw field list, not the uppercased list above, so cells use the
            // names as sent and duplicates are removed only by exact name.
            for (uint field_index = 0; field_index < RqView.FieldList.Count; field_index++)
            {
                var field_name = RqView.FieldList.GetStringAt(field_index);
                var field = new FieldWithUoM(field_name);
                if (field.item == "" || !field.status || null == field.recordField)
                    continue;

                //# Replace Symbol with DispSymbol despite the request getting Symbol, because the column was selected on purpose,
                //# probably to be used afterwards as the SYMBOL by the Python SDK.
                if (ReferenceEquals(field.recordField, StandardRecordFields.SYMBOL))
                    field.recordField = StandardRecordFields.DISPSYMBOL;

                // A single analytics field makes every symbol's record an analytics record.
                hasAnalytics |= RecordAnalyticsManager.Instance.IsAnalyticsRecordField(field.recordField);

                if (field.hasPostfixCurrency)
                    listCurrency.Add(field.postfixCurrency);

                if (field.hasPostfixUnit)
                    listUnit.Add(field.postfixUnit);

                if (!myUoMRecordFields.ContainsKey(field_name))
                    myUoMRecordFields.Add(field_name, field);
            }

            myUOMSymbols = new List<SymbolWithUoM>();
            foreach (string symbol in symbols)
            {
                // Every symbol gets a snapshot record built with the same analytics flag,
                // currencies and units.
                SymbolWithUoM symbol_obj = new SymbolWithUoM(symbol, (Kit)kit, true, hasAnalytics, listCurrency);
                symbol_obj.CreateQuoteRecord(listCurrency.ToList(), listUnit.ToList());
                myUOMSymbols.Add(symbol_obj);
            }

            foreach (var symbol in myUOMSymbols)
            {
                foreach (var recordField in myUoMRecordFields.Values)
                {
                    // Every requested field is read once from each record before that record's
                    // status is checked.
                    symbol.Record.ReadField(recordField.recordField);
                }

                // Only records still downloading are waited for; records that are already Ok or in
                // error are written as they stand.
                if (symbol.Record.StatusCode == StatusCode.Downloading)
                {
                    mySymbolsToProcess.Add(symbol.Record, symbol);
                    symbol.Record.StatusChangedEvent += onRecordStatusChanged;
                }
            }

            // If nothing is pending, the reply is built at once within this call.
            if (mySymbolsToProcess.Count == 0)
            {
                setValue();
            }

        }


        private void onRecordStatusChanged(StatusSource source)
        {
            // A change that still reports Downloading is ignored; any other status ends the wait
            // for that record.
            if (source.StatusCode == StatusCode.Downloading)
                return;

            // The handler is one-shot per record, so later status changes do not reach this link.
            source.StatusChangedEvent -= onRecordStatusChanged;

            if (mySymbolsToProcess.ContainsKey(source as Record))
            {
                mySymbolsToProcess.Remove(source as Record);
            }
            else
            {
                log.error("Status changed for invalid record");
            }

            // When one to five symbols are still pending, their names are logged to show which
            // ones hold up the reply.
            if (log.DebugEnabled)
            {
                int count = mySymbolsToProcess.Count;
                if( count > 0 && count <= 5 )
                    log.debug(string.Join(", ", mySymbolsToProcess.Values.Select(x => x.item)));
            }

            if (mySymbolsToProcess.Count == 0)
            {
                // The final reply is queued on the provider node rather than built inside the
                // record's event callback (the posting thread it comes on may have no node).
                DORLABEX.Common.Processors.ProviderNode.Instance.Invoke(setValue);
            }
        }


        private void setValue()
        {
            // Keeps to one reply per request even if setValue is queued more than once; Refresh
            // clears the flag.
            if (myReplySent)
                return;

            log.info("Creating values");

            myReplySent = true;
            foreach (SymbolWithUoM symbol in myUOMSymbols)
            {
                // A Python client that is not entitled to a symbol gets only a
                // NotEntitledForPython cell in that row, and the symbol's fields are not read.
                if( myIsPython && !EnablementsHandler.Instance.CheckPythonSymbol(symbol.item, symbol.Record.ReadField( StandardRecordFields.EXCHANGE ) as string ) )
                {
                    ReplyBuilder.MergeCell( symbol.item, "NotEntitledForPython", true );
                    continue;
                }

                foreach (var recordField in myUoMRecordFields)
                {
                    // Fields the record cannot present are left out silently, and for Python
                    // clients fact-set fields are left out as well.
                    if( !recordField.Value.recordField.IsPresentable )
                        continue;
                    if( myIsPython && recordField.Value.recordField.IsFactSet ) continue;

                    object value;

                    // The reading rule matches the single quote link: a proxy over a RecordUoM, or
                    // a RecordUoM itself, is read with the full FieldWithUoM; any other record is
                    // read with the plain field.
                    if (symbol.Record is DalleZo.Avalanche.ProxyKitSupport.ProxyRecord &&
                        ((DalleZo.Avalanche.ProxyKitSupport.ProxyRecord)symbol.Record).BaseRecord is RecordUoM)
                    {
                        value = ((RecordUoM)((DalleZo.Avalanche.ProxyKitSupport.ProxyRecord)symbol.Record).BaseRecord).ReadField(recordField.Value);
                    }
                    else if (symbol.Record is RecordUoM)
                    {
                        value = ((RecordUoM)symbol.Record).ReadField(recordField.Value);
                    }
                    else
                    {
                        value = symbol.Record.ReadField(recordField.Value.recordField); 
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
                        if (value is DalleZo.Utility.Date)
                        {
                            // Undefined dates become null.
                            if (DalleZo.Avalanche.Value.IsDefined((Date)value))
                            {
                                value = new CU.Date(((Date)value).ToDateTime());
                            }
                            else
                            {
                                value = null;
                            }
                        }
                        else if (value is DateTime)
                        {
                            // A DateTime is sent as local time unless the field is date-formatted;
                            // in that case only its date part is sent.
                            if (recordField.Value.recordField.FormatType != typeof(DalleZo.Utility.Date))
                            {
                                if (DalleZo.Avalanche.Value.IsDefined((DateTime)value))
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
                        else if (value is double && recordField.Value.recordField.FormatType == typeof(DateTime))
                        {
                            // Time fields hold HHMMSS plus three millisecond digits in a double.
                            // For example, 143000400 plus 500 gives 143000 whole seconds, so 0 s,
                            // 30 min and 14 h, sent as "14:30:00".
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
                        else if (value is DalleZo.Avalanche.InstrumentType)
                        {
                            value = ((DalleZo.Avalanche.InstrumentType)value).ToString();
                        }
                    }

                    // Rows are keyed by symbol.itemWithUoM, and columns by the field name as sent.
                    MergeCell(symbol.itemWithUoM, recordField.Key, value);
                }
            }
            log.info("Values created");

            FlushReply();

            if( myIsPython )
            {
                // For a Python client with a positive process ID, the tracker's fields for that
                // process are reset after the reply is flushed.
                if (RqView.ProcessID.Value > 0)
                {
                    DORLABEX.Providers.KitProvider.Utility.PythonUpdatesTracker.Instance.ResetFieldsForPID(RqView.ProcessID.Value);
                }
            }
        }

        private void DisposeRecords()
        {
            foreach (var symbol in myUOMSymbols)
            {
                if (symbol.Record != null)
                {
                    // Records that already answered have unhooked themselves, and removing a
                    // handler that is not attached has no effect.
                    symbol.Record.StatusChangedEvent -= onRecordStatusChanged;

                    SymbolWithUoM.LinkRecordCache.Instance.ReleaseRecord(symbol.Record);
                }
            }

            // The pending map is cleared too, so no entries from an incomplete request stay in it.
            mySymbolsToProcess.Clear();
            // Clearing the list means a later release does not release the same records a second
            // time.
            myUOMSymbols.Clear();
        }

        public override void Release()
        {
            DisposeRecords();
            KitProvider.Instance.RemoveListener(this);
            base.Release();
        }

        public override void Refresh()
        {
            // Release also removes the kit listener, so it is added back here once a new reply is
            // allowed; adding it calls KitConnected at once when the kit is connected.
            Release();
            myReplySent = false;
            KitProvider.Instance.AddListener(this);
        }

        public void KitDisconnected()
        {
            // Only the records are dropped; the kit listener stays registered.
            DisposeRecords();
        }
    }
}
