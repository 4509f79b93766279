/*
 * Publishes the list of presentable record fields and keeps a shared copy of the most recent
 * non-empty list built for a non-Python client. A link with a blank client ID is answered from
 * QuoteFieldListSvcLinkCache when the cache has rows; otherwise it waits for KitConnected, which
 * checks the client ID, builds the list from RecordFieldSet.MasterSet and flushes it.
 * FieldsChanged rebuilds the list and sends it again. Lists built for a Python client leave out
 * fact-set fields and are not cached. Init and Reinit keep one static QuoteFieldListSvc alive.
 */
using System;

using CU.ShMem;
using DORLABEX.Base.Quotes;

using CommonUtility;
using CU.Core;
using DalleZo.Avalanche;
using DalleZo.Avalanche.KitSupport;
using DalleZo.Avalanche.RecordSuite;
using DalleZo.Utility;
using DalleZo.Avalanche.BlackScholes;

namespace DORLABEX.Providers.KitProvider.ServmitaViks
{
    public class QuoteFieldListSvcLink : QuoteFieldListSvcLinkBase, KitListener, FieldsChangedListener
    {
        /// <summary>
        /// True when the trimmed, lower-cased client ID is "python". It filters out fact-set fields
        /// and keeps the list out of the shared cache. It stays false until KitConnected sets it.
        /// </summary>
        private bool myIsPython;
        public QuoteFieldListSvcLink(NodeSvcLink link)
          : base(link)
        {
            // A valid cached list is replied to at once for a client with a blank ID, and the link
            // then never listens for the kit.
            if (QuoteFieldListSvcLinkCache.IsValid && string.IsNullOrWhiteSpace(RqView.ClientID.Value))
            {
                ForceReply(QuoteFieldListSvcLinkCache.RpHandle);
            }
            else
            {
                KitProvider.Instance.AddListener(this);
            }

        }
        public void KitConnected()
        {
            IConnectionStatus connStatus = KitProvider.Instance.Kit;
            if (connStatus.ConnectionStatus != EConnectionStatus.Connected)
                return;

            // The client ID is compared trimmed and lower-cased, so " Python " counts as python.
            // Any other non-blank ID is refused, and a blank ID passes with no entitlement check.
            string clientId = RqView.ClientID.Value?.Trim().ToLowerInvariant();

            if (!string.IsNullOrWhiteSpace(clientId))
            {
                if ((clientId == "python" && !EnablementsHandler.Instance.AllowPython) ||
                    clientId != "python")
                {
                    SetError("Not entitled for "+clientId);
                    return;
                }
            }

            myIsPython = clientId == "python";
            GenerateFieldListReply();
            FlushReply();

            // Only non-Python lists replace the shared cached handle.
            if (!myIsPython)
                QuoteFieldListSvcLinkCache.SetReply(ReplyBuilder.GetHandle(false));
        }

        /// <summary>
        /// Rebuilds and resends the whole list, using the myIsPython value left by the last
        /// KitConnected.
        /// </summary>
        public void FieldsChanged()
        {
            GenerateFieldListReply();
            FlushReply();
            if (!myIsPython)
                QuoteFieldListSvcLinkCache.SetReply(ReplyBuilder.GetHandle(false));
        }
        /// <summary>
        /// Clears the builder and adds one row per master-set field that is presentable, has a
        /// non-blank RTD name after trimming, and has none of the excluded prefixes. For Python
        /// clients, fact-set fields are also skipped. Reindexing is throttled for the whole
        /// rebuild.
        /// </summary>
        private void GenerateFieldListReply()
        {
            using (TProfiler.BeginEvent("QuoteFieldListSvcLink.GenerateFieldListReply", "QuoteFieldListSvcLink.cs", "GenerateFieldListReply", 69))
            {
                using (ReplyBuilder.ThrottleReindex())
                {
                    ReplyBuilder.RemoveAll();
                    var addedCount = 0;
                    foreach (RecordField recordField in RecordFieldSet.MasterSet.AsArray)
                    {
                        if (recordField.IsPresentable)
                        {
                            var rtd = recordField.RtdName.Trim();
                            if (rtd.Length > 0)
                            {
                                // Fields with the prefixes "elj.", "welsalio." and "source." are never
                                // listed.
                                if (!(recordField.Name.StartsWith("elj.") || recordField.Name.StartsWith("welsalio.") || recordField.Name.StartsWith("source.")))
                                {
                                    if (!myIsPython || !recordField.IsFactSet)
                                    {
                                        // After every 100th added row (100, 200, and so on), the
                                        // heartbeat timer is updated.
                                        if (++addedCount % 100 == 0)
                                        {
                                            HeartbeatManager.LockFreeUpdateTimerIfNeeded();
                                        }
                                        ReplyBuilder.AddNew();
                                        ReplyBuilder.SetName(recordField.Name);
                                        ReplyBuilder.SetRtdName(rtd);

                                        ReplyBuilder.SetCaption(recordField.Caption);
                                        ReplyBuilder.SetDescription(recordField.Description);
                                        ReplyBuilder.SetIsUnitConvertible(recordField.IsUnitConvertible());
                                        ReplyBuilder.SetIsForexConvertible(recordField.IsForexConvertible());
                                        FlatType fieldType = ParamsConversionUtility.FlatTypeFromType(recordField.FieldType);
                                        // A field with no FormatType reports a display type of
                                        // None.
                                        FlatType displayType = recordField.FormatType != null ? ParamsConversionUtility.FlatTypeFromType(recordField.FormatType) : FlatType.None;

                                        ReplyBuilder.SetFieldType(fieldType);
                                        ReplyBuilder.SetDisplayType(displayType);

                                        // The unit is set only for fields that have a non-empty
                                        // unit code.
                                        if (!string.IsNullOrEmpty(recordField.UnitCode))
                                            ReplyBuilder.SetUnit(recordField.UnitCode);

                                        ReplyBuilder.SetIsOption(BlackScholesRecordFields.IsBlackScholesField(recordField));

                                        // IsPrice is true only when the field's type is exactly
                                        // Price.
                                        bool isPrice = recordField.FieldType == typeof(Price);
                                        ReplyBuilder.SetIsPrice(isPrice);
                                    }
                                }
                            }
                        }
                    }

                    if (!myIsPython)
                        QuoteFieldListSvcLinkCache.SetReply(ReplyBuilder.GetHandle(false));


                }
            }
        }
        /// <summary>
        /// Nothing is undone here; the list already sent stays in place.
        /// </summary>
        public void KitDisconnected()
        {

        }
        public override void Release()
        {
            KitProvider.Instance.RemoveListener(this);
            base.Release();
        }

    }

