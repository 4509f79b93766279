/*
 * Fetches values for one futures root on behalf of an ExpiredFutureSymbolValueProvider and hands
 * them back through its OnDataDownloaded callback. ExecuteRequest posts work to the message queue,
 * and that work opens an active record for a symbol built from the root. If that record reports
 * status 2, the record is dropped, the futures chain for the root is opened, and the first
 * contract of the chain is requested instead. Data arriving in OnFieldsChanged, a second failure,
 * or an empty chain or one at status 2 each end the request by reporting to the provider and
 * setting Finished. The owner polls Finished before calling Dispose.
 */
using com.dallezo.jmaf.futureschain;
using com.dallezo.jmaf.session;
using LanriLia.CommonUtils;
using RenviRio;
using DalleZo.Utility;
using System;
using System.Collections.Generic;

namespace com.dallezo.jmaf.tuple
{

    class ExpiredFutureRequest : ActiveRecordListener, IDisposable, StatusListener, 
        FuturesChainListener {

        private Session mySession;
        private ExpiredFutureSymbolValueProvider myProvider;
        /// <summary>
        /// Used only in the debug message of FinishWithEmptyValues; lookups are built from myRoot.
        /// </summary>
        private string mySymbol = "";
        private string myRoot = "";

        /// <summary>
        /// Set by the first ExecuteRequest call and never cleared, so later calls with a null
        /// symbol post nothing further.
        /// </summary>
        private bool myIsRunning;

        private ActiveRecord myRecord;
        /// <summary>
        /// Stays null until the first record reaches status 2; once it is set, a later status 2
        /// counts as final failure in OnStatusChanged.
        /// </summary>
        private FuturesChain futuresChain;

        private bool myIsFinished;

        public ExpiredFutureRequest(Session session, string symbol, string root, ExpiredFutureSymbolValueProvider provider)
        {
            mySession = session;
            mySymbol = symbol;
            myRoot = root;
            myProvider = provider;
        }

        public virtual bool Finished
        {
            get
            {
                return myIsFinished;
            }
        }

        /// <summary>
        /// Set once data has been propagated and never reset, so OnFieldsChanged reports at most
        /// once per request.
        /// </summary>
        private bool myProtectMeAgainstRecursion = false;

        public virtual void ExecuteRequest(String symbol)
        {
            // A non-null symbol bypasses the running guard, which lets OnFuturesChainChanged
            // restart the lookup with a chain contract after the first attempt.
            if (!myIsRunning || symbol != null)
            {
                myIsRunning = true;
                // The symbol is passed as the posted argument, so the lambda uses the value given
                // at post time; the provider check makes a request disposed before the queue runs
                // this do nothing.
                MessageQueuePoster.Post(new Action<string>((string requestSymbol) => {
                    if (myProvider == null)
                        return;
                    // A null symbol marks the initial lookup, which uses the symbol built from the
                    // root by ActiveFutureSymbol.
                    RawSymbolName symbolName = new RawSymbolName(requestSymbol == null ? ActiveFutureSymbol : requestSymbol);
                    // Any earlier record is detached and disposed before it is replaced, so only
                    // one record at a time calls back into this request.
                    if (myRecord != null)
                    {
                        myRecord.RemoveActiveRecordListener(this);
                        myRecord.RemoveStatusListener(this);
                        myRecord.Dispose();
                    }
                    myRecord = (mySession as ActiveRecordSession).GetActiveRecordFor(symbolName, true);
                    if (myRecord == null)
                        return;
                    myRecord.AddActiveRecordListener(this);
                    myRecord.AddStatusListener(this);
                    // A record that already has a category at status 0 is treated as loaded and
                    // reported at once, because no further field change may arrive. A record
                    // already at status 2 goes through the same path as a live status change.
                    if (myRecord != null && myRecord.ReadField(StandardActiveFields.CATEGORY) != null && myRecord.Status == 0)
                    {
                        OnFieldsChanged(myRecord, new ActiveField[0]);
                    }
                    else
                    {
                        if (myRecord != null && myRecord.Status == 2)
                        {
                            OnStatusChanged(myRecord, 1, 2);

                        }
                    }
                }), new object[] { symbol });
            }

        }

        
        public virtual void OnFieldsChanged(ActiveRecord record, ActiveField[] changedFields)
        {
            // Callbacks from any record other than the current one are ignored, which covers late
            // events from a replaced record.
            if (record == myRecord && !myProtectMeAgainstRecursion)
            {
                Dictionary<ActiveField, object> providedValues = new Dictionary<ActiveField, object>();
                // Every field the provider asks for is read, so the dictionary has one entry per
                // provided field, holding whatever ReadField returns.
                foreach (ActiveField field in myProvider.AllProvidedFields)
                {
                    providedValues[field] = myRecord.ReadField(field);
                }
                myProtectMeAgainstRecursion = true;
                PropagateDataToProvider(providedValues, true);
                myIsFinished = true;
            }
        }

        public virtual void OnConnectedToSource(StatusSource source, int sourceStatus)
        {

        }

        public virtual void OnDisconnectedFromSource(StatusSource source, int sourceStatus)
        {

        }

        public virtual void OnStatusChanged(StatusSource source, int oldStatus, int newStatus)
        {
            // Only a change to status 2 on the current record matters; any other status waits for
            // further callbacks.
            if (myRecord == source && newStatus == 2 )
            {
                // On the first failure the request falls back to the futures chain of the root.
                // The record is released before the chain is opened, and OnFuturesChainChanged is
                // called directly in case the chain is already loaded.
                if (futuresChain == null)
                {
                    myRecord.RemoveActiveRecordListener(this);
                    myRecord.RemoveStatusListener(this);
                    myRecord.Dispose();
                    myRecord = null;
                    
                    FuturesChainSession myFuturesChainSession = mySession as FuturesChainSession;
                    futuresChain = myFuturesChainSession.GetFuturesChainFor(myRoot);
                    futuresChain.AddFuturesChainListener(this);
                    OnFuturesChainChanged();
                }
                else
                {
                    // A failure on the contract picked from the chain ends the request with an
                    // empty dictionary, unlike FinishWithEmptyValues, which supplies placeholders.
                    PropagateDataToProvider(new Dictionary<ActiveField, object>(), false);
                    myIsFinished = true;
                }
            }
        }

        public virtual void OnFuturesChainChanged()
        {
            // At status 0 the first entry of GetContracts(true) is requested. An empty list, or a
            // chain at status 2, ends the request with placeholder values, and any other status
            // waits for the next change.
            if (futuresChain.Status == 0 )
            {
                IList<FuturesChainItem> items = futuresChain.GetContracts(true);
                if (items != null && items.Count > 0)
                {
                    FuturesChainItem item = items[0];
                    ExecuteRequest(item.Symbol);
                    return;
                }
                FinishWithEmptyValues(" (Future Chain is empty)");
            }
            else
            {
                if (futuresChain.Status == 2 )
                {
                    FinishWithEmptyValues(" (Future Chain error)");
                }
            }
        }

        private void PropagateDataToProvider(Dictionary<ActiveField, object> providedValues, bool isOk)
        {
            myProvider.OnDataDownloaded(myRoot, providedValues, isOk);
        }

        private void FinishWithEmptyValues(string msgInfo)
        {
            if (ExpiredFutureSymbolValueProvider.m_logger.DebugEnabled)
            {
                ExpiredFutureSymbolValueProvider.m_logger.debug("Request for symbol " + mySymbol + " , root " + myRoot + " , finished with no fields retreived! " + msgInfo);
            }
            PropagateDataToProvider(EmptyValues, false);
            myIsFinished = true;
        }

        private Dictionary<ActiveField, object> EmptyValues
        {
            get
            {
                Dictionary<ActiveField, object> providedValues = new Dictionary<ActiveField, object>();
                foreach (ActiveField field in myProvider.AllProvidedFields)
                {
                    // Each placeholder depends on the declared field type: nullable int and long
                    // get the undefined int and long values, nullable double and Price get
                    // Price.undefined, and anything else gets an empty string.
                    if (field.Type == typeof(int?))
                        providedValues[field] = com.dallezo.jmaf.util.Price.undefinedInt;
                    else if (field.Type == typeof(long?))
                        providedValues[field] = com.dallezo.jmaf.util.Price.undefinedLong;
                    else if (field.Type == typeof(double?) || field.Type == typeof(com.dallezo.jmaf.util.Price))
                        providedValues[field] = com.dallezo.jmaf.util.Price.undefined;
                    else
                        providedValues[field] = "";
                }
                return providedValues;
            }
        }

        private string ActiveFutureSymbol
        {
            get
            {
                string symbol = "";
                // Inserts " 1!" after the root, ahead of any suffix that starts at the first '-',
                // or at the first '=' when there is no '-'. For example "AB" gives "AB 1!" and
                // "AB-CD" gives "AB 1!-CD".
                if (!myRoot.Contains("=") && !myRoot.Contains("-"))
                {
                    symbol = myRoot + " 1!";
                }
                else
                {
                    int inx = myRoot.IndexOf('-');
                    if (inx < 0)
                        inx = myRoot.IndexOf('=');
                    if (inx > 0)
                    {
                        symbol = myRoot.Substring(0, inx) + " 1!" + myRoot.Substring(inx);
                    }
                    else
                    {
                        // Reached when the separator is the first character; symbol is still empty
                        // here, so the result is just " 1!".
                        symbol = symbol + " 1!";
                    }
                }
                return symbol;
            }
        }


        public virtual void Dispose()
        {
            // The provider is cleared first, so a queued ExecuteRequest action that runs after
            // disposal returns without opening a record.
            myProvider = null;
            if (myRecord != null)
            {
                myRecord.RemoveActiveRecordListener(this);
                myRecord.RemoveStatusListener(this);
                myRecord.Dispose();
                myRecord = null;
            }
            if (futuresChain != null)
            {
                futuresChain.RemoveFuturesChainListener(this);
                futuresChain.Dispose();
                futuresChain = null;
            }
        }
    }
}
