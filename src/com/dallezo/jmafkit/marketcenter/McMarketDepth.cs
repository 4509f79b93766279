/*
 * Keeps a live, sorted book of bid and ask quotes for one symbol and one depth ID, fed by session
 * callbacks and offered to market depth listeners and status listeners. The constructor registers
 * with the session for communication events and sets the symbol, which builds a symbol record and
 * hooks its format definition and time zone offset. It then sends a subscribe packet at once if
 * connected; otherwise OnConnected sends it later. Each matching OnMarketDepth callback is routed
 * to Add, Update, Delete or Close, which keep a sorted FastVector and a keyed dictionary per side
 * in step. Clone and Dispose share a reference count, and only the last Dispose unsubscribes and
 * unregisters.
 */
using RenviRio;

using com.dallezo.jmaf;
using com.dallezo.jmaf.marketdepth;
using com.dallezo.jmaf.tuple;
using com.dallezo.jmaf.util;
using com.dallezo.jmafkit;
using com.dallezo.util;

using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using CommonUtility;
using com.dallezo.livecharts.runtime;
using com.dallezo.jmaf.session;
using LanriLia.NetworkDataHandlers;
using LanriLia.IOHelpers;

namespace com.dallezo.jmafkit.marketcenter
{

    //============================================
    //==     Implementation of MarketDepth      ==
    //==     This class implements the       ==
    //==      MarketDepth interface that retrieves all       ==
    //==      bid quotes and ask quotes for the     ==
    //==      security.                    ==
    //============================================
    public class McMarketDepth : CommunicationEventsAdapter, FormatDefinitionUpdateListener, TimeZoneOffsetListener, MarketDepthProvider, StatusSource, IDisposable
    {
        /// <summary>
        /// Logs status listener exceptions and quotes that are in a map but cannot be located in
        /// their sorted vector.
        /// </summary>
        private static readonly RenviRio.Logger logger = RenviRio.LoggerFactory.GetLogger(typeof(McMarketDepth));

        private McSession mySession;
        /// <summary>
        /// Starts at 1 for the creator. Clone adds one and Dispose subtracts one; teardown runs
        /// only when it reaches zero, so each Clone needs a matching Dispose.
        /// </summary>
        private int myReferenceCount = 1;
        private string mySymbol;
        /// <summary>
        /// Matched against mdID in every callback. It is written as a two-byte value in new API
        /// packets and as a single byte in old ones.
        /// </summary>
        private byte myMarketDepthID;
        /// <summary>
        /// Values above 1000 select the new API and the rest modulo 1000 gives OldAPIType. For
        /// example, 1003 gives NewAPI true and OldAPIType 3, while 3 gives NewAPI false and
        /// OldAPIType 3.
        /// </summary>
        private int myMarketDepthType;
        private int myMarketDepthView;
        private int myMarketDepthGrouping;
        /// <summary>
        /// Set once in the constructor and true only for old API types that MarketDepthCode reports
        /// as Canadian. It selects the MMID|OrderId key form and the single-MMID comparison when
        /// sorting.
        /// </summary>
        private bool isCanadianMarketDepthType;
        private com.dallezo.livecharts.runtime.SymbolRecord symbolRecord;

        private TimeZoneOffset myTimeZoneOffset;
        private LiveFormatDef myLiveFormatDef;
        /// <summary>
        /// Status listeners that SetState notifies with the old and new codes.
        /// </summary>
        private FastVector myStatusListeners = new FastVector();
        /// <summary>
        /// The LinkedList keeps insertion order for notifications; AddMarketDepthListener refuses
        /// duplicates.
        /// </summary>
        private ICollection<MarketDepthListener> myMarketDepthListeners;
        /// <summary>
        /// This class sets only the codes 0, 1, 2 and 3, always through SetState.
        /// </summary>
        private int myStatus;
        private StatusDescription myStatusDescription = new SimpleStatusDescription("OK");

        /// <summary>
        /// Passed to each quote's OnTimeZoneChanged together with the time zone offset.
        /// </summary>
        private int myTimeDisplayType;

        /// <summary>
        /// Each side is kept sorted by MarketDepthData.CompareTo through BinaryInsert. Reads and
        /// writes happen under lock(this).
        /// </summary>
        private FastVector myBids = new FastVector();
        private FastVector myAsks = new FastVector();
        /// <summary>
        /// The same quote objects as the vectors, indexed by the key that PutQuote builds, so a
        /// quote is found without a scan. A map entry and its vector element must be added and
        /// removed together.
        /// </summary>
        private Dictionary<string, MarketDepthData> myBidQuotesMap = new Dictionary<string, MarketDepthData>();
        private Dictionary<string, MarketDepthData> myAskQuotesMap = new Dictionary<string, MarketDepthData>();

        /// <summary>
        /// Scratch builder for map keys. It is reset to empty before each key is built.
        /// </summary>
        private StringBuilder mySB = new StringBuilder();

