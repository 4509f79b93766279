using System;
using System.IO;
using System.Linq;
using System.Threading;
using CommonUtility;
using DORLABEX.IPA;
using DORLABEX.IPA.Data;
using StandIns;
using Xunit;

namespace BackEnd.Tests.CScreenIPA
{
    /// <summary>
    /// Bond analytics (041 over 040's SessionManager, signed in with the SSO token as 091 starts it) against the IPA stand-in, driven
    /// through the client classes until the signed-in publisher fixture joins them to the provider's requests:
    /// each value comes from the data file written here or from the row's own inputs.
    /// </summary>
    public sealed class IPATests : IDisposable
    {
        const string Data = @"{""ipa"":{""tokens"":[""sso-token-1""],""asOf"":""2026-03-18"",
            ""securities"":{""US912828XX1"":{""ytm"":4.25,""modDur"":6.1},""XS0000000002"":{""ytm"":5.5,""modDur"":3.2}}}}";

        readonly string _file = Path.GetTempFileName();
        readonly StandInData _data;
        readonly IPA _ipa;
        readonly IIPADataSource _source;

        public IPATests()
        {
            File.WriteAllText(_file, Data);
            _data = new StandInData(_file);
            _ipa = new IPA(_data);
            _ipa.Start();
            var status = SessionManager.Instance.Initialize(_ipa.Address.TrimEnd('/'), "sso-token-1");
            WaitFor(() => status.ConnectionStatus == EConnectionStatus.Connected, "IPA not connected: " + status.ConnectionStatusDescription);
            _source = SessionManager.Instance.DataSource;
        }

        public void Dispose()
        {
            SessionManager.Instance.Deinitialize();
            _ipa.Dispose();
            _data.Dispose();
            File.Delete(_file);
        }

        static void WaitFor(Func<bool> done, string what)
        {
            for (var i = 0; i < 150 && !done(); i++) Thread.Sleep(100);
            Assert.True(done(), what);
        }

        [Fact]
        public void BondTableHasEachIdentifiersValuesAndAnUnknownOneItsError()
        {
            string[,] grid = null;
            var symbols = new[] { "US912828XX1;20260331;P;99.5;TRUE", "XS0000000002;20260331;P;101;TRUE", "NOPE;20260331;P;100;TRUE" }.GetIPASymbols();
            var fields = new[] { "Identifier", "Price", "YTM", "ModDur", "SettleDate", "ErrorCode" }.GetIPAFields();
            _source.SendRequest(symbols, fields, (code, msg, output) => grid = output);
            WaitFor(() => grid != null, "no reply");
            Assert.Equal(new[] { "US912828XX1", "99.5", "4.25", "6.1", "2026-03-31", "" }, Row(grid, 0));
            Assert.Equal(new[] { "XS0000000002", "101", "5.5", "3.2", "2026-03-31", "" }, Row(grid, 1));
            Assert.Equal("INVALID_IDENTIFIER", grid[2, 5]);
        }

        [Fact]
        public void MinimumDateIsThePreviousMonthEndAndFieldsAreListed()
        {
            WaitFor(() => _source.MinDate == new DateTime(2026, 2, 28), "min date " + _source.MinDate);
            Assert.Contains(SessionManager.Instance.GetFields(), f => f.Name == "YTM");
        }

        static string[] Row(string[,] grid, int row) => Enumerable.Range(0, grid.GetLength(1)).Select(c => grid[row, c]).ToArray();
    }
}
