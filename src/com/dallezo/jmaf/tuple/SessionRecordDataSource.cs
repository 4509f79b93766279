/*
 * Serves one symbol's record and display properties by passing each property read to a session.
 * The constructor casts the session once into a record role and a symbol-properties role. Each
 * getter then passes the stored symbol and snapshot flag to the session on every access.
 */
using com.dallezo.jmaf.session;
using System;
namespace com.dallezo.jmaf.tuple
{
    public class SessionRecordDataSource : RecordDataSource, IDisposable
    {
        protected internal ActiveRecordSession myRecordSession;
        protected internal SymbolPropertiesSession mySymbolPropertiesSession;
        protected internal RawSymbolName mySymbol;
        protected internal bool isSnapshot;

        /// <summary>
        /// Defaults to live, non-snapshot lookups.
        /// </summary>
        public SessionRecordDataSource(RawSymbolName symbol, com.dallezo.jmaf.session.Session session) : this(symbol, session, false)
        {
        }
        public SessionRecordDataSource(RawSymbolName symbol, com.dallezo.jmaf.session.Session session, bool isSnapshot)
        {
            this.mySymbol = symbol;
            // If the session does not implement an interface, the as cast gives null, and the
            // getters that use that role throw when first read.
            this.myRecordSession = session as ActiveRecordSession;
            this.mySymbolPropertiesSession = session as SymbolPropertiesSession;
            this.isSnapshot = isSnapshot;
        }
        public virtual void Dispose()
        {
        }

        public virtual ActiveRecord Record => myRecordSession.GetActiveRecordFor(mySymbol, isSnapshot);
        public virtual LiveFormatDef FormatDef => mySymbolPropertiesSession.GetFormatDefinitionFor(mySymbol, isSnapshot);
        public virtual ErgonomicName ErgonomicName => mySymbolPropertiesSession.GetErgonomicNameFor(mySymbol, isSnapshot);
        public virtual TimeZoneOffset TimeZoneOffset => mySymbolPropertiesSession.GetTimeZoneOffsetFor(mySymbol, isSnapshot);
        public virtual RawSymbolName RawSymbolName => mySymbol;
        /// <summary>
        /// The field list and default field are fixed and do not depend on the session or the
        /// symbol.
        /// </summary>
        public virtual ActiveField[] Fields => StandardActiveFields.AllFields;
        public virtual ActiveField DefaultField => StandardActiveFields.LAST;
    }
}