        /// <summary>
        /// In the old API, grouping 201 stamps this MMID on every quote. Quotes with this MMID use
        /// the price-or-MMID key and the single-MMID sort comparison.
        /// </summary>
        private const string TsxID = "CDN";
        /// <summary>
        /// Chooses the fallback key: the price text when true, the MMID when false. OnMarketDepth
        /// recomputes it for each old API callback, but the new API path only ever sets it to true.
        /// </summary>
        private bool myIsSingleMM = false;

        /// <summary>
        /// The constructor stores the type before computing isCanadianMarketDepthType, because
        /// NewAPI and OldAPIType both read myMarketDepthType.
        /// </summary>
        public McMarketDepth(McSession session, string symbol, byte marketDepthID, int marketDepthType, int marketDepthView, int marketDepthGrouping)
        {
            mySession = session;
            myMarketDepthType = marketDepthType;
            // Only old API types can be Canadian; a type above 1000 leaves this false.
            isCanadianMarketDepthType = !NewAPI && MarketDepthCode.IsCanadianMarketDepth(OldAPIType);
            myMarketDepthView = marketDepthView;
            myMarketDepthGrouping = marketDepthGrouping;
            myMarketDepthID = marketDepthID;
            // The setter creates the symbol record and hooks format and time zone listeners. It
            // must run before any packet is sent, because packets carry mySymbol.
            Symbol = symbol;
            myMarketDepthListeners = new LinkedList<MarketDepthListener>();
            mySession.AddCommunicationEventsListener(this);
            // When offline, only the status becomes 1 "Downloading"; OnConnected sends the
            // subscribe request later.
            if (mySession.Connected)
            {
                SendRequest();
            }
            else
            {
                SetState(1, "Downloading");
            }
        }

        private bool NewAPI
        {
            // For example, 1001 gives true and 1000 gives false.
            get { return myMarketDepthType > 1000; }
        }

        //@Override
        public virtual void AddMarketDepthListener(MarketDepthListener marketDepthListener)
        {
            // Adding a listener that is already registered does nothing, so it is never called
            // twice per event.
            if (!myMarketDepthListeners.Contains(marketDepthListener))
            {
                myMarketDepthListeners.Add(marketDepthListener);

                // A listener that joins after quotes arrived gets one content-changed call so it
                // can read the current book.
                if (myBids.Size > 0 || myAsks.Size > 0)
                {
                    marketDepthListener.OnMarketDepthContentChanged();
                }
            }
        }

        //@Override
        public virtual void RemoveMarketDepthListener(MarketDepthListener marketDepthListener)
        {
            // Removing a listener that is not registered is a no-op.
            myMarketDepthListeners.Remove(marketDepthListener);
        }

        //@Override
        public virtual object Clone()
        {
            // Returns this same instance rather than a copy. The count keeps the subscription
            // alive until every holder has disposed it.
            myReferenceCount++;
            return this;
        }

        //@Override
        public virtual void Dispose()
        {
            // Calls after the count reaches zero drive it negative, so the teardown below runs
            // only once.
            myReferenceCount--;
            if (myReferenceCount == 0)
            {
                // The symbol record is disposed only by the last Dispose call, so a shared
                // instance keeps it while clones are still alive.
                if (symbolRecord != null)
                {
                    symbolRecord.Dispose();
                }
                // The unsubscribe packet goes out while mySymbol still names the subscribed
                // symbol, before the session forgets this instance.
                SendUnsubscribeQuery();
                mySession.RemoveMarketDepthFromRegistry(mySymbol, myMarketDepthID);
                mySession.RemoveCommunicationEventsListener(this);
                RemoveListeners();
            }
        }

        /// <summary>
        /// A different symbol, compared ignoring case, replaces the subscription state. A value
        /// differing only in case is ignored. Neither branch sends a subscribe packet; that happens
        /// in SendRequest.
        /// </summary>
        private String Symbol
        {
            get
            {
                return mySymbol;
            }
            set
            {

                // Clearing the symbol unsubscribes, detaches the format and time zone hooks, tells
                // depth listeners the content changed and releases the symbol record.
                if (value == null && mySymbol != null)
                {
                    SendUnsubscribeQuery();
                    RemoveListeners();
                    OnContentChanged();
                    if (symbolRecord != null)
                    {
                        symbolRecord.Dispose();
                        symbolRecord = null;
                    }
                }
                else if (value != null && !value.Equals(mySymbol, StringComparison.CurrentCultureIgnoreCase))
                {
                    // The old subscription is dropped before mySymbol changes, because
                    // SendUnsubscribeQuery builds its packet from mySymbol.
                    if (mySymbol != null)
                    {
                        SendUnsubscribeQuery();
                        RemoveListeners();
                    }
                    // The record's OnFieldsChanged forwards trades on the new symbol to this
                    // instance's depth listeners.
                    symbolRecord = new SymbolRecordAnonymousInnerClassHelper(mySession, this, value);
                    symbolRecord.Wakeup();

                    // This instance listens to the record's format definition and time zone offset
                    // so that either change runs RecalculateMarketDepth.
                    myLiveFormatDef = symbolRecord.LiveFormatDef;
                    myLiveFormatDef.AddFormatDefinitionUpdateListener(this);
                    myTimeZoneOffset = symbolRecord.TimeZoneOffset;
                    myTimeZoneOffset.AddTimeZoneOffsetListener(this);

                    // Assigned last so that the unsubscribe above still used the previous symbol.
                    mySymbol = value;
                }
            }
        }

