/*
 * Keeps a TEntitledWidgetsList reply that combines per-connection availability flags with
 * per-feature entitlement flags. The constructor subscribes to two services, entitlements and
 * connection status, and passes the request's IsSnapshot flag to both. Whenever either service
 * delivers a result, Update re-reads every flag and copies any that differ into the reply. A reply
 * is sent only when at least one flag has changed. An error from either service sets the error and
 * disposes this service. Dispose releases both subscriptions.
 */
using System;
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Common;
using DORLABEX.Common.DLValues;
using DORLABEX.Common.Services;
using DORLABEX.Providers.Common.Services;

namespace DORLABEX.Providers.CompositeProvider.Services {
    internal class EntitledWidgetsListSvc : ProxyService {
        private readonly EntitlementsListService _entitlementsListService;
        private readonly ConnectionStatusService _connectionStatusService;

        public EntitledWidgetsListSvc(NodeSvcLink svc) : base(svc) {
            XLEntitledWidgetsListParamsView request = new XLEntitledWidgetsListParamsView(svc.RqData);

            this.SetValue(SMValueFactory.Instance.ConstructRecord<TEntitledWidgetsList>());

            // Both parameter objects are disposed when the using blocks end, right after the two
            // services have been constructed from them.
            using (XLEntitlementsListParams serviceParams = new XLEntitlementsListParams()) {
                serviceParams.IsSnapshot.Set(request.IsSnapshot);
                this._entitlementsListService = new EntitlementsListService(serviceParams, this.OnEntitlementsListChanged);

                using (XLConnectionStatusParams statusParams = new XLConnectionStatusParams()) {
                    statusParams.IsSnapshot.Set(request.IsSnapshot);
                    this._connectionStatusService = new ConnectionStatusService(statusParams, this.OnConnectionStatusChanged);
                }
            }
        }
        /// <summary>
        /// This is called by both callbacks, so it always rebuilds from the latest state of both
        /// services rather than from the service that fired.
        /// </summary>
        private void Update() {
            TEntitledWidgetsList reply = (TEntitledWidgetsList)this.Value;

            // This tracks whether any flag differs from the reply already held. It keeps repeated
            // identical updates from producing duplicate replies.
            Boolean changed = false;

            // connection status
            if (!this._connectionStatusService.IsReady || this._connectionStatusService.IsError) return;

            // Reached only when connection status is ready and not in error. Until then Update
            // returns early, so even entitlement changes are not reflected yet.
            TVarRecordView connectionStatus = this._connectionStatusService.RpView;

            // Each connection key is read as a boolean and compared with the matching reply field.
            // For example, if the reply holds false and "CScreen" now reads true, the field is set
            // to true and changed becomes true.
            Boolean allowCScreen = connectionStatus.GetValue("CScreen").GetBool();
            if (allowCScreen != reply.AllowCScreen.Value) {
                reply.AllowCScreen.Set(allowCScreen);
                changed = true;
            }

            Boolean allowIPA = connectionStatus.GetValue("IPA").GetBool();
            if (allowIPA != reply.AllowIPA.Value) {
                reply.AllowIPA.Set(allowIPA);
                changed = true;
            }

            Boolean allowRecognition = connectionStatus.GetValue("Recognition").GetBool();
            if (allowRecognition != reply.AllowRecognition.Value) {
                reply.AllowRecognition.Set(allowRecognition);
                changed = true;
            }

            // The "IDAPI" key feeds the AllowFixedIncome field, so the key name and the reply
            // field name differ here.
            Boolean allowIDAPI = connectionStatus.GetValue("IDAPI").GetBool();
            if (allowIDAPI != reply.AllowFixedIncome.Value) {
                reply.AllowFixedIncome.Set(allowIDAPI);
                changed = true;
            }

            // entitlements
            if (this._entitlementsListService.IsReady) {
                // The entitlement flags are refreshed only once this service is ready. Before
                // that, only the four connection flags can change.
                TVarRecordView entitlements = this._entitlementsListService.RpView;

                // Each entitlement below follows the same pattern: it reads the key of the same
                // name and copies the value only when it differs from the reply.
                Boolean allowBasicXL = entitlements.GetValue("AllowBasicXL").GetBool();
                if (allowBasicXL != reply.AllowBasicXL.Value) {
                    reply.AllowBasicXL.Set(allowBasicXL);
                    changed = true;
                }

                Boolean allowDotNetApi = entitlements.GetValue("AllowDotNetApi").GetBool();
                if (allowDotNetApi != reply.AllowDotNetApi.Value) {
                    reply.AllowDotNetApi.Set(allowDotNetApi);
                    changed = true;
                }

                Boolean allowIDFX = entitlements.GetValue("AllowIDFX").GetBool();
                if (allowIDFX != reply.AllowIDFX.Value) {
                    reply.AllowIDFX.Set(allowIDFX);
                    changed = true;
                }

                Boolean allowNYSEConnect = entitlements.GetValue("AllowNYSEConnect").GetBool();
                if (allowNYSEConnect != reply.AllowNYSEConnect.Value) {
                    reply.AllowNYSEConnect.Set(allowNYSEConnect);
                    changed = true;
                }

                Boolean allowPython = entitlements.GetValue("AllowPython").GetBool();
                if (allowPython != reply.AllowPython.Value) {
                    reply.AllowPython.Set(allowPython);
                    changed = true;
                }

                Boolean allowPythonS2F = entitlements.GetValue("AllowPythonS2F").GetBool();
                if (allowPythonS2F != reply.AllowPythonS2F.Value) {
                    reply.AllowPythonS2F.Set(allowPythonS2F);
                    changed = true;
                }

                Boolean allowS2F = entitlements.GetValue("AllowS2F").GetBool();
                if (allowS2F != reply.AllowS2F.Value) {
                    reply.AllowS2F.Set(allowS2F);
                    changed = true;
                }

                Boolean allowVBA = entitlements.GetValue("AllowVBA").GetBool();
                if (allowVBA != reply.AllowVBA.Value) {
                    reply.AllowVBA.Set(allowVBA);
                    changed = true;
                }

                Boolean allowXLLITE = entitlements.GetValue("AllowXLLITE").GetBool();
                if (allowXLLITE != reply.AllowXLLITE.Value) {
                    reply.AllowXLLITE.Set(allowXLLITE);
                    changed = true;
                }

                Boolean allowZEConnection = entitlements.GetValue("AllowZEConnection").GetBool();
                if (allowZEConnection != reply.AllowZEConnection.Value) {
                    reply.AllowZEConnection.Set(allowZEConnection);
                    changed = true;
                }

                // IsCEPUser is read the same way, even though it is not named as an Allow flag.
                Boolean isCEPUser = entitlements.GetValue("IsCEPUser").GetBool();
                if (isCEPUser != reply.IsCEPUser.Value) {
                    reply.IsCEPUser.Set(isCEPUser);
                    changed = true;
                }

                Boolean allowDataPoint = entitlements.GetValue("AllowDataPoint").GetBool();
                if (allowDataPoint != reply.AllowDataPoint.Value) {
                    reply.AllowDataPoint.Set(allowDataPoint);
                    changed = true;
                }

                Boolean allowFormulaBuilder = entitlements.GetValue("AllowFormulaBuilder").GetBool();
                if (allowFormulaBuilder != reply.AllowFormulaBuilder.Value) {
                    reply.AllowFormulaBuilder.Set(allowFormulaBuilder);
                    changed = true;
                }

                Boolean allowForwardCurves = entitlements.GetValue("AllowForwardCurves").GetBool();
                if (allowForwardCurves != reply.AllowForwardCurves.Value) {
                    reply.AllowForwardCurves.Set(allowForwardCurves);
                    changed = true;
                }

                Boolean allowFSXL = entitlements.GetValue("AllowFSXL").GetBool();
                if (allowFSXL != reply.AllowFSXL.Value) {
                    reply.AllowFSXL.Set(allowFSXL);
                    changed = true;
                }

                Boolean allowMarketDepth = entitlements.GetValue("AllowMarketDepth").GetBool();
                if (allowMarketDepth != reply.AllowMarketDepth.Value) {
                    reply.AllowMarketDepth.Set(allowMarketDepth);
                    changed = true;
                }

                Boolean allowOptions = entitlements.GetValue("AllowOptions").GetBool();
                if (allowOptions != reply.AllowOptions.Value) {
                    reply.AllowOptions.Set(allowOptions);
                    changed = true;
                }

                Boolean allowQuoteTable = entitlements.GetValue("AllowQuoteTable").GetBool();
                if (allowQuoteTable != reply.AllowQuoteTable.Value) {
                    reply.AllowQuoteTable.Set(allowQuoteTable);
                    changed = true;
                }

                Boolean allowTimeAndSales = entitlements.GetValue("AllowTimeAndSales").GetBool();
                if (allowTimeAndSales != reply.AllowTimeAndSales.Value) {
                    reply.AllowTimeAndSales.Set(allowTimeAndSales);
                    changed = true;
                }

                Boolean allowTimeSeries = entitlements.GetValue("AllowTimeSeries").GetBool();
                if (allowTimeSeries != reply.AllowTimeSeries.Value) {
                    reply.AllowTimeSeries.Set(allowTimeSeries);
                    changed = true;
                }

                Boolean allowWaterfall = entitlements.GetValue("AllowWaterfall").GetBool();
                if (allowWaterfall != reply.AllowWaterfall.Value) {
                    reply.AllowWaterfall.Set(allowWaterfall);
                    changed = true;
                }
            }

            // If every flag read equals the one already in the reply, changed stays false and no
            // reply is sent for this notification.
            if (changed) {
                this.SetReply();
            }
        }
        private void OnEntitlementsListChanged(INodeSvcT<XLEntitlementsListParamsView, TVarRecordView> svc) {
            if (this.IsDisposed) return;

            if (svc.IsError) {
                // The using block disposes this service right after SetError, which also disposes
                // both subscriptions through Dispose.
                using (this) {
                    this.SetError(svc.ErrorView.GetString());
                }
                return;
            }

            // A successful notification from either service goes through Update, which enforces
            // the readiness rules itself.
            this.Update();
        }
        private void OnConnectionStatusChanged(INodeSvcT<XLConnectionStatusParamsView, TVarRecordView> svc) {
            if (this.IsDisposed) return;

            if (svc.IsError) {
                using (this) {
                    this.SetError(svc.ErrorView.GetString());
                }
                return;
            }

            // This mirrors the entitlements callback: an error ends the service, and a success
            // triggers a full recompute.
            this.Update();
        }
        /// <summary>
        /// The null checks guard against a constructor that threw before both services were
        /// assigned.
        /// </summary>
        protected override void Dispose(Boolean disposing) {
            if (!this.IsDisposed) {
                this._entitlementsListService?.Dispose();
                this._connectionStatusService?.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
