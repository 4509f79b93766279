using EvdaTia;
using Google.Protobuf;
using Xunit;

namespace BackEnd.Tests.Data
{
    /// <summary>
    /// EvdaTia's messages as WELSALIOConnection writes its requests and reads the server's replies.
    /// </summary>
    public class ProtobufTests
    {
        [Fact]
        public void ClientAndServerMessagesRoundTrip()
        {
            var login = new ClientMessage
            {
                MessageId = 3,
                Login = new LoginRequest { IceUserId = "", AppType = LoginRequest.Types.ClientAppType.Webice, ProtoVersion = "5.5.0", DeviceType = LoginRequest.Types.ClientDeviceType.Desktop }
            };
            var sent = ClientMessage.Parser.ParseFrom(login.ToByteArray());
            Assert.Equal(ClientMessage.ContentOneofCase.Login, sent.ContentCase);
            Assert.Equal(login, sent);

            var status = new ServerMessage { MessageId = 7, ConnectionStatus = new ServerConnectionStatus() };
            status.ConnectionStatus.TradingSilos.Add(new TradingSystemConnectionStatus { MarketData = ConnectionState.ConnectionActive });
            status.ConnectionStatus.TradingSilos.Add(new TradingSystemConnectionStatus { MarketData = ConnectionState.ConnectionInactive });
            var received = ServerMessage.Parser.ParseFrom(status.ToByteArray());
            Assert.Equal(ServerMessage.ContentOneofCase.ConnectionStatus, received.ContentCase);
            Assert.Equal(new[] { ConnectionState.ConnectionActive, ConnectionState.ConnectionInactive },
                new[] { received.ConnectionStatus.TradingSilos[0].MarketData, received.ConnectionStatus.TradingSilos[1].MarketData });

            var reply = ServerMessage.Parser.ParseFrom(new ServerMessage { LoginResponse = new LoginResponse { Status = LoginResponse.Types.Status.LoginStatusFailedTransient } }.ToByteArray());
            Assert.Equal(LoginResponse.Types.Status.LoginStatusFailedTransient, reply.LoginResponse.Status);
        }
    }
}
