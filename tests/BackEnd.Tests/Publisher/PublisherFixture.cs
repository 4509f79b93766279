using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using CommonUtility;
using CU.ShMem;
using DORLABEX.Common.Processors;
using DORLABEX.Providers.CompositeProvider;
using DalleZo.Avalanche.KitSupport;
using DradaVo.Utility;
using Newtonsoft.Json.Linq;
using ServerInfoConfigurations;
using StandIns;
using Xunit;
using PublisherWindow = BackEnd.Tests.WeldeFen.PublisherWindow;

namespace BackEnd.Tests.Publisher
{
    /// <summary>
    /// The publisher started once for the tests of the "Publisher" collection as Program.Main starts it, signed in
    /// through the sign-in stand-ins: the data file with the account, the stand-ins (<see cref="StandIns"/>), the
    /// server-info settings and the launcher's account pointing at them, the RTD bus and the main form (its worker node,
    /// sign-in, and OnConnected's kit, RTD publisher and CompositeProvider on the worker node as the provider node).
    /// </summary>
    public sealed class PublisherFixture : IDisposable
    {
        /// <summary>The stand-ins started before sign-in (names in StandIns.Program.Known): add yours here.</summary>
        public static readonly string[] StandIns = { "sso", "zephyr", "marketcenter", "symbolsearch", "ze", "cscreen", "ipa", "idapi", "welsalio", "xref" };

        public const string User = "anna", Password = "anna-pw", Credentials = "cred-anna";

        /// <summary>The account of the ZE data service (the ZE tab's user, password and client id).</summary>
        public const string ZEUser = "anna-ze", ZEPassword = "ze-pw", ZEClientId = "fabrikam";

        private readonly string _dir = Path.Combine(Path.GetTempPath(), "tpub-" + Guid.NewGuid().ToString("N"));
        private readonly PublisherWindow _form;

        /// <summary>The tester's data file (Data.Path); a test edits it for live changes.</summary>
        public StandInData Data { get; }

        public Dictionary<string, IStandIn> Started { get; } = new Dictionary<string, IStandIn>(StringComparer.OrdinalIgnoreCase);

