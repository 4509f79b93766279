using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using CU.ShMem;
using DORLABEX.Base;
using DORLABEX.IPA.Data;
using BackEnd.Tests.Publisher;
using Xunit;
using static BackEnd.Tests.CScreenIPA.CScreenTests;

namespace BackEnd.Tests.CScreenIPA
{
    /// <summary>
    /// Bond analytics as the add-in asks the publisher's provider for them (the IPA provider over IPAConnectionManager, DORLABEX.IPA and DORLABEX.IPA.Data), answered by the IPA
    /// stand-in that the connection manager signed in to with the SSO token (the account is granted BNDNLYTCS and CONNECTFLEX): each value
    /// comes from the data file's "ipa" section written here or from the row's own inputs.
    /// </summary>
    [Collection(PublisherCollection.Name)]
    public class IPATests : IDisposable
    {
        public const string Data = @"{ ""asOf"": ""2026-03-18"",
            ""securities"": { ""US912828XX1"": { ""ytm"": 4.25, ""modDur"": 6.1 }, ""XS0000000002"": { ""ytm"": 5.5, ""modDur"": 3.2 } } }";

        readonly Node _client = new Node();

        public IPATests()
        {
            Assert.True(_client.Init(), Node.LastError);
            var manager = global::WeldeFen.ConnectionManager.Instance.IPAConnectionManager;
            Assert.True(Wait(() => manager.IsConnected, 60000), manager.GetStatusDescription());
        }

        public void Dispose() => _client.Deinit();

        /// <summary>
        /// A bond table of two identifiers and several fields has each one's values (the settlement date as a date), a third,
        /// unknown identifier its row's error; a bond cell has its one value.
        /// </summary>
        [Fact]
        public void BondTableAndCellHaveEachIdentifiersValues()
        {
            var rq = new XLIPATableParams();
            foreach (var s in new[] { "US912828XX1;20260331;P;99.5;TRUE", "XS0000000002;20260331;P;101;TRUE", "NOPE;20260331;P;100;TRUE" }) rq.SymbolList.Append(s);
            foreach (var f in new[] { "Identifier", "Price", "YTM", "ModDur", "ErrorCode", "SettleDate" }) rq.FieldList.Append(f);
            var table = Send(rq, (int)EUserType.XLIPATableParams);
            Assert.True(Wait(() => Rows(table.RpHandle).Length >= 3), string.Join(" / ", Rows(table.RpHandle).Select(r => string.Join(",", r))));
            var rows = Rows(table.RpHandle);
            var settle = new DateTime(2026, 3, 31).ToString();
            Assert.Equal(new[] { "US912828XX1", "99.5", "4.25", "6.1", "", settle }, rows[rows.Length - 3]);
            Assert.Equal(new[] { "XS0000000002", "101", "5.5", "3.2", "", settle }, rows[rows.Length - 2]);
            Assert.Equal("INVALID_IDENTIFIER", rows[rows.Length - 1][4]);

            var cell = new XLIPACellParams();
            cell.Symbol.Value = "XS0000000002;20260331;P;101;TRUE";
            cell.Field.Value = "ModDur";
            cell.IsSnapshot.Value = true;
            var value = Send(cell, (int)EUserType.XLIPACellParams);
            Assert.True(Wait(() => value.RpVarView.ToValueObject()?.ToString() == "3.2"), value.RpVarView.ToString());
        }

        /// <summary>The field list, and the minimum date: the month end before the server's date.</summary>
        [Fact]
        public void FieldListAndMinimumDate()
        {
            var fields = new TFlatListView<TField, TFieldView>(Send(new XLIPAFieldListParams(), (int)EUserType.XLIPAFieldListParams).RpHandle);
            Assert.Contains(fields.AsEnumerable(), f => f.Name.Value == "YTM");
            var date = Send(new XLIPAMinDateParams(), (int)EUserType.XLIPAMinDateParams);
            Assert.True(Wait(() => Equals(date.RpVarView.ToValueObject(), new DateTime(2026, 2, 28))), date.RpVarView.ToString());
        }

        /// <summary>A minimum-date requester made without a connection status to watch (its constructor allows null) asks for the date at once.</summary>
        [Fact]
        public void MinimumDateRequesterWithoutConnectionStatus()
        {
            var source = (IPADataSource)DORLABEX.IPA.SessionManager.Instance.DataSource;
            var requester = new IPAMinimumDateRequester(source.Address, source.Token, null, null);
            try { Assert.True(Wait(() => requester.MinDate == new DateTime(2026, 2, 28)), requester.MinDate.ToString()); }
            finally { requester.Dispose(); }
        }

        /// <summary>A date from the server that does not parse leaves the minimum date as it was, with no change notice.</summary>
        [Fact]
        public void MinimumDateIsKeptWhenTheServersDateDoesNotParse()
        {
            var server = new TcpListener(IPAddress.Loopback, 0);
            server.Start();
            var requester = new IPAMinimumDateRequester("http://127.0.0.1:" + ((IPEndPoint)server.LocalEndpoint).Port, "token", null, null);
            var before = requester.MinDate;
            var changes = 0;
            requester.MinDateChanged += () => changes++;
            using (var client = server.AcceptTcpClient())
            {
                var stream = client.GetStream();
                stream.Read(new byte[4096], 0, 4096);
                var reply = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 21\r\nConnection: close\r\n\r\n{\"date\":\"not a date\"}");
                stream.Write(reply, 0, reply.Length);
            }
            Thread.Sleep(1000);
            requester.Dispose();
            server.Stop();
            Assert.Equal(0, changes);
            Assert.Equal(before, requester.MinDate);
        }
    }
}
