using System;
using System.IO;
using System.Linq;
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.Base.Quotes;
using DORLABEX.Base.WebIce;
using DORLABEX.Common;
using DORLABEX.Common.Processors;
using DORLABEX.Common.Services;
using Xunit;

namespace BackEnd.Tests.Providers
{
    /// <summary>
    /// Requests as the add-in's windows and cells send them to the publisher, answered by the
    /// CompositeProvider's providers without a data server: the file stores (FileProvider), the
    /// configuration files (ConfigurationProvider) and the request checks of the quote and WebICE cells (KitProvider, WELSALIOProvider), and the kit provider's hibernation request.
    /// </summary>
    [Collection(Publisher.PublisherCollection.Name)]
    public class ProviderRequestTests : IDisposable
    {
        readonly Node _client = new Node();
        readonly string _dir = Path.Combine(Path.GetTempPath(), "tprov-" + Guid.NewGuid().ToString("N"));

        public ProviderRequestTests()
        {
            Assert.True(_client.Init(), Node.LastError);
            Directory.CreateDirectory(_dir);
        }

        public void Dispose()
        {
            _client.Deinit();
            Directory.Delete(_dir, true);
        }

        static NodeSvc Send(IFlatObject rq, TSvcType type)
        {
            var svc = new NodeSvc(type, rq.GetHandle(), null);
            rq.Dispose();
            Assert.True(svc.WaitForReply(10000), "no reply");
            return svc;
        }

        static void Put(TVarRecord record, string name, string value)
        {
            // The record keeps the handle without a reference of its own.
            record.Set(name, FlatHandle.AllocString(value));
        }

        static System.Collections.Generic.Dictionary<string, object> Entries(NodeSvc svc)
        {
            Assert.False(svc.IsError, svc.IsError ? svc.RpVarView.GetErrorString() : null);
            var view = new TVarRecordView(svc.RpHandle);
            var names = view.Names.GetStringArray() ?? new string[0];
            return names.ToDictionary(n => n, n => view.GetValue(n).GetObjValue());
        }

        static string Error(NodeSvc svc)
        {
            Assert.True(svc.IsError, "no error reply");
            return svc.RpVarView.GetErrorString();
        }

        /// <summary>
        /// Favourites, recents and the windows' own lists are kept by the file provider: a file is
        /// created, updated (new values first, the rest kept), read by prefix with the caller's
        /// defaults and a count, has entries deleted by name, and is deleted whole (0 answers done).
        /// </summary>
        [Fact]
        public void FileProviderKeepsEntriesInItsFile()
        {
            var name = Path.Combine(_dir, "lists");
            var create = new XLCreateFile();
            create.Name.Set(name);
            Put(create.Content, "fav.a", "1");
            Put(create.Content, "fav.b", "2");
            Put(create.Content, "other", "3");
            Assert.Equal(0, Send(create, new TSvcType(28)).RpVarView.GetInt());

            var update = new XLUpdateFile();
            update.Name.Set(name);
            Put(update.Content, "FAV.B", "20");
            Assert.Equal(0, Send(update, new TSvcType(30)).RpVarView.GetInt());

            var read = new XLReadFile();
            read.Name.Set(name);
            read.StartsWith.Set("fav.");
            Put(read.Default, "fav.c", "default");
            Put(read.Default, "fav.a", "not used");
            var entries = Entries(Send(read, new TSvcType(29)));
            Assert.Equal(new[] { "FAV.B", "fav.a", "fav.c" }, entries.Keys.OrderBy(k => k, StringComparer.Ordinal));
            Assert.Equal("20", entries["FAV.B"]);
            Assert.Equal("1", entries["fav.a"]);
            Assert.Equal("default", entries["fav.c"]);

            read = new XLReadFile();
            read.Name.Set(name);
            read.Count.Set(1);
            Assert.Single(Entries(Send(read, new TSvcType(29))));

            var delete = new XLDeleteFile();
            delete.Name.Set(name);
            delete.Delete.Append("FAV.A");
            Assert.Equal(0, Send(delete, new TSvcType(31)).RpVarView.GetInt());
            read = new XLReadFile();
            read.Name.Set(name);
            Assert.Equal(new[] { "FAV.B", "other" }, Entries(Send(read, new TSvcType(29))).Keys.OrderBy(k => k, StringComparer.Ordinal));

            var exists = new XLExistsFile();
            exists.Name.Set(name);
            Assert.True(Send(exists, new TSvcType(27)).RpVarView.GetBool());
            delete = new XLDeleteFile();
            delete.Name.Set(name);
            delete.DeleteAll.Set(true);
            Assert.Equal(0, Send(delete, new TSvcType(31)).RpVarView.GetInt());
            Assert.False(File.Exists(name));
        }

