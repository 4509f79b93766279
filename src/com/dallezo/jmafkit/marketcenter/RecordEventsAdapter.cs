using com.dallezo.jmaf.util;

namespace com.dallezo.jmafkit.marketcenter
{
    /// <summary>
    /// Adds a symbol name on top of the empty communication handlers.
    /// </summary>
    public class RecordEventsAdapter : CommunicationEventsAdapter
    {
        /// <summary>
        /// Getter for SymbolName, between RecordEventsListener and CommunicationEventsListener,
        /// because it's available in both instances.
        /// </summary>
        public virtual string SymbolName { get; }
    }
}