        /// <summary>The account as the stand-ins read it: add your values (e.g. the market centre's session) here.</summary>
        private JObject Account() => new JObject
        {
            ["password"] = Password,
            ["credentials"] = Credentials,
            ["permissions"] = new JArray("LORRETOR", "CSCREEN", "CONNECTFLEX", "BNDNLYTCS", "WELSALIO"),
            // IDAPI is granted by the ICEXL app's client-service attribute.
            ["apps"] = new JObject { ["ICEXL"] = new JArray(new JObject { ["attributes"] = new JObject { ["XL_PRD_SSO_CLIENT_SERVICE_ID"] = "xl" } }) },
            ["session"] = new JObject { ["conn.type"] = "0", ["conn.dflt.url"] = "127.0.0.1", ["conn.dflt.port"] = ((MarketCenter)Started["marketcenter"]).Port.ToString() },
            ["initParams"] = new JObject
            {
                ["permissions"] = "PERMISSION_ICEXLQTE,PERMISSION_ZE_DATA,PERMISSION_ICEXLSER,PERMISSION_ICEXLFRM,PERMISSION_ICEXLTS,PERMISSION_ICEXLDEP,PERMISSION_ICEXLOPT,PERMISSION_ICEXLWFL",
                // The symbol search server, the exchange tree of its filters and the exchanges the user is entitled to.
                ["symsrch.server"] = Started["symbolsearch"].Address.TrimEnd('/'), ["symsrch.exchanges"] = "NYSE",
                ["symsrch.count"] = "1", ["symsrch.exch0.name"] = "Americas", ["symsrch.exch0.count"] = "2",
                ["symsrch.exch0.exch0.name"] = "NYSE", ["symsrch.exch0.exch0.code"] = "NYSE",
                ["symsrch.exch0.exch1.name"] = "NASDAQ", ["symsrch.exch0.exch1.code"] = "NASDAQ",
                ["lrt.fields"] = "Strike,Strike,X,200,java.lang.Double,200,0;OptionType,OptionType,Opt,5051,,5051,0", // the market centre's option fields
                // The flex data dictionary (FlexDictionaryParser): one exchange for the NYSE stocks (the quote's exchange code; InitializeFlex
                // lists only exchanges with a "-" symbol suffix) with the stand-in's daily bar fields.
                ["flex.dictionary"] = JObject.Parse(@"{ header: { version: '1' }, payload: { status: 'ok', timeframeset: [ { id: '1', ischartable: true, name: 'DAILY', value: 'D', range: [ '1' ] } ],
                    fieldsdictionary: [ { id: '1', fields: [ { id: '1', name: 'open', aggregationtype: 'lastvalue', datatype: 'double', fieldtype: 'bar', ischartable: true },
                        { id: '2', name: 'high', aggregationtype: 'max', datatype: 'double', fieldtype: 'bar', ischartable: true }, { id: '3', name: 'low', aggregationtype: 'min', datatype: 'double', fieldtype: 'bar', ischartable: true },
                        { id: '4', name: 'close', aggregationtype: 'lastvalue', datatype: 'double', fieldtype: 'bar', ischartable: true }, { id: '5', name: 'volume', aggregationtype: 'cumulative', datatype: 'double', fieldtype: 'bar', ischartable: true } ] } ],
                    exchangesession: [], exchanges: [ { id: '1', name: 'NYSE', requesttimeout: '30000', exchangesuffix: [ 'NYSE', '-NYSE' ], fieldsdictionaryid: [ '1' ] } ] } }").ToString(Newtonsoft.Json.Formatting.None),
            },
            // The user's workspace: one ZE alias, ZE@CRUDE, on the ZE stand-in's report (ZEData).
            ["workspace"] = JObject.Parse(@"{""global.zenvinex.numofze"":""1"",""global.zenvinex.zeobj0.sym"":""ZE@CRUDE"",""global.zenvinex.zeobj0.cat"":""Energy"",
                ""global.zenvinex.zeobj0.srcid"":""EIA"",""global.zenvinex.zeobj0.srclab"":""EIA"",""global.zenvinex.zeobj0.repid"":""Stocks"",
                ""global.zenvinex.zeobj0.replab"":""Stocks"",""global.zenvinex.zeobj0.obsid"":""Crude"",""global.zenvinex.zeobj0.obslab"":""Crude"",
                ""global.zenvinex.zeobj0.zeObsSize"":""1"",""global.zenvinex.zeobj0.zeObs0.obsLab"":""Crude"",""global.zenvinex.zeobj0.zeObs0.obsID"":""Crude"",
                ""global.zenvinex.zeobj0.zeObs0.obsDispName"":""Crude"",""global.zenvinex.zeobj0.zeObs0.dataType"":""NUMBER""}"),
        };

