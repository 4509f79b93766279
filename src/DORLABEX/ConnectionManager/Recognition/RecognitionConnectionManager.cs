/*
 * Drives a recognition data connection as a status state machine polled by Step. Initialize stores
 * the settings in Input and sets Initializing, and the next Step calls Connect. Connect builds or
 * reuses the record facet and sets up the shared context. Sleep only marks Sleeping; the next Step
 * disconnects and settles in SleptIn until WakeUp restarts the cycle. Each status change goes
 * through Output, which notifies listeners.
 */
using DORLABEX.ConnectionManager.Common;
using DORLABEX.ConnectionManager.Recognition.Entities;
using DORLABEX.ConnectionManager.Recognition.Interfaces;
using DORLABEX.Recognition.Context;
using DORLABEX.Recognition.Data;
using DORLABEX.Recognition.TimeAndSales;
using DORLABEX.Recognition.TimeSeries;
using ICE.Launcher.SDK.Data.Enums;
using System.Collections.Generic;
using DORLABEX.ConnectionManager.Factory.Recognition;

namespace DORLABEX.ConnectionManager.Recognition
{
    public class RecognitionConnectionManager : Common.ConnectionManager, Interfaces.IRecognitionConnector, Factory.Recognition.IRecognitionConnector
    {
        /// <summary>
        /// Volatile so that a facet swapped by Connect or cleared by Dispose is seen at once by
        /// threads calling GetVallariaFacet.
        /// </summary>
        private volatile RecognitionRecordFacet _recordFacet;

        public Input Input { get; }
        public Output Output { get; }
        public override bool IsConnected => Output.Status == Status.Connected;
        protected override bool IsInitialized => Input.IsInitialized;
        public bool IsSleeping => Output.Status == Status.Sleeping || Output.Status == Status.SleptIn;

        public RecognitionConnectionManager()
        {
            Input = new Input();
            Output = new Output(this);
        }

        public void Initialize(bool isSubscribedToMarkets, EnvironmentName? environment, string user,
            QuoteMessageProvider messageProvider)
        {
            Input.Initialize(isSubscribedToMarkets, environment, user, messageProvider);
            Initialize();
        }

        protected override void Initialize()
        {
            // A sleeping or slept-in manager keeps its status, so new settings wait for WakeUp
            // instead of reconnecting at once.
            if (!IsSleeping)
                Output.Status = Status.Initializing;
        }

        public override void Connect()
        {
            // Until Initialize has run there are no settings, so Connect does nothing and the
            // status stays as it is.
            if (!IsInitialized) return;
            // The facet is rebuilt only when it is missing or the message provider has changed,
            // and the old one is disposed first. A reconnect with the same provider keeps the
            // existing facet.
            if (_recordFacet == null || _recordFacet.MessageProvider != Input.MessageProvider)
            {
                _recordFacet?.Dispose();
                _recordFacet = new RecognitionRecordFacet(Input.MessageProvider, VallariaContext.Instance);
            }
            VallariaContext.Instance.Initialize(Input.Environment?.ToString(), Input.User);
            // Unsubscribed input still completes the connect but ends in NotSubscribed, so
            // IsConnected stays false.
            Output.Status = Input.IsSubscribedToMarkets ? Status.Connected : Status.NotSubscribed;
        }

        public override void Disconnect()
        {
            // Repeated calls do not deinitialize the shared context a second time.
            if (Output.Status == Status.Disconnected) return;
            VallariaContext.Instance.Deinitialize();
            Output.Status = Status.Disconnected;
        }

        public override void WakeUp()
        {
            if (!IsDisposed)
                Output.Status = Status.Initializing;
        }

        public override void Sleep()
        {
            Output.Status = Status.Sleeping;
        }

        private void FallAsleep()
        {
            // Disconnect sets Disconnected first and then SleptIn follows, so listeners see both
            // transitions.
            Disconnect();
            Output.Status = Status.SleptIn;
        }

        public override string GetStatus()
        {
            return Output.Status.ToString();
        }

        public override void Step(int tickCount)
        {
            // Only Initializing and Sleeping trigger work here; any other status is left for
            // outside calls to change.
            switch (Output.Status)
            {
                case Status.Initializing:
                    Connect();
                    break;
                case Status.Sleeping:
                    FallAsleep();
                    break;
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The field is copied and cleared before disposing so concurrent readers never get a
            // disposed facet through GetVallariaFacet.
            var recordFacet = _recordFacet;
            if (recordFacet != null)
            {
                _recordFacet = null;

                recordFacet.Dispose();
            }

            base.Dispose(disposing);
        }

        public VallariaContext GetVallariaContext()
        {
            return VallariaContext.Instance;
        }

        public IEnumerable<RecognitionRecordField> GetQuoteFields()
        {
            return GetVallariaContext().GetQuoteFields();
        }

        public IEnumerable<RecognitionTimeSeriesField> GetTimeSeriesFields()
        {
            return GetVallariaContext().GetTimeSeriesFields();
        }

        public TimeSeriesFacet GetTimeSeriesFacet()
        {
            return GetVallariaContext().GetTimeSeriesFacet();
        }

        public TimeAndSalesFacet GetTimeAndSalesFacet()
        {
            return GetVallariaContext().GetTimeAndSalesFacet();
        }

        public RecognitionRecordFacet GetVallariaFacet()
        {
            return _recordFacet;
        }

               
    }
}
