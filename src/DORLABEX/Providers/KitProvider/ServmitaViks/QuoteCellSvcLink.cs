/*
 * Serves one quote cell: a single field of a single symbol, either live or as a snapshot. The
 * constructor checks the symbol and registers for kit events. KitConnected, which is also posted
 * again whenever the field set changes, parses the requested field (LAST when blank), builds a
 * quote record or an analytics quote record, replies once the record has data, and subscribes to
 * the record's field and status events unless a snapshot was already answered. The events feed
 * SetValue, which converts the raw value, including packed integer times, and flushes only on a
 * change or for the first reply. DisposeRecord unhooks the record and returns it to the cache.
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

namespace DORLABEX.Providers.KitProvider.ServmitaViks
{
    public class QuoteCellSvcLink : QuoteCellSvcLinkBase, KitListener, FieldsChangedListener
    {
        /// <summary>
        /// Set after the first flush from SetValue. Until then a value is sent even if the builder
        /// already reports it.
        /// </summary>
        private bool myFirstReplySent;
        /// <summary>
        /// Taken from the request in KitConnected. A snapshot whose record is already loaded
        /// replies once and never subscribes.
        /// </summary>
        private bool myIsSnapshot;
        private Record myRecord;
        private FieldWithUoM myUoMRecordField;
        private string mySymbolName;
        /// <summary>
        /// Only the symbol is validated here. A blank symbol or "0" sets an error, and that link
        /// never registers for kit events.
        /// </summary>
        public QuoteCellSvcLink(NodeSvcLink link)
          : base(link)
        {
            var symbol = RqView.Symbol.Value;
            if (string.IsNullOrWhiteSpace(symbol) || symbol == "0")
            {
                SetError("Missing Symbol Name");
                return;
            }

            KitProvider.Instance.AddListener(this);
        }
        public void KitConnected()
        {
            IConnectionStatus connStatus = KitProvider.Instance.Kit;
            if (connStatus.ConnectionStatus != EConnectionStatus.Connected)
                return;

            // Any record from an earlier connection, or from an earlier FieldsChanged rebuild, is
            // released before a new one is made.
            DisposeRecord();

            if (!EnablementsHandler.Instance.AllowQuoteTable)
            {
                SetError("Not entitled for Quotes");
                return;
            }
            // A snapshot request whose record is still downloading subscribes and waits like a
            // live request; only an already loaded record ends at the first reply.
            myIsSnapshot = RqView.IsSnapshot.Value;

            string symbolText = RqView.Symbol.Value;
            bool isByAlternateIdSyntax = symbolText.StartsWith("=");
            if (!isByAlternateIdSyntax) symbolText = symbolText.Trim();
            SymbolName symbolName = new SymbolName(symbolText);
            // A blank field in the request falls back to LAST.
            string fieldText = RqView.Field.Value;
            if (string.IsNullOrWhiteSpace(fieldText))
                fieldText = "LAST";
            HashSet<string> postfixCurrencies = new HashSet<string>();
            HashSet<string> postfixUnits = new HashSet<string>();
            FieldWithUoM uomRecordField = new FieldWithUoM(fieldText, false);
            if (!uomRecordField.status)
            {
                SetError("Error in unit of measure");
                return;
            }
            bool isAnalyticsField = RecordAnalyticsManager.Instance.IsAnalyticsRecordField(uomRecordField.recordField);
            if (uomRecordField.hasPostfixCurrency)
            {
                postfixCurrencies.Add(uomRecordField.postfixCurrency);
            }
            if (uomRecordField.hasPostfixUnit)
            {
                postfixUnits.Add(uomRecordField.postfixUnit);
            }
            string kitName = RqView.Symbol.Value;
            // A symbol starting with "=" is kept untrimmed. The field checks below let it through
            // even when the field is unknown or not presentable.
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
            // SYMBOL is swapped for DISPSYMBOL on the stored field, so reads and change matching
            // both use DISPSYMBOL.
            if (myUoMRecordField.recordField == StandardRecordFields.SYMBOL)
                myUoMRecordField.recordField = StandardRecordFields.DISPSYMBOL;
            // Analytics parameters are used only when they are present and the field is an
            // analytics field. Otherwise a plain quote record is built and any parameters are
            // ignored.
            if (RqView.AnalyticsParams.NotNull && RecordAnalyticsManager.Instance.IsAnalyticsRecordField(uomRecordField.recordField))
            {
                modifiedSymbol.CreateAnalyticsQuoteRecord(postfixCurrencies.ToList(), postfixUnits.ToList(), RqView.AnalyticsParams.GetStringArray());
            }
            else
            {
                modifiedSymbol.CreateQuoteRecord(postfixCurrencies.ToList(), postfixUnits.ToList());
            }
            myRecord = modifiedSymbol.Record;
            mySymbolName = modifiedSymbol.item;
            myRecord.ReadField(myUoMRecordField.recordField);
            if (myRecord.StatusCode != StatusCode.Downloading)
            {
                // For a snapshot, an error starting with "invalid symbol" (case-insensitive) is
                // sent directly as error text and the record is released without subscribing. Any
                // other loaded state goes through SetValue.
                if (myIsSnapshot && myRecord.StatusCode == StatusCode.Error && myRecord.StatusDescription.ToString().StartsWith("invalid symbol", StringComparison.InvariantCultureIgnoreCase))
                {
                    SetError(myRecord.StatusDescription.ToString());
                    DisposeRecord();
                    return;
                }
                else
                {
                    SetValue();
                    if (myIsSnapshot)
                    {
                        return;
                    }
                }
            }
            myRecord.FieldsChangedEvent += new FieldsChangedDelegate(OnRecordFieldsChanged);
            myRecord.StatusChangedEvent += new StatusChanged(OnRecordStatusChanged);
        }
        /// <summary>
        /// A "no data" error is replied to through SetValue, and any other error is replied to as
        /// text. Both cases end with the record released. An Ok status sends the value again.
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
        private void OnRecordFieldsChanged(Record record, RecordField[] changedFields)
        {
            if (myRecord != record)
                return;
            // For a snapshot still downloading, changes to unit-convertible fields are skipped.
            // The value is then sent by SetValue when the status changes to Ok.
            if (myIsSnapshot && record.StatusCode == StatusCode.Downloading && myUoMRecordField.recordField.IsUnitConvertible())
                return;
            if (!containsMyRecordField(changedFields))
                return;
            SetValue();
        }
        /// <summary>
        /// Matches the requested field by ID. An empty array gives false.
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
            // Only errors that do not start with "no data" are sent as error text, and only when
            // the builder does not already report that text.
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
                // A RecordUoM, reached directly or through a ProxyRecord's BaseRecord, is read
                // with the full FieldWithUoM so its currency and unit apply. Other records are
                // read by the bare field.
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


                if (val is Price)
                    val = (Double)((Price)val);

                else if (val is TGreek)
                    val = ((TGreek)val).DoubleValue;
                else if (val is TVolatility)
                    val = ((TVolatility)val).DoubleValue;

                if (val != null)
                {
                    if (val is DalleZo.Utility.Date)
                    {
                        if (Value.IsDefined((DalleZo.Utility.Date)val))
                            val = new CU.Date(((DalleZo.Utility.Date)val).ToDateTime());
                        else
                            val = null;
                    }
                    else if (val is DateTime)
                    {
                        // For a DateTime value, a date-formatted field keeps only the date part;
                        // any other field is converted to local time. Undefined values become
                        // null.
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
                    else if (myUoMRecordField.recordField.FormatType == typeof(DateTime) && (val is Int32 || val is Int64))
                    {
                        val = ValueHelpers.NullIfInvalid(val);
                        if (val != null)
                        {
                            long longVal = val is Int32 ? (int)val : (long)val;
                            longVal = longVal / 1000;
                            int dummy = (int)(longVal % 100);
                            longVal = longVal / 100;
                            int minutes = (int)(longVal % 100);
                            int hours = (int)(longVal / 100 % 100);
                            val = string.Format("{0:D2}:{1:D2}:{2:D2}", hours, minutes, dummy);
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

                // The first reply is always flushed. After that, a flush happens only when the
                // builder does not already report the value.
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

            FlushReply();
            myFirstReplySent = true;
        }
        /// <summary>
        /// The lock with the null check releases the record only once, even if disconnect, release
        /// and a status error race. The handlers are unhooked before the record goes back to the
        /// cache.
        /// </summary>
        private void DisposeRecord()
        {
            lock (this)
            {
                if (myRecord != null)
                {
                    myRecord.FieldsChangedEvent -= new FieldsChangedDelegate(OnRecordFieldsChanged);
                    myRecord.StatusChangedEvent -= new StatusChanged(OnRecordStatusChanged);
                    SymbolWithUoM.LinkRecordCache.Instance.ReleaseRecord(myRecord);
                    myRecord = null;
                }
            }
        }
        /// <summary>
        /// Keeps the kit listener, so the next KitConnected rebuilds the record.
        /// </summary>
        public void KitDisconnected()
        {
            DisposeRecord();
        }
        public override void Release()
        {
            DisposeRecord();
            KitProvider.Instance.RemoveListener(this);

            base.Release();
        }
        /// <summary>
        /// KitConnected is posted through MessageQueuePoster rather than called inline. It releases
        /// the old record and parses the field text again against the current fields.
        /// </summary>
        public void FieldsChanged()
        {
            DalleZo.Utility.MessageQueuePoster.Post(
              new Action(KitConnected));
        }
    }
}