        /// <summary>
        /// The settings windows read configuration files through the configuration provider: a
        /// file not yet written reads as the defaults named after it, and a password is kept
        /// encrypted on disk yet read back as written.
        /// </summary>
        [Fact]
        public void ConfigurationFileReadsDefaultsAndKeepsPasswordsEncrypted()
        {
            var settings = Path.Combine(_dir, "GlobalSettings");
            var read = new XLReadFileConfiguration();
            read.Name.Set(settings);
            var defaults = Entries(Send(read, new TSvcType(7)));
            Assert.Equal(10L, Convert.ToInt64(defaults["MaxRecent"]));
            Assert.Equal(true, defaults["ShowSearchAutoSuggest"]);

            var name = Path.Combine(_dir, "Proxy");
            var create = new XLCreateFileConfiguration();
            create.Name.Set(name);
            Put(create.Content, "User", "anna");
            Put(create.Content, "Password", "s3cret-word");
            Assert.Equal(0, Send(create, new TSvcType(8)).RpVarView.GetInt());
            var text = File.ReadAllText(name);
            Assert.Contains("anna", text);
            Assert.DoesNotContain("s3cret-word", text);

            read = new XLReadFileConfiguration();
            read.Name.Set(name);
            var entries = Entries(Send(read, new TSvcType(7)));
            Assert.Equal("anna", entries["User"]);
            Assert.Equal("s3cret-word", entries["Password"]);
        }

        /// <summary>
        /// A quote cell (=RTD and the worksheet functions) without a symbol is refused at once,
        /// before any data server is asked; "0" (an empty cell's value) counts as none.
        /// </summary>
        [Fact]
        public void QuoteCellWithoutSymbolIsRefused()
        {
            foreach (var symbol in new[] { " ", "0" })
            {
                var svc = QuoteCellSvc.Construct(symbol, "LAST", true);
                try
                {
                    Assert.True(svc.WaitForReply_TotalTimeOut(10000), "no reply");
                    Assert.True(svc.IsError);
                    Assert.Equal("Missing Symbol Name", svc.RpVarView.GetErrorString());
                }
                finally { svc.Deinit(); }
            }
        }

        /// <summary>
        /// A WebICE cell's request is "symbol:field": any other shape, or a blank symbol, is refused
        /// with its own error.
        /// </summary>
        [Fact]
        public void WebIceCellRequestMustBeSymbolAndField()
        {
            foreach (var (rq, error) in new[] { ("IBM", "Malformed input"), (" :LAST", "Missing Symbol Name") })
            {
                var svc = WebIceCellSvc.Construct(rq);
                try
                {
                    Assert.True(svc.WaitForReply_TotalTimeOut(10000), "no reply");
                    Assert.True(svc.IsError);
                    Assert.Equal(error, svc.RpVarView.GetErrorString());
                }
                finally { svc.Deinit(); }
            }
        }

        /// <summary>
        /// The Python facade's hibernation request, made while the provider has no kit (before the kit connects), is
        /// answered false.
        /// </summary>
        [Fact]
        public void HibernationWithoutKitRepliesFalse()
        {
            // The publisher's kit, once connected, is set aside for the request: the provider then has none loaded.
            for (int i = 0; i < 300 && DORLABEX.Providers.KitProvider.KitProvider.Instance.Kit == null; i++) System.Threading.Thread.Sleep(100);
            var provider = DORLABEX.Providers.KitProvider.KitProvider.Instance;
            var kit = provider.GetType().GetProperty(nameof(provider.Kit));
            var loaded = kit.GetValue(provider);
            kit.SetValue(provider, null);
            var rq = new TVarRecord();
            var svc = new DORLABEX.Base.Connection.HibernationSvc(rq);
            rq.Dispose();
            try
            {
                Assert.True(svc.WaitForReply_TotalTimeOut(10000), "no reply");
                Assert.False(svc.IsError, svc.IsError ? svc.ErrorView.ToString() : null);
                Assert.False(svc.RpView.Value);
            }
            finally
            {
                svc.Deinit();
                kit.SetValue(provider, loaded);
            }
        }

        /// <summary>A snapshot time series cell is one-shot: it replies once its response is done, and is finished.</summary>
        [Fact]
        public void SnapshotTimeSeriesCellIsDoneAfterItsReply()
        {
            var request = new DORLABEX.Clients.MELVORIX.Requests.TimeSeriesColumnRequest("IBM", new[] { "Close" }, new DateTime(2024, 1, 2), new DateTime(2024, 1, 5), -1, com.dallezo.jmaf.charts.Aggregation.DAILY);
            var svc = new DORLABEX.Providers.ELJProvider.Services.SnapshotTimeSeriesCellSvc(request, null, new DoneClient<DORLABEX.ConnectionManager.Factory.ELJ.IELJConnector>());
            Assert.True(svc.IsDisposed);
        }

        /// <summary>A client whose every response is already done (OK), as a data server answers a snapshot.</summary>
        sealed class DoneClient<T> : DORLABEX.Clients.Common.Interfaces.IClient<T> where T : DORLABEX.ConnectionManager.Factory.Common.IConnector
        {
            public T Connector => default(T);

            public DORLABEX.Clients.Common.Interfaces.IResponse Retrieve(DORLABEX.Clients.Common.Interfaces.IRequest<DORLABEX.ConnectionManager.Factory.Common.IConnector> request) => new DoneResponse();

            sealed class DoneResponse : DORLABEX.Clients.Common.Interfaces.IResponse
            {
                public IFlatObject Value => null;
                public DORLABEX.Core.IDLStatus Status => DORLABEX.Clients.Common.Statuses.OKStatus.Instance;
                public event EventHandler<DORLABEX.Core.IDLStatus> StatusChanged { add { value(this, Status); } remove { } }
                public void Initialize() { }
                public void Dispose() { }
            }
        }
    }
}