        //@Override
        public virtual int Type
        {
            get
            {
                return myMarketDepthType;
            }
        }

        //@Override
        public virtual int OldAPIType
        {
            get
            {
                // For example, 1005 gives 5, and an old API type such as 5 stays 5.
                return myMarketDepthType % 1000; //Converted DXCUtil types to their equivalents.
            }
        }

        //@Override
        public virtual int ID
        {
            get
            {
                return myMarketDepthID;
            }
        }

        //@Override
        public virtual int GetCount(bool bidQuotes)
        {
            // Read under the lock so the count agrees with a book that Add, Update or Delete may
            // be changing.
            lock (this)
            {
                return (bidQuotes ? myBids : myAsks).Size;
            }
        }

        //@Override
        public virtual MarketDepthData GetMarketDepthData(int index, bool bidQuote)
        {
            lock (this)
            {
                FastVector quotes = bidQuote ? myBids : myAsks;

                // An index outside 0 to Size-1 returns null instead of throwing.
                if (index >= 0 && index < quotes.Size)
                {
                    return ((MarketDepthData)quotes.Get(index));
                }

                return null;
            }
        }

        //@Override
        public virtual MarketDepthData[] GetMarketDepthData(bool bidQuotes)
        {
            lock (this)
            {
                FastVector quotes = bidQuotes ? myBids : myAsks;
                // Copies the side into a new array, so later changes to the book do not change the
                // returned array.
                MarketDepthData[] result = new MarketDepthData[quotes.Size];
                object[] rs = result;
                quotes.CopyInto(rs);
                return result;
            }
        }

        //@Override
        public virtual int TimeDisplayType
        {
            set
            {
                // Only a real change reformats every stored quote and notifies listeners.
                if (myTimeDisplayType != value)
                {
                    myTimeDisplayType = value;
                    RecalculateMarketDepth();
                }
            }
        }

        /// <summary>
        /// Replaces the code and description, then tells each status listener the old and new code.
        /// An exception from one listener is logged and the remaining listeners are still called.
        /// </summary>
        private void SetState(int code, string description)
        {
            int oldCode = myStatus;
            myStatus = code;
            myStatusDescription = new SimpleStatusDescription(description);

            for (int i = 0; i < myStatusListeners.Size; i++)
            {
                try
                {
                    ((StatusListener)myStatusListeners.Get(i)).OnStatusChanged(this, oldCode, myStatus);
                }
                catch (Exception e)
                {
                    logger.error("", e);
                }
            }
        }

        /// <summary>
        /// Reapplies the current format definition and time zone to every quote in place without
        /// re-sorting, then sends one content-changed notification while still holding the lock.
        /// </summary>
        private void RecalculateMarketDepth()
        {
            lock (this)
            {
                for (int i = 0; i < myBids.Size; i++)
                {
                    MarketDepthData tmp = (MarketDepthData)myBids.ElementAt(i);
                    tmp.OnFormatDefinitionChanged(myLiveFormatDef.FormatDefinition);
                    tmp.OnTimeZoneChanged(myTimeDisplayType, myTimeZoneOffset);
                }
                for (int i = 0; i < myAsks.Size; i++)
                {
                    MarketDepthData tmp = (MarketDepthData)myAsks.ElementAt(i);
                    tmp.OnFormatDefinitionChanged(myLiveFormatDef.FormatDefinition);
                    tmp.OnTimeZoneChanged(myTimeDisplayType, myTimeZoneOffset);
                }
                OnContentChanged();
            }
        }

        //@Override
        public virtual TimeZoneOffset TimeZoneOffset
        {
            get
            {
                return myTimeZoneOffset;
            }
        }

        //@Override
        public virtual LiveFormatDef LiveFormatDef
        {
            get
            {
                return myLiveFormatDef;
            }
        }

        /// <summary>
        /// Null checks cover the case where no symbol has been set yet.
        /// </summary>
        private void RemoveListeners()
        {
            if (myLiveFormatDef != null)
            {
                myLiveFormatDef.RemoveFormatDefinitionUpdateListener(this);
            }
            if (myTimeZoneOffset != null)
            {
                myTimeZoneOffset.RemoveTimeZoneOffsetListener(this);
            }
        }

        /// <summary>
        /// Both sides and both maps are emptied before each subscribe, so quotes left from before a
        /// reconnect are not mixed into the new data.
        /// </summary>
        private void SendRequest()
        {
            lock (this)
            {
                myBids.Clear();
                myAsks.Clear();
                myBidQuotesMap.Clear();
                myAskQuotesMap.Clear();
                SendSubscribeQuery();
            }
        }