        /// <summary>The served symbols (market centre, symbol search), one object keyed by symbol: add your symbols' keys here.</summary>
        private static JObject Symbols() => new JObject
        {
            ["BRN F25-IEU"] = new JObject { ["description"] = "Brent Crude Futures - Jan25", ["exchange"] = "IEU", ["type"] = "Future" },
            ["BRN G25-IEU"] = new JObject { ["description"] = "Brent Crude Futures - Feb25", ["exchange"] = "IEU", ["type"] = "Future" },
            ["BRK.B"] = new JObject { ["description"] = "Berkshire Hathaway B", ["exchange"] = "NYSE", ["type"] = "Stock" },
            ["BRKR"] = new JObject { ["description"] = "Bruker Corp", ["exchange"] = "NASDAQ", ["type"] = "Stock" },
            ["IBM"] = new JObject
            {
                ["description"] = "International Business Machines", ["exchange"] = "NYSE", ["type"] = "Stock", ["fields"] = new JObject { ["TRADE"] = 101.5, ["BID"] = 101.25 },
                ["bars"] = new JObject { ["daily"] = JArray.Parse(@"[ { time: '2024-01-02', open: 100, high: 101, low: 99, close: 100, volume: 1000 },
                    { time: '2024-01-03', open: 100, high: 103, low: 100, close: 102, volume: 1100 }, { time: '2024-01-04', open: 102, high: 105, low: 101, close: 104, volume: 1200 },
                    { time: '2024-01-05', open: 104, high: 104, low: 102, close: 103, volume: 900 } ]") },
            },
            ["MSFT"] = new JObject { ["description"] = "Microsoft Corp", ["exchange"] = "NASDAQ", ["type"] = "Stock", ["fields"] = new JObject { ["TRADE"] = 402.5 } },
            // The worksheet option cell's symbol (tests/BackEnd.Tests/XLRtd/ExcelFunctionsTests.cs).
            ["IBM 27F15C100"] = new JObject { ["description"] = "IBM Jan27 100 Call", ["exchange"] = "NYSE", ["type"] = "Option", ["fields"] = new JObject { ["TRADE"] = 4.35 } },
            // The market-data jobs' symbols (tests/BackEnd.Tests/MarketData/MarketDataJobsTests.cs).
            ["CAT Z31C310"] = JObject.Parse("{ category: 'G', underlying: 'CAT', expiration: '2031-12-19', strike: 310, right: 'c', fields: { TRADE: 90 } }"),
            ["ZC"] = JObject.Parse(@"{ description: 'Corn Futures', exchange: 'CBT', chain: [ { symbol: 'ZC H24', expiration: '2024-03-14' }, { symbol: 'ZC H31', expiration: '2031-03-14' }, { symbol: 'ZC K31', expiration: '2031-05-14' } ] }"),
            ["CAT"] = JObject.Parse(@"{ description: 'Caterpillar Inc', exchange: 'NYSE', xref: [ 'CAT UN Equity' ], fields: { TRADE: 305.5 }, bars: { daily: [ { time: '2024-02-01', open: 300, high: 305, low: 299, close: 304, volume: 10 },
                { time: '2024-02-02', open: 304, high: 310, low: 303, close: 309.5, volume: 12 } ], intraday: [ { time: '2024-02-02T15:00:00Z', open: 304, high: 306, low: 304, close: 305.25, volume: 3 },
                { time: '2024-02-02T15:01:00Z', open: 305.25, high: 307, low: 305, close: 306.75, volume: 4 } ] },
                trades: [ { time: '2024-02-02T15:00:05Z', price: 305, size: 10, exchange: 'N' }, { time: '2024-02-02T15:00:06Z', bid: 305, ask: 305.5, bidSize: 1, askSize: 2, exchange: 'N' },
                    { time: '2024-02-02T15:00:07Z', price: 305.5, size: 2, exchange: 'N' }, { time: '2024-02-02T16:00:00Z', price: 290, size: 1, exchange: 'N' } ],
                depth: { bids: [ { price: 304.75, size: 300, orders: 2 }, { price: 304.5, size: 500 } ], asks: [ { price: 305.25, size: 200 } ] },
                chain: [ { symbol: 'CAT 240216C300', expiration: '2024-02-16', strike: 300, right: 'c' }, { symbol: 'CAT 240216P300', expiration: '2024-02-16', strike: 300, right: 'p' },
                    { symbol: 'CAT 240315C310', expiration: '2024-03-15', strike: 310, right: 'c' } ] }"),
        };

        /// <summary>The ZE data service's account and reports (stubs/Servers/ZE.cs).</summary>
        private static JObject ZEData() => JObject.Parse(@"{""accounts"":[{""user"":""" + ZEUser + @""",""password"":""" + ZEPassword + @""",""clientId"":""" + ZEClientId + @"""}],
            ""reports"":[{""dataSource"":""EIA"",""dataReport"":""Stocks"",""interval"":""Daily"",""rows"":[
              {""date"":""2024-03-01"",""values"":{""Crude"":""430.5""}},{""date"":""2024-03-04"",""values"":{""Crude"":""432.25""}},
              {""date"":""2024-03-08"",""values"":{""Crude"":""440""}}]}]}");

        private readonly ZESettings _savedZE;

        public PublisherFixture()
        {
            Directory.CreateDirectory(_dir);
            Data = new StandInData(Path.Combine(_dir, "data.json"));
            foreach (var name in StandIns)
            {
                var standIn = Program.Known[name](Data);
                standIn.Start();
                Started[name] = standIn;
                if (Program.Services.TryGetValue(name, out var services))
                    foreach (var service in services)
                        ServerInfoConfigurationManager.AddOrEditLocalConfigurationKey(service, ServerInfoConfigurationManager.DEFAULT_KEY, "url", standIn.Address.TrimEnd('/'));
            }
            // The data file, once the stand-ins' addresses are known (the account's session and init parameters).
            File.WriteAllText(Data.Path, new JObject { ["accounts"] = new JObject { [User] = Account() }, ["symbols"] = Symbols(), ["ze"] = ZEData(),
                ["cscreen"] = JObject.Parse(CScreenIPA.CScreenTests.Data), ["ipa"] = JObject.Parse(CScreenIPA.IPATests.Data),
                ["idapi"] = FixedIncome.FixedIncomeTests.Data["idapi"], ["welsalio"] = FixedIncome.FixedIncomeTests.Data["welsalio"] }.ToString());
            var launcherAccount = Path.Combine(_dir, "launcher.json");
            File.WriteAllText(launcherAccount, new JObject { ["environment"] = "Production", ["user"] = User, ["credentials"] = Credentials, ["recognition"] = new JArray() }.ToString());
            Environment.SetEnvironmentVariable("LAUNCHER_STANDIN_ACCOUNT", launcherAccount);

            // Program.Main: the settings, the RTD bus and the main form, which starts the worker node, signs in and, once
            // connected, joins the kit, the RTD publisher and the CompositeProvider on the worker node (FPMainForm.OnConnected).
            // The ZE tab's "Use ZE" with the stand-in's address and account, as its Set saves it for the restarted publisher.
            var settings = FSSettingsManager.Instance;
            settings.LoadSettings();
            _savedZE = settings.ZESettings;
            settings.ZESettings = new ZESettings { QueryURL = Started["ze"].Address, Username = ZEUser, Password = ZEPassword, ClientID = ZEClientId, UseZE = true };
            settings.SaveSettings();
            XLGlobalSettings.Instance.Initialize();
            Assert.True(global::WeldeFen.FSXLBus.Instance.Start());
            _form = PublisherWindow.Start();
            for (int i = 0; i < 600 && ProviderNode.Instance.IsNull; i++) Thread.Sleep(100);
            Assert.False(ProviderNode.Instance.IsNull, "the publisher did not sign in");
            // The granted data servers (IDAPI, WELSALIO) connect on their own: the tests start once they have.
            var publisher = global::WeldeFen.ConnectionManager.Instance;
            for (int i = 0; i < 300 && !(publisher.IDAPIConnectionManager.IsConnected && publisher.WELSALIOConnectionManager.IsConnected); i++) Thread.Sleep(100);
        }

        public void Dispose()
        {
            _form.Shutdown();
            FSSettingsManager.Instance.ZESettings = _savedZE;
            FSSettingsManager.Instance.SaveSettings();
            global::WeldeFen.FSXLBus.Instance.Stop();
            Environment.SetEnvironmentVariable("LAUNCHER_STANDIN_ACCOUNT", null);
            foreach (var standIn in Started.Values) standIn.Dispose();
            Data.Dispose();
            Directory.Delete(_dir, true);
        }
    }

    [CollectionDefinition(Name)]
    public class PublisherCollection : ICollectionFixture<PublisherFixture>
    {
        public const string Name = "Publisher";
    }
}