    /// <summary>
    /// Static holder of the most recent non-empty field-list reply handle, shared by all links.
    /// Instances carry no state.
    /// </summary>
    public class QuoteFieldListSvcLinkCache
    {
        public QuoteFieldListSvcLinkCache()
        {
        }

        /// <summary>
        /// Holds its own reference, added in SetReply and released when the handle is replaced.
        /// </summary>
        static CU.ShMem.FlatHandle ourRpHandle;
        static QuoteFieldListSvc ourSvc;
        /// <summary>
        /// Creates the internal service only when none exists. Reinit always releases it and
        /// creates a new one.
        /// </summary>
        public static void Init()
        {
            if (ourSvc == null)
                initSvc();
        }

        public static void Reinit()
        {
            deinitSvc();
            initSvc();
        }
        static void initSvc()
        {
            ourSvc = new QuoteFieldListSvc(new DORLABEX.Base.XLQuoteFieldListParams() { IsSnapshot = { Value = false } }, null, null);
        }
        static void deinitSvc()
        {
            if (ourSvc != null)
                ourSvc.Release();
            ourSvc = null;
        }

        /// <summary>
        /// False for a null handle or for a list with zero rows.
        /// </summary>
        public static bool IsValid
        {
            get { return !isEmptyReply(ourRpHandle); }
        }
        public static CU.ShMem.FlatHandle RpHandle
        {
            get { return ourRpHandle; }
            // Goes through SetReply, so empty lists are ignored here too.
            set { SetReply(value); }
        }
        /// <summary>
        /// A null or empty handle is logged and ignored, so the previous list stays cached. The new
        /// handle is AddRef'd before the old one is released, so the cache never holds neither.
        /// </summary>
        public static void SetReply(CU.ShMem.FlatHandle h)
        {
            int cnt = getReplyCount(h);
            if (cnt == 0)
            {
                writeToLog("Empty reply, ignore setting cache");
                return;
            }
            var oldH = ourRpHandle;
            ourRpHandle = h.AddRef();
            oldH.Release();
            writeToLog("Set cache, handle=" + CU.ShMem.FlatHandle.StrEncode(h) + "; count=" + cnt + ";");
        }
        static bool isEmptyReply(CU.ShMem.FlatHandle h)
        {
            if (h.IsNull)
                return true;
            TQuoteFieldListView res = new TQuoteFieldListView(h);
            if (res.Count == 0)
                return true;
            return false;
        }
        /// <summary>
        /// A null handle counts as zero rows.
        /// </summary>
        static int getReplyCount(CU.ShMem.FlatHandle h)
        {
            if (h.IsNull)
                return 0;
            TQuoteFieldListView res = new TQuoteFieldListView(h);
            return res.Count;
        }
        static void writeToLog(string msg)
        {
            CU.Core.DebugLogFile.AppendLine(msg, "QuoteFieldListSvcLinkCache");
        }
    }
}