        private void SendSubscribeQuery()
        {
            // Every subscribe, including a resubscribe after reconnect, shows status 1
            // "Downloading" until the first matching quote sets it to 0.
            SetState(1, "Downloading");
            byte[] query;
            MemoryStream memStream = new MemoryStream();
            NetworkBinaryWriter networkStream = new NetworkBinaryWriter(memStream);
            // New API layout: command byte, symbol as a byte-length-prefixed string, ID as a
            // two-byte value, OldAPIType as a byte and a fixed trailing byte. Old API layout:
            // command byte, symbol and ID as a single byte.
            if (NewAPI)
            {
                ((BinaryWriter)networkStream).Write((byte)81);
                IOHelpers.writeByteEncodedPascalString(networkStream, mySymbol);
                networkStream.Write((short)myMarketDepthID);
                ((BinaryWriter)networkStream).Write((byte)OldAPIType);
                ((BinaryWriter)networkStream).Write((byte)255);
            }
            else
            {
                ((BinaryWriter)networkStream).Write((byte)72);
                IOHelpers.writeByteEncodedPascalString(networkStream, mySymbol);
                ((BinaryWriter)networkStream).Write(myMarketDepthID);
            }
            // Flushed before ToArray so every byte written through the writer is in the memory
            // stream.
            networkStream.Flush();
            query = memStream.ToArray();

            mySession.SendPacketToServer(query);
        }

        /// <summary>
        /// Same layout as the subscribe packet with different command bytes. It reads mySymbol, so
        /// it must run while mySymbol still holds the subscribed symbol. The status is not changed.
        /// </summary>
        private void SendUnsubscribeQuery()
        {
            byte[] query;
            MemoryStream memStream = new MemoryStream();
            NetworkBinaryWriter networkStream = new NetworkBinaryWriter(memStream);
            if (NewAPI)
            {
                ((BinaryWriter)networkStream).Write((byte)82);
                IOHelpers.writeByteEncodedPascalString(networkStream, mySymbol);
                networkStream.Write((short)myMarketDepthID);
                ((BinaryWriter)networkStream).Write((byte)OldAPIType);
                ((BinaryWriter)networkStream).Write((byte)255);
            }
            else
            {
                ((BinaryWriter)networkStream).Write((byte)73);
                IOHelpers.writeByteEncodedPascalString(networkStream, mySymbol);
                ((BinaryWriter)networkStream).Write(myMarketDepthID);
            }
            networkStream.Flush();
            query = memStream.ToArray();

            mySession.SendPacketToServer(query);
        }

        /// <summary>
        /// Tells each depth listener that the whole book may have changed, as opposed to the
        /// per-quote notifications from Add, Update, Delete and Close.
        /// </summary>
        private void OnContentChanged()
        {
            foreach (MarketDepthListener listener in myMarketDepthListeners)
            {
                listener.OnMarketDepthContentChanged();
            }
        }

        //@Override
        public virtual void OnNewFormatDefinitionReceived(LiveFormatDef formatDef)
        {
            // A different definition object replaces the held one: the old one is disposed and a
            // clone is kept. Quotes are reformatted either way.
            if (this.myLiveFormatDef != formatDef)
            {
                this.myLiveFormatDef.Dispose();
                this.myLiveFormatDef = (LiveFormatDef)formatDef.Clone();
            }
            RecalculateMarketDepth();

        }

        //@Override
        public virtual void OnTimeZoneOffsetChanged(TimeZoneOffset timeZoneOffset)
        {
            // Same replacement rule as the format definition: a different offset object is
            // disposed and replaced by a clone, then every quote is recalculated.
            if (this.myTimeZoneOffset != timeZoneOffset)
            {
                this.myTimeZoneOffset.Dispose();
                this.myTimeZoneOffset = (TimeZoneOffset)timeZoneOffset.Clone();
            }
            RecalculateMarketDepth();
        }

        //@Override
        public override void OnConnected()
        {
            // Each (re)connection clears the book and subscribes again.
            SendRequest();
        }

        //@Override
        public override void OnDisconnected()
        {
            // The book is kept on disconnect; only the status changes, to 3.
            SetState(3, "OK");
        }

