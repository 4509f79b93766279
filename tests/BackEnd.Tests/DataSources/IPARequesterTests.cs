using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using CommonUtility;
using DORLABEX.IPA.Data;
using DORLABEX.IPA.Interfaces;
using Xunit;

namespace BackEnd.Tests.DataSources
{
    /// <summary>
    /// DORLABEX.IPA.Data: a bond analytics block asked of IPA while the service is not connected comes back at once:
    /// each bond row marked "Not Connected", each row input (a "." symbol) filled from its own inputs.
    /// </summary>
    public class IPARequesterTests
    {
        class Status : IIPAConnectionStatus
        {
            public EConnectionStatus ConnectionStatus { get; set; } = EConnectionStatus.NotConnected;
            public string ConnectionStatusString => "Not Connected";
            public string ConnectionStatusDescription => "";
            public event ConnectionStatusChangedEvent ConnectionStatusChanged { add { } remove { } }
            public void SetReconnecting() { }
        }

        class Bond : IIPASymbol
        {
            public string Symbol { get; set; }
            public DateTime SettlementDate { get; set; }
            public EIPAInputType InputType { get; set; }
            public double InputValue { get; set; }
            public EIPAQuantityType QuantityType => EIPAQuantityType.Value;
            public double Quantity => 1;
            public bool Calculate => true;
        }

        class Block : IIPARequest
        {
            public IIPASymbol[] Symbols { get; set; }
            public IIPAField[] Fields { get; set; }
            public Action<int, string, string[,]> Callback { get; set; }
        }

        [Fact]
        public void NotConnectedRowsAreMarkedAndRowInputsFilled()
        {
            string[,] grid = null;
            var settle = new DateTime(2026, 3, 31);
            var block = new Block
            {
                Symbols = new IIPASymbol[]
                {
                    new Bond { Symbol = "US912828XX1", SettlementDate = settle, InputType = EIPAInputType.PriceClean, InputValue = 99.5 },
                    new Bond { Symbol = ".row", SettlementDate = settle, InputType = EIPAInputType.PriceClean, InputValue = 98.25 },
                },
                Fields = new[] { "Identifier", "Price", "SettleDate", "ErrorCode", "ErrorDescription" }
                    .Select(IPADataSource.GetFieldByName).ToArray(),
                Callback = (code, msg, output) => grid = output,
            };

            using (var requester = new IPADataRequester("https://ipa.invalid", "token", new Status(), null))
                requester.AddRequest(block);

            Assert.NotNull(grid);
            Assert.Equal("Not Connected", grid[0, 3]);
            Assert.Equal("Token Expired, Please Re-Authenticate", grid[0, 4]);
            Assert.Equal(new[] { ".row", "98.25", "2026-03-31" }, new[] { grid[1, 0], grid[1, 1], grid[1, 2] });
        }

        /// <summary>A block removed while its row is still out with the service is answered without sending the row again.</summary>
        [Fact]
        public void RemovingABlockCancelsItsRowInsteadOfSendingItAgain()
        {
            var server = new TcpListener(IPAddress.Loopback, 0);
            server.Start();
            var answered = new ManualResetEventSlim();
            var block = new Block
            {
                Symbols = new IIPASymbol[] { new Bond { Symbol = "US912828XX1", SettlementDate = new DateTime(2026, 3, 31) } },
                Fields = new[] { IPADataSource.GetFieldByName("Price") },
                Callback = (code, msg, output) => answered.Set(),
            };
            var address = "http://127.0.0.1:" + ((IPEndPoint)server.LocalEndpoint).Port;
            using (var requester = new IPADataRequester(address, "token", new Status { ConnectionStatus = EConnectionStatus.Connected }, null))
            {
                requester.AddRequest(block);
                using (server.AcceptTcpClient())
                {
                    requester.RemoveRequest(block);
                    Assert.True(answered.Wait(5000), "the removed block was not answered");
                    Assert.False(server.Pending(), "the removed row was sent again");
                }
            }
            server.Stop();
        }
    }
}
