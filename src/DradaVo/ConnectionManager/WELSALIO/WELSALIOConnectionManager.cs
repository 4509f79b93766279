/*
 * Adapts the shared WELSALIO session manager to the common connection manager lifecycle. Connect
 * initializes the session with the stored settings and installs the returned data source as
 * Output.Status, whose changes Output forwards to status listeners. Step connects lazily while no
 * status exists, and Disconnect or Dispose tear the session down. The IITDSConnector members read
 * the singleton session directly rather than going through Output.
 */
using CommonUtility;
using DORLABEX.ConnectionManager.Factory.Common;
using DORLABEX.ConnectionManager.Factory.WELSALIO;
using DORLABEX.WELSALIO.Data;
using DORLABEX.WELSALIO.Interfaces;
using DORLABEX.Providers.KitProvider;
using DalleZo.Avalanche;
using DalleZo.Avalanche.RecordSuite;
using DradaVo.ConnectionManager.Common;
using DradaVo.ConnectionManager.WELSALIO.Entities;
using DradaVo.ConnectionManager.WELSALIO.Interfaces;
using System;
using System.Collections.Generic;

namespace DradaVo.ConnectionManager.WELSALIO
{
    public class WELSALIOConnectionManager : Common.ConnectionManager, IITDSConnectionManager
    {
        private readonly Input _input;
        private readonly Output _output;

        public Input Input => _input;
        public Output Output => _output;

        private volatile bool _isDisposed = false;

        /// <summary>
        /// False when Output or its Status is null, because the null-conditional chain then yields
        /// null, which does not equal Connected.
        /// </summary>
        public override bool IsConnected => Output?.Status?.ConnectionStatus == EConnectionStatus.Connected;

        public WELSALIOConnectionManager(string url, string token, bool includeSystemPrices, bool includeBlockSystemPrices)
        {
            _input = new Input(url, token, includeSystemPrices, includeBlockSystemPrices);
            _output = new Output(this) { SessionManager = DradaVo.WELSALIO.SessionManager.Instance };
        }

        public override void Connect()
        {
            // Setting Status through the Output setter subscribes Output's relay, and it notifies
            // listeners when the new state differs from the previous one. Both happen before the
            // handler below is attached.
            Output.Status = Output.SessionManager.Initialize(Input.Url, Input.Token, Input.IncludeSystemPrices
                                                                , Input.IncludeBlockSystemPrices);
            Output.Status.ConnectionStatusChanged += Status_ConnectionStatusChanged;
        }

        private void Status_ConnectionStatusChanged(IConnectionStatus source, EConnectionStatus status)
        {
            if (source == Output.Status)
            {
            }
        }

        public override void Disconnect()
        {
            var status = Output.Status;
            if (status != null)
            {
                status.ConnectionStatusChanged -= Status_ConnectionStatusChanged;
            }
            // Deinitialize disposes the session's data source, but Output.Status keeps its
            // reference. As a result, Step will not call Connect again afterwards.
            Output.SessionManager.Deinitialize();
        }

        public override string GetStatus()
        {
            return Output.Status?.ConnectionStatusString;
        }

        public override string GetStatusDescription()
        {
            return Output.Status?.ConnectionStatusDescription;
        }

        public override void Step(int now)
        {
            // The now argument is not read; the only work done here is the first connection.
            if (Output.Status == null)
            {
                Connect();
                return;
            }
        }


        protected override void Dispose(bool disposing)
        {
            if (!_isDisposed)
            {
                if (disposing)
                {
                    // Disconnect runs before Output's Dispose, so the manager's own handler is
                    // detached first. The _isDisposed flag makes repeated calls skip this block
                    // while still reaching base.Dispose.
                    Disconnect();
                    (Output as IDisposable)?.Dispose();
                }

                _isDisposed = true;
            }
            base.Dispose(disposing);
        }

        #region IITDSConnector

        public DradaVo.WELSALIO.SessionManager GetSessionManager()
        {
            return DradaVo.WELSALIO.SessionManager.Instance;
        }

        public IITDSDataSource GetDataSource()
        {
            return DradaVo.WELSALIO.SessionManager.Instance.DataSource;
        }

        public RecordFacet GetRecordFacet()
        {
            return WELSALIOFacets.Instance;
        }

        public IEnumerable<IITDSField> GetRecordFields()
        {
            var dataSource = GetDataSource();

            // Requires an initialized session. The fields are copied into a new list, so the
            // result does not follow later changes to the source's collection.
            var fields = dataSource.AllRecordMappableFields;

            var result = new List<IITDSField>();

            foreach (var f in fields)
            {
                result.Add(f);
            }

            return result;
        }

        public IITDSRecord GetRecordFor(int marketKey, bool isSnapshot, string eSignalSymbol)
        {
            var dataSource = GetDataSource();

            // The market key becomes its decimal text as the symbol name; for example, 1234
            // becomes "1234". isSnapshot and eSignalSymbol are passed through unchanged.
            return dataSource.GetRecordFor(new SymbolName(marketKey.ToString()), isSnapshot, eSignalSymbol);
        }

        #endregion
    }
}