        //@Override
        public override void OnMarketDepth(string symbol, byte mdID, MarketDepthData mdData, byte action)
        {
            // Callbacks for other symbols (exact match here) or other depth IDs are ignored.
            if (symbol.Equals(mySymbol) && mdID == myMarketDepthID)
            {
                SetState(0, "OK");
                if (NewAPI)
                {
                    // A new API quote without MMID is treated as a single market maker source. Its
                    // MMID is filled from the record's EXCHANGE field, or "" when that is null,
                    // and keys switch to price text.
                    if (mdData != null && string.IsNullOrEmpty(mdData.MMID))
                    {
                        myIsSingleMM = true;
                        mdData.MMID = (string)symbolRecord.GetValue(com.dallezo.jmaf.tuple.StandardActiveFields.EXCHANGE) ?? "";
                    }
                    // New API action codes: 1 add, 2 update, 3 delete and 4 close. Any other code
                    // is dropped without notification.
                    switch (action)
                    {
                        case 1: Add(mdData); break;
                        case 2: Update(mdData); break;
                        case 3: Delete(mdData); break;
                        case 4: Close(mdData); break;
                        default: break;
                    }
                }
                else
                {
                    // Grouping 201 forces the single market maker bit and stamps TsxID, so these
                    // quotes are keyed by price and sorted with the single-MMID comparison.
                    if (myMarketDepthGrouping == 201)
                    {
                        action |= 16;
                        mdData.MMID = TsxID;
                    }
                    // For example, action 18 sets single MM from bit 16, and bit 2 then routes the
                    // quote to Add.
                    myIsSingleMM = (action & 16) != 0;

                    // A zero price with zero size deletes the quote whatever the action bits are.
                    // After that the bits are tested in the order 1, 2, 4, 8, so action 3 deletes
                    // rather than adds. Action 0 only sends a content-changed notification.
                    if (mdData.Price == 0 && mdData.Size == 0)
                    {
                        Delete(mdData);
                    }
                    else if ((action & 1) != 0)
                    {
                        Delete(mdData);
                    }
                    else if ((action & 2) != 0)
                    {
                        Add(mdData);
                    }
                    else if ((action & 4) != 0)
                    {
                        Update(mdData);
                    }
                    else if ((action & 8) != 0)
                    {
                        Close(mdData);
                    }
                    else
                    {
                        OnContentChanged();
                    }
                }
            }
        }

        //@Override
        public override void OnMarketDepthError(string symbol, byte mdID, string errorMessage)
        {

            if (symbol.Equals(mySymbol, StringComparison.CurrentCultureIgnoreCase) && myMarketDepthID == mdID)
            {
                // The error text from the server becomes the status description under code 2; the
                // book is left as it is.
                SetState(2, errorMessage);
            }
        }

        //@Override
        public override void OnMarketDepthReset(string symbol, byte mdID)
        {
            if (symbol.Equals(mySymbol, StringComparison.CurrentCultureIgnoreCase) && myMarketDepthID == mdID)
            {
                // The book is emptied under the lock, and listeners are notified after the lock is
                // released.
                lock (this)
                {
                    myBids.Clear();
                    myAsks.Clear();
                    myBidQuotesMap.Clear();
                    myAskQuotesMap.Clear();
                }
                OnContentChanged();
            }
        }

        /// <summary>
        /// Applies formatting first, then looks up the key. A new key is stored only with non-zero
        /// size and price, so such a quote is dropped silently. An existing key is replaced by the
        /// new object at its sorted position. Listeners are told "added" in both cases.
        /// </summary>
        private void Add(MarketDepthData mdData)
        {
            lock (this)
            {
                FastVector quotes = mdData.Bid ? myBids : myAsks;
                Dictionary<string, MarketDepthData> quotesMap = mdData.Bid ? myBidQuotesMap : myAskQuotesMap;
                mdData.OnFormatDefinitionChanged(myLiveFormatDef.FormatDefinition);
                mdData.OnTimeZoneChanged(myTimeDisplayType, myTimeZoneOffset);
                MarketDepthData old = GetQuote(quotesMap, mdData.MMID, mdData.Price, mdData.OrderId);
                if (old == null)
                {
                    if (mdData.Size != 0 && mdData.Price != 0)
                    {
                        BinaryInsert(quotes, mdData);
                        PutQuote(quotesMap, mdData);
                        foreach (MarketDepthListener listener in myMarketDepthListeners)
                        {
                            listener.OnMarketDepthItemAdded(mdData);
                        }
                    }
                }
                else
                {
                    //Reposition an existing quote
                    int index = BinaryFind(quotes, old, 0, quotes.Size);
                    // The old object is searched by identity. If it is not in the vector, the miss
                    // is logged and the new quote is still inserted.
                    if (index != -1)
                    {
                        quotes.RemoveElementAt(index);
                    }
                    else
                    {
                        logger.info("Unable to find: " + old.ToString());
                        logger.info("To Match: " + mdData.MMID + ", " + mdData.Size + ", " + mdData.Price);
                    }
                    // The new quote's key equals the old one, because the old quote was found by
                    // that key.
                    RemoveQuote(quotesMap, mdData.MMID, mdData.Price, mdData.OrderId);
                    BinaryInsert(quotes, mdData);
                    PutQuote(quotesMap, mdData);
                    foreach (MarketDepthListener listener in myMarketDepthListeners)
                    {
                        listener.OnMarketDepthItemAdded(mdData);
                    }
                }
            }
        }


