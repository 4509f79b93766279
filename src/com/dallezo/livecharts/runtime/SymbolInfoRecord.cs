namespace com.dallezo.livecharts.runtime
{
    using System;
    using com.dallezo.jmaf;
    using com.dallezo.jmaf.util;
    using com.dallezo.jmaf.session;
    using com.dallezo.jmaf.symbolinfo;
    using com.dallezo.jmaf.tuple;

    //========================================
    /// <summary>
    /// SymbolInfoRecord is a SymbolRecord which incorporates symbol information
    /// around exchange, data providers attributes, etc.
    ///
    /// SymbolInfoRecord maintains it's own SymbolInfoProvider and returns information
    /// fo a general nature about a  symbol via calls to <code>getSymbolInfoProvider()</code>
    ///
    /// A timezonOffset field is added to SymbolInfoRecord becuase recent changes to the </br>
    /// back end no longer return timezone offset information (even if requested).  
    /// </summary>
    //========================================
    public class SymbolInfoRecord : SymbolRecord, SymbolInfoListener
    {
        //========================================
        /// <summary>
        /// SymbolInfoRecord
        /// </summary>
        //========================================
        public SymbolInfoRecord(Session session, string symbol)
            : base(session, symbol) {
        }//------------------------------------------------------------

        //========================================
        /// <summary>
        /// SymbolInfoRecord
        /// </summary>
        //========================================
        public SymbolInfoRecord(Session session, string symbol, bool isSnapshot)
            : base(session, symbol, isSnapshot) {
        }//------------------------------------------------------------

        //========================================
        /// <summary>
        /// Boot us up for a subscription
        /// </summary>
        //========================================
        public override void Wakeup() {
            // The base is woken on every call. The symbol info setup runs only on the first call
            // after creation or after Dispose.
            base.Wakeup();
            if (!this.active) {
                this.active = true;
                SymbolInfoSession session = this.session as SymbolInfoSession;
                // Assumes the session is a SymbolInfoSession. The provider obtained here is
                // released again in Dispose.
                this.symbolInfoProvider = session.GetSymbolInfoFor(this.symbol);
                this.symbolInfoProvider.AddSymbolInfoListener(this as SymbolInfoListener);
                // Reads liveFormatDef as set up by the base class.
                this.formatDefinition = this.liveFormatDef.FormatDefinition;
            }
        }//------------------------------------------------------------

        //========================================
        /// <summary>
        /// Tear us down ...
        /// </summary>
        //========================================
        public override void Dispose() {
            // The base is torn down first. Resetting active afterwards lets a later Wakeup
            // subscribe again.
            base.Dispose();
            if (this.symbolInfoProvider != null) {
                this.symbolInfoProvider.RemoveSymbolInfoListener(this as SymbolInfoListener);
                this.symbolInfoProvider.Dispose();
                this.symbolInfoProvider = null;
            }
            this.active = false;
        }//------------------------------------------------------------

        //========================================
        /// <summary>
        /// Obtain a symbol info provider for this symbol for this format def. 
        /// from the associated session.
        /// </summary>
        //========================================
        protected internal SymbolInfoProvider symbolInfoProvider = null;

        public virtual SymbolInfoProvider SymbolInfoProvider
        {
            get
            {
                return symbolInfoProvider;
            }
        }

        //========================================
        /// <summary>
        /// Timezone of the symbol
        /// </summary>
        //========================================
        protected internal int timeZone;

        //========================================
        /// <summary>
        /// Attribute to detect whether symbol info has been active.
        /// </summary>
        //========================================
        protected internal bool active = false;

        public virtual bool Active
        {
            get
            {
                return active;
            }
        }

        //========================================
        /// <summary>
        /// SymbolInfoChanged
        /// </summary>
        //========================================
        public virtual void OnSymbolInfoChanged() {
            if (this.symbolInfoProvider != null) {
                // Stops listening after the first info change but keeps the provider, which is
                // disposed later in Dispose.
                this.symbolInfoProvider.RemoveSymbolInfoListener(this as SymbolInfoListener);
            }
        }//------------------------------------------------------------


        //========================================
        /// <summary>
        /// Timezone offset
        /// </summary>
        //========================================
        protected internal int timeZoneOffsetInMinutes = Int32.MinValue;

        //========================================
        /// <summary>
        /// OnTimeZoneOffsetChanged
        /// </summary>
        //========================================
        public override void OnTimeZoneOffsetChanged(TimeZoneOffset timeZoneOffset) {
            base.OnTimeZoneOffsetChanged(timeZoneOffset);
            // A null offset leaves the last known value unchanged.
            if (timeZoneOffset != null) {
                this.timeZoneOffsetInMinutes = timeZoneOffset.OffsetFromUTCInMinutes;
            }
        }//------------------------------------------------------------

        //========================================
        /// <summary>
        /// OnNewFormatDefinitionReceived
        /// </summary>
        //========================================
        public override void OnNewFormatDefinitionReceived(LiveFormatDef formatDef) {
            base.OnNewFormatDefinitionReceived(formatDef);
            // Copies the definition only when the base has one, so an earlier definition survives
            // a null.
            if (this.liveFormatDef != null) {
                this.formatDefinition = this.liveFormatDef.FormatDefinition;
            }
        }//------------------------------------------------------------

        //========================================
        /// <summary>
        /// Calculates the DateTime from a given timestamp
        /// </summary>
        //========================================
        public virtual System.DateTime CalculateDateTime(long timestamp) {
            // The timestamp is taken as DateTime ticks, counted in 100-nanosecond units from
            // 0001-01-01, with Kind Unspecified.
            return new System.DateTime(timestamp);
        }//------------------------------------------------------------


        //========================================
        /// <summary>
        /// Formats a given price from using a format definition for this symbol.
        /// </summary>
        //========================================
        public virtual string FormatPrice(double price) {
            // Throws if no format definition has arrived yet, because formatDefinition starts as
            // null.
            return this.formatDefinition.FormatPrice(price);
        }//------------------------------------------------------------
        //========================================
        /// <summary>
        /// Formats a given price from using a format definition for this symbol.
        /// </summary>
        //========================================
        public virtual String FormatPrice(double price, bool
                                           showFullPricePrecision) {
            // Always passes true as the middle argument. Only the full-precision flag comes from
            // the caller.
            return this.formatDefinition.FormatPrice(price, true,
                showFullPricePrecision);
        }//------------------------------------------------------------

        //========================================
        /// <summary>
        /// Supplied format definition
        /// </summary>
        //========================================
        protected internal FormatDefinition formatDefinition = null;

        public virtual FormatDefinition FormatDefinition
        {
            get
            {
                return formatDefinition;
            }
        }

        //========================================
        /// <summary>
        /// Exchange symbol was traded at
        /// </summary>
        //========================================
        protected internal string exchange;

        public virtual string Exchange
        {
            get
            {
                // Read lazily from the record and cached. A null result is read again on the next
                // access.
                if (this.exchange == null && this.activeRecord != null) {

                    this.exchange = (string)this.activeRecord.ReadField(StandardActiveFields.EXCHANGE);
                }

                return exchange;
            }
        }

    }
}
