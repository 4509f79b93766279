/*
 * Runs a connector that moves through the Status values kept in Output and, once connected,
 * exposes shared exchange, enablement, taxonomy and symbol-search services. A caller passes
 * parameters to Initialize, which stores them in Input and sets Initializing. The next Step call
 * then runs Connect, which configures the shared singletons from those parameters and ends at
 * Connected. Sleep only marks Sleeping, and the following Step disconnects and settles at SleptIn.
 * Every status change goes through Output, which notifies the status listeners.
 */
using System;
using System.Collections.Generic;
using DORLABEX.ConnectionManager.ESignal.Entities;
using DORLABEX.ConnectionManager.ESignal.Interfaces;
using DalleZo.Avalanche;
using DalleZo.Avalanche.SymbolSearch;

namespace DORLABEX.ConnectionManager.ESignal
{
    public class ESignalConnectionManager : Common.ConnectionManager, IESignalConnector, Factory.ESignal.IESignalConnector
    {
        public Input Input { get; }
        public Output Output { get; }

        public override bool IsConnected => Output.Status == Status.Connected;
        protected override bool IsInitialized => Input.IsInitialized;

        /// <summary>
        /// True both while a sleep request waits for the next Step and after that Step has finished
        /// it.
        /// </summary>
        public bool IsSleeping => Output.Status == Status.Sleeping || Output.Status == Status.SleptIn;

        public ESignalConnectionManager()
        {
            Input = new Input();
            // Output receives this manager so that its Status setter can notify the manager's
            // status listeners.
            Output = new Output(this);
        }

        public void Initialize(Dictionary<string, string> initParameters)
        {
            Input.Initialize(initParameters);
            // Status moves to Initializing here, but the connection itself is made later, when
            // Step sees that status.
            Initialize();
        }

        protected override void Initialize()
        {
            Output.Status = Status.Initializing;
        }

        public override void Connect()
        {
            Output.Status = Status.Connecting;
            // This is null until Initialize(dictionary) has stored parameters, so Connect expects
            // that call to come first.
            Dictionary<string, string> iniParam = Input.InitParameters;
            EnablementsHandler.Instance.SetEnablementsFromDict(iniParam);

            SLExchangeManager.Init();
            TaxonomyManager.Instance.Initialize(iniParam);

            // The search server and key are shared static settings that change only when the
            // parameter is present and non-empty; otherwise any earlier value remains.
            if (iniParam.ContainsKey("symsrch.server") && !string.IsNullOrEmpty(iniParam["symsrch.server"]))
            {
                SymbolLookupQuery.SearchServer = iniParam["symsrch.server"];
                SymbolsAutoComplete.SearchServer = iniParam["symsrch.server"];
            }
            if (iniParam.ContainsKey("symsrch.apikey") && !string.IsNullOrEmpty(iniParam["symsrch.apikey"]))
            {
                SymbolLookupQuery.APIKey = iniParam["symsrch.apikey"];
                SymbolsAutoComplete.APIKey = iniParam["symsrch.apikey"];
            }

            // Connected is set only after every setup call returns, so an exception from any of
            // them leaves the status at Connecting.
            Output.Status = Status.Connected;
        }

        public override void Disconnect()
        {
            if (Output.Status == Status.Disconnected)
            {
                return;
            }

            Output.Status = Status.Disconnected;
        }

        public override void WakeUp()
        {
            // No-op
        }

        public override void Sleep()
        {
            Output.Status = Status.Sleeping;
        }

        /// <summary>
        /// Disconnect runs first, so from Sleeping the status goes Sleeping, Disconnected, SleptIn,
        /// with a listener notification at each change.
        /// </summary>
        private void FallAsleep()
        {
            Disconnect();
            Output.Status = Status.SleptIn;
        }

        /// <summary>
        /// Returns the enum member name, for example "SleptIn".
        /// </summary>
        public override String GetStatus()
        {
            return Output.Status.ToString();
        }

        public override void Step(int tickCount)
        {
            // Only Sleeping and Initializing trigger work, so each call advances at most one
            // pending transition and leaves every other status as it is.
            switch (Output.Status)
            {
                case Status.Sleeping:
                    FallAsleep();
                    break;
                case Status.Initializing:
                    Connect();
                    break;
                case Status.Error:
                case Status.Idle:
                case Status.Connecting:
                case Status.Connected:
                case Status.Disconnected:
                default:
                    break;
            }
        }

        public EnablementsHandler GetEnablements()
        {
            return EnablementsHandler.Instance;
        }

        public SLExchangeManager.SLExchangeGroup[] GetGroupsForExchangeCodesAndPaths(string[] codes, string[] counts, Dictionary<string, string> hitsByPath, bool returnAllGroups = false)
        {
            return SLExchangeManager.Instance.GetGroupsForExchangeCodesAndPaths(codes, counts, hitsByPath, returnAllGroups);
        }

        public SLExchangeManager.SLExchangeGroup[] GetAllSLExchangeGroups()
        {
            return SLExchangeManager.Instance.GetAllGroups();
        }

        public BasicAutoSuggestHandler CreateAutoSuggestHandler(string keyword, string srchType)
        {
            // The srchType string is mapped by name to a search type before the handler is built.
            return new BasicAutoSuggestHandler(keyword, BasicAutoSuggestHandler.SearchTypeByName(srchType));
        }

        public BasicSymbolLookupHandler CreateSymbolLookupHandler(string query, string filter, int start, int rows)
        {
            return new BasicSymbolLookupHandler(query, filter, start, rows);
        }

        public Taxonomy GetTaxonomy(string path)
        {
            return TaxonomyManager.Instance.GetTaxonomy(path);
        }
    }
}
