/*
 * Reads one symbol's data from a session in snapshot mode. The record is the session's countable
 * snapshot record, and the format, name and time zone offset are looked up with the snapshot flag
 * passed as true.
 */
using com.dallezo.jmaf.session;
namespace com.dallezo.jmaf.tuple
{
    public class SessionCountableRecordDataSource : SessionRecordDataSource
    {
        /// <summary>
        /// The base constructor stores isSnapshot as false, so the overrides below pass true
        /// themselves.
        /// </summary>
        public SessionCountableRecordDataSource(RawSymbolName symbol, com.dallezo.jmaf.session.Session session) : base(symbol, session)
        {
        }
        public override ActiveRecord Record => myRecordSession.GetCountableSnapshotRecordFor(mySymbol);
        public override LiveFormatDef FormatDef => mySymbolPropertiesSession.GetFormatDefinitionFor(mySymbol, true);
        public override ErgonomicName ErgonomicName => mySymbolPropertiesSession.GetErgonomicNameFor(mySymbol, true);
        public override TimeZoneOffset TimeZoneOffset => mySymbolPropertiesSession.GetTimeZoneOffsetFor(mySymbol, true);
    }
}