        /// <summary>
        /// Replaces the stored quote with the incoming object and re-sorts it. A key not yet
        /// present falls back to Add, so listeners may see an add followed by this update.
        /// </summary>
        private void Update(MarketDepthData mdData)
        {
            lock (this)
            {
                Dictionary<string, MarketDepthData> quotesMap = mdData.Bid ? myBidQuotesMap : myAskQuotesMap;
                MarketDepthData current = GetQuote(quotesMap, mdData.MMID, mdData.Price, mdData.OrderId);
                if (current != null)
                {
                    FastVector quotes = mdData.Bid ? myBids : myAsks;
                    mdData.OnFormatDefinitionChanged(myLiveFormatDef.FormatDefinition);
                    mdData.OnTimeZoneChanged(myTimeDisplayType, myTimeZoneOffset);
                    int index = BinaryFind(quotes, current, 0, quotes.Size);
                    if (index != -1)
                    {
                        quotes.RemoveElementAt(index);
                    }
                    else
                    {
                        logger.info("Unable to find: " + current.ToString());
                        logger.info("To Match: " + mdData.MMID + ", " + mdData.Size + ", " + mdData.Price);
                    }
                    // For example, size 0 at price 10.5 stays in the book marked closed, unlike
                    // Add, which would drop it.
                    mdData.IsOpen = mdData.Size != 0 && mdData.Price != 0;
                    RemoveQuote(quotesMap, mdData.MMID, mdData.Price, mdData.OrderId);
                    BinaryInsert(quotes, mdData);
                    PutQuote(quotesMap, mdData);
                }
                else
                {
                    logger.debug("Assert error in market depth update: " + mdData.MMID + ", " + mdData.Price);
                    Add(mdData);
                }
                // Listeners get the update even when the fallback Add discarded a zero-size or
                // zero-price quote.
                foreach (MarketDepthListener listener in myMarketDepthListeners)
                {
                    listener.OnMarketDepthItemUpdated(mdData);
                }
            }
        }

        private void Delete(MarketDepthData mdData)
        {
            lock (this)
            {
                // The map entry goes first; the vector element is then found by identity with the
                // stored object, not the incoming one.
                Dictionary<string, MarketDepthData> quotesMap = mdData.Bid ? myBidQuotesMap : myAskQuotesMap;
                MarketDepthData old = GetQuote(quotesMap, mdData.MMID, mdData.Price, mdData.OrderId);
                if (old != null)
                {
                    FastVector quotes = mdData.Bid ? myBids : myAsks;
                    RemoveQuote(quotesMap, mdData.MMID, mdData.Price, mdData.OrderId);
                    int index = BinaryFind(quotes, old, 0, quotes.Size);
                    if (index != -1)
                    {
                        // Listeners are told only when the quote was actually removed from the
                        // sorted vector.
                        quotes.RemoveElementAt(index);
                        foreach (MarketDepthListener listener in myMarketDepthListeners)
                        {
                            listener.OnMarketDepthItemDeleted(mdData);
                        }
                    }
                    else
                    {
                        logger.info("Unable to find: " + old.ToString());
                        logger.info("To Match: " + mdData.MMID + ", " + mdData.Size + ", " + mdData.Price + ", " + mdData.OrderId);
                    }
                }
                else
                {
                    logger.debug("Assert error in market depth delete: " + mdData.MMID + ", " + mdData.Price + ", " + mdData.OrderId);
                }
            }
        }

        /// <summary>
        /// A known quote is marked closed in place, with its position and map entry kept. An
        /// unknown one goes through Add, which drops it if size or price is zero. Listeners receive
        /// the incoming object.
        /// </summary>
        private void Close(MarketDepthData mdData)
        {
            Dictionary<string, MarketDepthData> quotesMap = mdData.Bid ? myBidQuotesMap : myAskQuotesMap;
            MarketDepthData old = GetQuote(quotesMap, mdData.MMID, mdData.Price, mdData.OrderId);
            if (old != null)
            {
                old.IsOpen = false;
            }
            else
            {
                Add(mdData);
            }

            foreach (MarketDepthListener listener in myMarketDepthListeners)
            {
                listener.OnMarketDepthItemClosed(mdData);
            }
        }

        /// <summary>
        /// PutQuote, GetQuote and RemoveQuote must build identical keys or stored quotes become
        /// unreachable. With OldAPIType 0 the key is MMID followed by the price, such as "ABC" and
        /// 10.5 giving "ABC10.5". Canadian non-TsxID quotes use "MMID|OrderId", such as "XY|123".
        /// Otherwise the key is the price text when myIsSingleMM is set and the MMID when it is
        /// not.
        /// </summary>
        protected internal virtual void PutQuote(Dictionary<string, MarketDepthData> quotesMap, MarketDepthData mdData)
        {

            if (OldAPIType == 0)
            {
                mySB.Length = 0;
                mySB.Append(mdData.MMID).Append(mdData.Price);
                // A second quote with the same key overwrites the first in the map.
                quotesMap[mySB.ToString()] = mdData;
            }
            else if (isCanadianMarketDepthType && !TsxID.Equals(mdData.MMID))
            {
                mySB.Length = 0;
                mySB.Append(mdData.MMID).Append("|").Append(mdData.OrderId);
                quotesMap[mySB.ToString()] = mdData;
            }
            else
            {
                string key = myIsSingleMM ? Convert.ToString(mdData.Price) : mdData.MMID;
                quotesMap[key] = mdData;
            }
        }

