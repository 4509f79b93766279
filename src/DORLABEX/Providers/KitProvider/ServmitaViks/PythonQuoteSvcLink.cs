/*
 * Streams the current value of one symbol's LAST field back to a Python request identified by a
 * process ID. The constructor checks the symbol and process ID and then registers for kit
 * connection events. KitConnected checks entitlements, builds a quote record, registers it with
 * PythonUpdatesTracker, replies at once if the record is not still downloading, and subscribes to
 * the record's field and status events. Those events feed SetValue, which converts the raw field
 * value and flushes a reply only on a change or for the first reply. DisposeRecord undoes the
 * tracker entry, the event hooks and the cache hold, and runs on reconnect, disconnect, release
 * and record errors.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CU.ShMem;
using DORLABEX.Base.Quotes;

using CommonUtility;
using CU.Core;
using DalleZo.Avalanche;
using DalleZo.Avalanche.KitSupport;
using DalleZo.Avalanche.RecordSuite;
using DalleZo.Utility;
using DalleZo.Avalanche.BlackScholes;
using DalleZo.Avalanche.PlugIn;
using DalleZo.Avalanche.ProxyKitSupport;
using System.Collections.Concurrent;
using DORLABEX.Common;
using DORLABEX.Providers.KitProvider.Utility;

namespace DORLABEX.Providers.KitProvider.ServmitaViks
{
    public class PythonQuoteSvcLink : PythonQuoteSvcLinkBase, KitListener
    {
        /// <summary>
        /// Set after SetValue's first flush. Until then a value is flushed even when
        /// ReplyBuilder.IsValue already reports it.
        /// </summary>
        private bool myFirstReplySent;
        /// <summary>
        /// KitConnected sets this to false, so the record is always subscribed for updates after
        /// the first reading.
        /// </summary>
        private bool myIsSnapshot;
        /// <summary>
        /// The record currently held. It is null before KitConnected gets this far and after
        /// DisposeRecord, whose lock guards the check and the reset.
        /// </summary>
        private Record myRecord;
        /// <summary>
        /// The parsed field request. Its recordField is what SetValue reads and what change events
        /// are matched against by ID.
        /// </summary>
        private FieldWithUoM myUoMRecordField;
        /// <summary>
        /// Key under which the record was added to PythonUpdatesTracker. DisposeRecord needs it to
        /// remove the same entry.
        /// </summary>
        private string mySymbolName;
        /// <summary>
        /// A blank symbol, the text "0", or a ProcessID of zero or less sets an error and skips
        /// AddListener, so that link never registers for kit events.
        /// </summary>
        public PythonQuoteSvcLink(NodeSvcLink link)
          : base(link)
        {
            var symbol = RqView.Symbol.Value;
            if (string.IsNullOrWhiteSpace(symbol) || symbol == "0")
            {
                SetError("Missing Symbol Name");
                return;
            }
            if (RqView.ProcessID.Value <= 0)
            {
                SetError("Invalid ProcessID");
                return;
            }
            KitProvider.Instance.AddListener(this);
        }
        public void KitConnected()
        {
            IConnectionStatus connStatus = KitProvider.Instance.Kit;
            if (connStatus.ConnectionStatus != EConnectionStatus.Connected)
                return;

            // KitConnected can run on each reconnection, so any record from a previous run is
            // released before a new one is built.
            DisposeRecord();

            // Quote entitlement is checked before Python entitlement, so a user lacking both sees
            // the quote message.
            if (!EnablementsHandler.Instance.AllowQuoteTable)
            {
                SetError("Not entitled for Quotes");
                return;
            }
            if (!EnablementsHandler.Instance.AllowPython)
            {
                SetError("Not entitled for Python");
                return;
            }
            myIsSnapshot = false;

            string symbolText = RqView.Symbol.Value;
            // A symbol that starts with "=" is kept untrimmed. It is later let through even when
            // the field is missing or not presentable.
            bool isByAlternateIdSyntax = symbolText.StartsWith("=");
            if (!isByAlternateIdSyntax) symbolText = symbolText.Trim();
            SymbolName symbolName = new SymbolName(symbolText);
            string fieldText = "LAST";
            if (string.IsNullOrWhiteSpace(fieldText))
                fieldText = "LAST";
            HashSet<string> postfixCurrencies = new HashSet<string>();
            HashSet<string> postfixUnits = new HashSet<string>();
            // A false status from parsing the field text is reported as a unit-of-measure error.
            FieldWithUoM uomRecordField = new FieldWithUoM(fieldText, false);
            if (!uomRecordField.status)
            {
                SetError("Error in unit of measure");
                return;
            }
            bool isAnalyticsField = RecordAnalyticsManager.Instance.IsAnalyticsRecordField(uomRecordField.recordField);
            // Any currency or unit postfix on the field is collected and passed to both
            // SymbolWithUoM and CreateQuoteRecord.
            if (uomRecordField.hasPostfixCurrency)
            {
                postfixCurrencies.Add(uomRecordField.postfixCurrency);
            }
            if (uomRecordField.hasPostfixUnit)
            {
                postfixUnits.Add(uomRecordField.postfixUnit);
            }
            string kitName = RqView.Symbol.Value;
            SymbolWithUoM modifiedSymbol = new SymbolWithUoM(symbolText, connStatus as Kit, myIsSnapshot, isAnalyticsField, postfixCurrencies);
            if (uomRecordField.item == "")
            {
                SetError("Missing Field Name");
                return;
            }
            else if (uomRecordField.recordField == null || !uomRecordField.recordField.IsPresentable)
            {
                if (!isByAlternateIdSyntax)
                {
                    SetError("Field " + uomRecordField.item + " not found");
                    return;
                }
            }
            myUoMRecordField = uomRecordField;
            // A SYMBOL request is served from DISPSYMBOL. The stored field itself is changed, so
            // both reads and change matching use DISPSYMBOL.
            if (myUoMRecordField.recordField == StandardRecordFields.SYMBOL)
                myUoMRecordField.recordField = StandardRecordFields.DISPSYMBOL;
            modifiedSymbol.CreateQuoteRecord(postfixCurrencies.ToList(), postfixUnits.ToList());
            myRecord = modifiedSymbol.Record;
            mySymbolName = modifiedSymbol.item;
            // The tracker entry is keyed by (symbol name, process ID, record). DisposeRecord
            // removes the same triple.
            PythonUpdatesTracker.Instance.AddSymbol(mySymbolName, RqView.ProcessID.Value, myRecord);
            myRecord.ReadField(myUoMRecordField.recordField);
            // While the record is still downloading, no reply is sent here; the first value
            // arrives through the handlers attached below.
            if (myRecord.StatusCode != StatusCode.Downloading)
            {
                SetValue();
                if (myIsSnapshot)
                {
                    return;
                }
            }
            // Handlers are attached after the first SetValue. The first reply therefore comes from
            // this method when data is already there, and from events otherwise.
            myRecord.FieldsChangedEvent += new FieldsChangedDelegate(OnRecordFieldsChanged);
            myRecord.StatusChangedEvent += new StatusChanged(OnRecordStatusChanged);
        }
        /// <summary>
        /// An error whose description starts with "no data" (case-insensitive) is answered through
        /// SetValue as a value, and any other error is answered as error text. In both cases the
        /// record is then released, so no further updates arrive. An Ok status resends the value.
        /// </summary>
        private void OnRecordStatusChanged(StatusSource source)
        {
            if (source != myRecord)
                return;
            if (myRecord.StatusCode == StatusCode.Error)
            {
                if (!myRecord.StatusDescription.ToString().StartsWith("no data", StringComparison.InvariantCultureIgnoreCase))
                {
                    SetError(source.StatusDescription.ToString());
                }
                else
                {
                    SetValue();
                }
                DisposeRecord();
            }
            else if (myRecord.StatusCode == StatusCode.Ok)
            {
                SetValue();
            }
        }
        /// <summary>
        /// Events from a record other than the one held are ignored, and so are changes that do not
        /// include the requested field.
        /// </summary>
        private void OnRecordFieldsChanged(Record record, RecordField[] changedFields)
        {
            if (myRecord != record)
                return;
            if (myIsSnapshot && record.StatusCode == StatusCode.Downloading && myUoMRecordField.recordField.IsUnitConvertible())
                return;
            if (!containsMyRecordField(changedFields))
                return;
            SetValue();
        }
        /// <summary>
        /// Compares fields by ID with a linear scan. An empty array returns false.
        /// </summary>
        private bool containsMyRecordField(RecordField[] changedFields)
        {
            foreach (RecordField changedField in changedFields)
            {
                if (myUoMRecordField.recordField.ID == changedField.ID)
                    return true;
            }
            return false;
        }
        private void SetValue()
        {
            var changedFirstReply = false;
            // Errors other than "no data" become reply error text. That text is flushed only if
            // the builder does not already report it, so a repeated identical error sends nothing.
            if (myRecord.StatusCode == StatusCode.Error && !myRecord.StatusDescription.ToString().StartsWith("no data", StringComparison.InvariantCultureIgnoreCase))
            {
                var text = myRecord.StatusDescription.ToString();
                changedFirstReply = !ReplyBuilder.IsErrorText(text);
                if (changedFirstReply)
                {
                    ReplyBuilder.SetError(text);
                }
            }

            else
            {
                object val;
                // A RecordUoM is read with the whole FieldWithUoM, including its currency and
                // unit; a ProxyRecord is unwrapped first to reach one. Any other record is read by
                // the plain field.
                if (myRecord is ProxyRecord && ((ProxyRecord)myRecord).BaseRecord is RecordUoM)
                {
                    val = ((RecordUoM)((ProxyRecord)myRecord).BaseRecord).ReadField(myUoMRecordField);
                }
                else if (myRecord is RecordUoM)
                {
                    val = ((RecordUoM)myRecord).ReadField(myUoMRecordField);
                }
                else
                {
                    val = myRecord.ReadField(myUoMRecordField.recordField);
                }


                // Price, TGreek and TVolatility values are reduced to double for the reply.
                if (val is Price)
                    val = (Double)((Price)val);

                else if (val is TGreek)
                    val = ((TGreek)val).DoubleValue;
                else if (val is TVolatility)
                    val = ((TVolatility)val).DoubleValue;

                if (val != null)
                {
                    // A date that Value.IsDefined rejects becomes null; a defined one becomes a
                    // CU.Date.
                    if (val is DalleZo.Utility.Date)
                    {
                        if (Value.IsDefined((DalleZo.Utility.Date)val))
                            val = new CU.Date(((DalleZo.Utility.Date)val).ToDateTime());
                        else
                            val = null;
                    }
                    else if (val is DateTime)
                    {
                        // A DateTime is converted to local time, unless the field's display format
                        // is a date; in that case only its date part is kept.
                        if (myUoMRecordField.recordField.FormatType != typeof(DalleZo.Utility.Date))
                        {
                            if (Value.IsDefined((DateTime)val))
                                val = ((DateTime)val).ToLocalTime();
                            else
                                val = null;
                        }
                        else
                        {
                            if (Value.IsDefined((DateTime)val))
                                val = new CU.Date(((DateTime)val).Date);
                            else
                                val = null;
                        }
                    }
                    else if (val is SymbolName)
                    {
                        val = ((SymbolName)val).Decoded;
                    }
                    else if (val is InstrumentType)
                    {
                        val = ((InstrumentType)val).ToString();
                    }
                }

                val = ValueHelpers.NullIfInvalid(val);

                // The reply is flushed when the builder does not already report this value, or
                // when nothing has been sent yet. This ensures the first reading always goes out.
                changedFirstReply = !ReplyBuilder.IsValue(val) || (!myFirstReplySent);

                if (changedFirstReply)
                {
                    ReplyBuilder.Set(val);
                }
            }

            if (!changedFirstReply)
            {
                return;
            }
            // The flag is set only after a flush, and error replies set it too.
            FlushReply();
            myFirstReplySent = true;
        }
        /// <summary>
        /// The lock and the null check mean that concurrent calls release the record once; later
        /// callers find it null. The tracker entry is removed before the handlers are unhooked and
        /// the record goes back to the cache.
        /// </summary>
        private void DisposeRecord()
        {
            lock (this)
            {

                if (myRecord != null)
                {
                    PythonUpdatesTracker.Instance.RemoveSymbol(mySymbolName, RqView.ProcessID.Value, myRecord);
                    myRecord.FieldsChangedEvent -= new FieldsChangedDelegate(OnRecordFieldsChanged);
                    myRecord.StatusChangedEvent -= new StatusChanged(OnRecordStatusChanged);
                    SymbolWithUoM.LinkRecordCache.Instance.ReleaseRecord(myRecord);
                    myRecord = null;
                }
            }
        }
        /// <summary>
        /// Drops only the record. The link stays a kit listener, so the next KitConnected builds a
        /// new one.
        /// </summary>
        public void KitDisconnected()
        {
            DisposeRecord();
        }
        /// <summary>
        /// The record is dropped first, then the kit listener is removed, and only then is the base
        /// released.
        /// </summary>
        public override void Release()
        {
            DisposeRecord();
            KitProvider.Instance.RemoveListener(this);

            base.Release();
        }
    }
}
