/*
 * Wraps a format definition from a market-center session in a reference-counted status source and
 * passes its status changes and update notices on to this object's own subscribers. The
 * constructor either requests the definition at once or, when the symbol is an external-id
 * candidate, starts an asynchronous conversion and returns. OnExtIdSymbolConverted then requests
 * the definition for the converted symbol, or sets Error status when no symbol or several symbols
 * come back. dispose detaches both listeners, releases the wrapped definition and drops the
 * external-id registration if one was made.
 */
using DalleZo.Avalanche;
using DalleZo.Avalanche.TimeSeriesSuite;
using DalleZo.Avalanche.Utility;
using com.dallezo.jmaf;
using com.dallezo.jmafkit.marketcenter;
using LiveFormatDef = DalleZo.Avalanche.LiveFormatDef;
using StatusSource = com.dallezo.jmaf.StatusSource;

namespace EvbeRix
{
    /// <summary>
    /// Status starts as Ok from the base constructor. After that it changes only through
    /// OnStatusChanged, which relays the wrapped definition's status, or through the conversion
    /// callback.
    /// </summary>
    public class ELJFormatDef : RefCountedStatusSource, LiveFormatDef, com.dallezo.jmaf.FormatDefinitionUpdateListener, com.dallezo.jmaf.StatusListener, ExtIdListener
	{
        private McSession mySession;
        private SymbolName mySymbolName;
        private SymbolName myExtId; // also indicates if external id was already resolved
        /// <summary>
        /// Set just before ConvertExtId is called and cleared as the callback starts its work, so a
        /// late or repeated callback is dropped.
        /// </summary>
        private bool myExtResolutionInProgress = false;
        private bool myAmISnapshot;
        private ELJKit myKit;
        private com.dallezo.jmaf.LiveFormatDef myFormatDef;

        public event FormatDefChanged FormatDefChanged;

        public ELJFormatDef(ELJKit kit, McSession session, SymbolName s, bool isSnapshot)
            : base(StatusCode.Ok, new SimpleStatusDescription("Ok"))
            {
                myKit = kit;
                mySession = session;
                mySymbolName = s;
                myAmISnapshot = isSnapshot;

                // With no session, the object stays Ok, holds no definition and has nothing to
                // detach in dispose.
                if (session == null)
                    return;

                if (myExtResolutionInProgress)
                    return;

                // A candidate that is not yet converted goes through the handler first. No
                // definition is fetched here, and the callback finishes the setup.
                if (myExtId.Value == null && myKit.ExtIdHandler.IsValidCandidate(mySymbolName.Decoded))
                {
                    myExtResolutionInProgress = true;
                    myKit.ExtIdHandler.ConvertExtId(mySymbolName.Decoded, this);
                    return;
                }

                // An S2F symbol without the enablement gets an ErrorEmptyRecord that carries the
                // entitlement message, and no listeners are attached to it.
                if (EnablementsHandler.Instance.AllowS2F == false && ELJS2F.IsS2FSymbol(mySymbolName))
                {
                    myFormatDef = new ErrorEmptyRecord("Not Entitled for S2F"); 
                    return;
                }

                // Both listeners are needed: one relays status and the other relays new-definition
                // notices. dispose removes the same two.
                myFormatDef = session.GetFormatDefinitionFor(new RawSymbolName(mySymbolName.Decoded), myAmISnapshot);
                myFormatDef.AddFormatDefinitionUpdateListener(this);
                myFormatDef.AddStatusListener(this);
            }

        /// <summary>
        /// Detaches before disposing, then nulls the field, so a second call skips this block.
        /// </summary>
        protected override void dispose()
        {
            if (myFormatDef != null) //it was not destroyed
            {
                myFormatDef.RemoveFormatDefinitionUpdateListener(this);
                myFormatDef.RemoveStatusListener(this);
                myFormatDef.Dispose();
                myFormatDef = null;
            }

            // myExtId is set only after a conversion callback returns one or more symbols, so only
            // those objects unregister from the handler.
            if (myExtId.Value != null)
            {
                myKit.ExtIdHandler.RemoveListener(myExtId.Value, this);
            }
        }

        #region LiveFormatDef

        public bool IsSnapshot
        {
            get
            {
                return myAmISnapshot;
            }
            // The snapshot flag is fixed at construction, because it was already used for the
            // session request.
            set
            {
                // ignore
            }
        }

        public FormatDefinition FormatDef
        {
            get
            {
                return null;
            }
        }

        #endregion LiveFormatDef

        public void Refresh()
        {
        }

        #region FormatListener
        public void OnConnectedToSource(StatusSource source, int sourceStatus)
        {
        }

        public void OnDisconnectedFromSource(StatusSource source, int sourceStatus)
        {
        }

        /// <summary>
        /// Only the new status is used. It is translated from the jmaf listener code into this
        /// library's status code and a matching description.
        /// </summary>
        public void OnStatusChanged(StatusSource source, int oldStatus, int newStatus)
        {
            SetStatus(StatusCodeConverter.StatusCodeFromStatusListenerCode(newStatus), StatusCodeConverter.StatusDescriptionFromStatusListenerCode(newStatus));
        }

        /// <summary>
        /// Subscribers receive only this wrapper, not the received definition.
        /// </summary>
        public void OnNewFormatDefinitionReceived(com.dallezo.jmaf.LiveFormatDef formatDef)
        {
            if (FormatDefChanged != null)
            {
                FormatDefChanged(this);
            }
        }

        #endregion FormatListener

        #region ExtIdListener

        public void OnExtIdSymbolConverted(string extId, string[][] convertedSymbols, string error)
        {
            if (extId != mySymbolName.Decoded) // if we changed the symbol in the meantime, ignore this call
                return;

            // A callback that arrives after every reference has been released does nothing.
            if (RefCount <= 0)
                return;

            if (myExtResolutionInProgress == false)
                return;

            // Cleared before branching, so each outcome below counts as the end of this
            // conversion.
            myExtResolutionInProgress = false;

            if (convertedSymbols == null || convertedSymbols.Length == 0)
            {
                // The text depends only on whether the handler passed an error string, not on what
                // the string says.
                SetStatus(StatusCode.Error, new SimpleStatusDescription(error == null ? "Symbol not found" : "Error resolving symbol"));
                return;
            }

            if (convertedSymbols.Length == 1)
            {
                // The external id moves to myExtId so dispose can unregister it. The first column
                // of the single returned row becomes the symbol whose definition is requested.
                myExtId = mySymbolName;
                mySymbolName = new SymbolName(convertedSymbols[0][0]);

                myFormatDef = mySession.GetFormatDefinitionFor(new RawSymbolName(mySymbolName.Decoded), myAmISnapshot);
                myFormatDef.AddFormatDefinitionUpdateListener(this);
                myFormatDef.AddStatusListener(this);
            }
            else if (convertedSymbols.Length > 1)
            {
                // With several matches, no definition is requested. The symbol and the Error
                // description both become the handler's message built from all the rows.
                myExtId = mySymbolName;
                mySymbolName = new SymbolName(myKit.ExtIdHandler.CreateExtIdMessage(convertedSymbols));
        
                SetStatus(StatusCode.Error, new SimpleStatusDescription(myKit.ExtIdHandler.CreateExtIdMessage(convertedSymbols)));
            }
        }

        #endregion ExtIdListener
    }
}