        /// <summary>
        /// Builds the key the same way as PutQuote. A missing key returns null through TryGetValue.
        /// </summary>
        protected internal virtual MarketDepthData GetQuote(Dictionary<string, MarketDepthData> quotesMap, string mmid, double price, string orderId)
        {
            MarketDepthData quote;
            if (OldAPIType == 0)
            {
                mySB.Length = 0;
                mySB.Append(mmid).Append(price);
                quotesMap.TryGetValue(mySB.ToString(), out quote);
                return quote;
            }
            else if (isCanadianMarketDepthType && !TsxID.Equals(mmid))
            {
                mySB.Length = 0;
                mySB.Append(mmid).Append("|").Append(orderId);
                quotesMap.TryGetValue(mySB.ToString(), out quote);
                return quote;
            }
            else
            {
                string key = myIsSingleMM ? Convert.ToString(price) : mmid;
                quotesMap.TryGetValue(key, out quote);
                return quote;
            }
        }

        /// <summary>
        /// Builds the key the same way as PutQuote. Removing a missing key does nothing.
        /// </summary>
        protected internal virtual void RemoveQuote(Dictionary<string, MarketDepthData> quotesMap, string mmid, double price, string orderId)
        {

            if (OldAPIType == 0)
            {
                mySB.Length = 0;
                mySB.Append(mmid).Append(price);
                quotesMap.Remove(mySB.ToString());
            }
            else if (isCanadianMarketDepthType && !TsxID.Equals(mmid))
            {
                mySB.Length = 0;
                mySB.Append(mmid).Append("|").Append(orderId);
                quotesMap.Remove(mySB.ToString());
            }
            else
            {
                string key = myIsSingleMM ? Convert.ToString(price) : mmid;
                quotesMap.Remove(key);
            }
        }

        /// <summary>
        /// Returns the index at which mdData keeps the vector sorted; BinaryInsert calls it only
        /// when the vector is non-empty. The loop narrows binStart..binEnd until they are adjacent,
        /// and only a strictly smaller comparison moves left, so equal quotes go after existing
        /// ones.
        /// </summary>
        protected internal virtual int BinaryLocate(FastVector quotes, MarketDepthData mdData, int start, int end)
        {

            // The single-MMID comparison is used for Canadian types and for quotes stamped with
            // TsxID.
            bool isSingleMMIDSource = isCanadianMarketDepthType || TsxID.Equals(mdData.MMID);

            int binStart = 0, binEnd = quotes.Size - 1;
            int binMid = 0;
            while (binEnd - binStart > 1)
            {
                binMid = (binEnd + binStart) / 2;
                MarketDepthData midQuote = (MarketDepthData)quotes.ElementAt(binMid);
                if (mdData.CompareTo(midQuote, isSingleMMIDSource) < 0)
                {
                    binEnd = binMid;
                }
                else
                {
                    binStart = binMid;
                }
            }

            MarketDepthData currentStart = (MarketDepthData)quotes.ElementAt(binStart);
            MarketDepthData currentEnd = (MarketDepthData)quotes.ElementAt(binEnd);
            // With one element, binStart and binEnd are both 0. A quote sorting before it returns
            // 0, and any other quote falls through to return 1, which appends.
            if (mdData.CompareTo(currentStart, isSingleMMIDSource) < 0)
            {
                return binStart;
            }
            else if (mdData.CompareTo(currentEnd, isSingleMMIDSource) < 0)
            {
                return binEnd;
            }
            else
            {
                return binEnd + 1;
            }
        }

        /// <summary>
        /// Recursive search over the half-open range start..end. A hit needs mdData == midQuote, so
        /// callers pass the object taken from the map. For example, with four elements, 0..4 checks
        /// index 2 first. It returns -1 when the range is empty or is a single non-matching
        /// element.
        /// </summary>
        protected internal virtual int BinaryFind(FastVector quotes, MarketDepthData mdData, int start, int end)
        {
            bool isSingleMMIDSource = isCanadianMarketDepthType || TsxID.Equals(mdData.MMID);

            if (start >= end)
            {
                return -1;
            }

            int mid = (start + end) / 2;
            MarketDepthData midQuote = (MarketDepthData)quotes.ElementAt(mid);

            if (mdData == midQuote)
            {
                return mid;
            }

            if (end - start == 1)
            {
                return -1;
            }

            // find the position
            if (mdData.CompareTo(midQuote, isSingleMMIDSource) < 1)
            {
                return BinaryFind(quotes, mdData, start, mid);
            }
            else
            {
                return BinaryFind(quotes, mdData, mid, end);
            }
        }

        /// <summary>
        /// An empty vector takes a plain append at index 0; otherwise BinaryLocate chooses the
        /// slot. The returned index is not used by this class.
        /// </summary>
        protected internal virtual int BinaryInsert(FastVector quotes, MarketDepthData mdData)
        {
            int insertionIndex = -1;
            // insert or append
            int size = quotes.Size;
            if (size > 0)
            {
                insertionIndex = BinaryLocate(quotes, mdData, 0, size);
                quotes.InsertElementAt(mdData, insertionIndex);
            }
            else
            {
                quotes.AddElement(mdData);
                insertionIndex = 0;
            }
            return insertionIndex;
        }

        // @Override
        public virtual void AddStatusListener(StatusListener statusListener)
        {
            // A null listener is rejected. A new listener is told the current status right away,
            // and duplicate registrations are not checked.
            Param.NotNull(statusListener);
            myStatusListeners.Add(statusListener);
            statusListener.OnConnectedToSource(this, myStatus);
        }

        // @Override
        public virtual void RemoveStatusListener(StatusListener statusListener)
        {
            // Removing an unregistered listener fails the Param.Check. A removed listener is told
            // the status at the moment it is detached.
            Param.Check(myStatusListeners.Contains(statusListener));
            myStatusListeners.Remove(statusListener);
            statusListener.OnDisconnectedFromSource(this, myStatus);
        }

        // @Override
        public virtual int Status
        {
            get
            {
                return myStatus;
            }
        }

        // @Override
        public virtual StatusDescription StatusDescription
        {
            get
            {
                return myStatusDescription;
            }
        }

        public virtual int View
        {
            get
            {
                return myMarketDepthView;
            }
        }

        /// <summary>
        /// Grouping 201 makes OnMarketDepth treat old API quotes as one market maker under TsxID.
        /// </summary>
        public virtual int Grouping
        {
            get
            {
                return myMarketDepthGrouping;
            }
        }

        /// <summary>
        /// Symbol record bound to one McMarketDepth, so field changes on the symbol can reach that
        /// instance's depth listeners as trades.
        /// </summary>
        private class SymbolRecordAnonymousInnerClassHelper : com.dallezo.livecharts.runtime.SymbolRecord
        {
            private readonly McMarketDepth outerInstance;

            public SymbolRecordAnonymousInnerClassHelper(Session session, McMarketDepth outerInstance, string symbol) : base(session, symbol)
            {
                this.outerInstance = outerInstance;
            }

            /// <summary>
            /// A trade is reported when STATUS6 has bit 8, 2 or 1 set. Failing that, STATUS1 must
            /// have bit 2 set and bit 1 clear. For example, STATUS6 0 with STATUS1 2 reports a
            /// trade, but STATUS1 3 does not. STATUS6 bit 2 reads the price from FORMT instead of
            /// LAST.
            /// </summary>
            public override void OnFieldsChanged(ActiveRecord record, ActiveField[] changedFields)
            {
                //define the conditions that will trigger a trade 
                int iStatus1 = record.ReadIntField(StandardActiveFields.STATUS1);
                int iStatus6 = record.ReadIntField(StandardActiveFields.STATUS6);
                bool isFOrder = ((iStatus6 & 2) != 0);
                bool isOrder = (((iStatus6 & 8) != 0) || isFOrder || ((iStatus6 & 1) != 0));

                if (!isOrder)
                    isOrder = ((iStatus1 & 2) != 0) && ((iStatus1 & 1) == 0);

                if (isOrder || isFOrder)
                {
                    // Values come from the outer symbol record's ActiveRecord, not from the record
                    // argument. When it is null, defaults of DateTime.MinValue, Price.undefined
                    // and -1 are still sent.
                    ActiveRecord ar = outerInstance.symbolRecord.ActiveRecord;
                    DateTime lastTradeTime = DateTime.MinValue;
                    double dLast = Price.undefined;
                    int iLastTradeSize = -1;
                    if (ar != null)
                    {
                        lastTradeTime = (DateTime)ar.ReadField(StandardActiveFields.LAST_TIME);
                        dLast = ar.ReadDoubleField(isFOrder ? StandardActiveFields.FORMT : StandardActiveFields.LAST);
                        iLastTradeSize = ar.ReadIntField(StandardActiveFields.TRADE_SIZE);
                    }

                    // The formatted strings come from the symbol record's own formatting and use
                    // the same field choice as the raw price.
                    string lastTradeTimeAsString = outerInstance.symbolRecord.Format(StandardActiveFields.LAST_TIME);
                    string dLastAsString = outerInstance.symbolRecord.Format(isFOrder ? StandardActiveFields.FORMT : StandardActiveFields.LAST);
                    string lastTradeSizeAsString = outerInstance.symbolRecord.Format(StandardActiveFields.TRADE_SIZE);

                    // Every depth listener receives both the raw and the formatted trade values.
                    foreach (MarketDepthListener listener in outerInstance.myMarketDepthListeners)
                    {
                        listener.OnMarketDepthTrade(lastTradeTime, dLast, iLastTradeSize, lastTradeTimeAsString, dLastAsString, lastTradeSizeAsString);
                    }
                }
            }
        }
    }
}
