// Stand-in for the desktop launcher's SDK (the sign-in/launcher host's client library), which no registry
// serves. A plain stand-in of the launcher host: it counts as installed and running for the environment named
// in its own account file, and answers a credentials request from that file. It builds into BackEnd (not
// Stubs) because it raises the message types that ICE.Launcher.SDK.Data declares.
// Account file: %LAUNCHER_STANDIN_ACCOUNT%, else %APPDATA%\LauncherStandIn\account.json, e.g.
//   { "environment": "Production", "user": "...", "credentials": "...", "recognition": [ quote, ... ] }
// With "recognition" (the user's chat), a markets subscription to the chat ("idp") is answered "Subscribed", then
// its quotes (each as the chat sends it: { "marketData": { "esignalId", "quote": { "id", "bid", "offer", "trade" } },
// "messageData": { "senderUserName", "sentDate", ... } }) are delivered, and those added to the list later as the
// file changes.
using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ICE.Launcher.SDK.Data;
using ICE.Launcher.SDK.Data.Enums;
using ICE.Launcher.SDK.Interfaces;
using Newtonsoft.Json.Linq;

namespace ICE.Launcher.SDK
{
    public sealed class Connector : IConnector
    {
        private static readonly Lazy<Connector> _instance = new Lazy<Connector>(() => new Connector());
        private readonly object _sync = new object();
        private bool _connected;
        private readonly object _chatTurn = new object();
        private Timer _chat;
        private int _delivered;
        private DateTime _stamp;

        public static IConnector Instance => _instance.Value;

        public event EventHandler Connected;
        public event EventHandler Disconnected;
        public event EventHandler<MessageEventArgs> MessageReceived;

        private Connector()
        {
        }

        private static string AccountFilePath
        {
            get
            {
                var path = System.Environment.GetEnvironmentVariable("LAUNCHER_STANDIN_ACCOUNT");
                return string.IsNullOrWhiteSpace(path)
                    ? Path.Combine(System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData), "LauncherStandIn", "account.json")
                    : path;
            }
        }

        private static JObject ReadAccount()
        {
            var path = AccountFilePath;
            return File.Exists(path) ? JObject.Parse(File.ReadAllText(path)) : null;
        }

        private static bool IsAccountFor(EnvironmentName environment)
        {
            var name = (string)ReadAccount()?["environment"];
            return name != null && string.Equals(name, environment.ToString(), StringComparison.OrdinalIgnoreCase);
        }

        public bool IsICInstalled(EnvironmentName environment) => IsAccountFor(environment);

        public bool IsICRunning(EnvironmentName environment) => IsAccountFor(environment);

        public void Connect(string appKey, string version, EnvironmentName environment)
        {
            lock (_sync)
            {
                if (_connected || !IsICRunning(environment))
                {
                    return;
                }
                _connected = true;
            }
            // A running, signed-in launcher answers within the call: the publisher's DradaVo.ConnectionManager reads the launcher's
            // status right after Connect, and a later Connecting -> Connected turn restarts it.
            Connected?.Invoke(this, EventArgs.Empty);
        }

        public void Disconnect()
        {
            lock (_sync)
            {
                if (!_connected)
                {
                    return;
                }
                _connected = false;
                _chat?.Dispose();
                _chat = null;
            }
            lock (_chatTurn)
            {
                _delivered = 0;
                _stamp = default(DateTime);
            }
            Task.Run(() => Disconnected?.Invoke(this, EventArgs.Empty));
        }

        public void SendMessage(Message message)
        {
            lock (_sync)
            {
                if (!_connected)
                {
                    return;
                }
            }
            switch (message.MessageType)
            {
                case "GetCredentials":
                case "Authenticate":
                    var account = ReadAccount();
                    var data = new JObject
                    {
                        ["credentials"] = account?["credentials"],
                        ["user"] = account?["user"]
                    };
                    Raise(new Message("RenewSSOCredentials", data.ToString(Newtonsoft.Json.Formatting.None)));
                    break;
                case "SendMessageToApplication":
                    var request = JObject.Parse(message.Data);
                    if ((string)request["recipientAppId"] != "idp" || (string)request["message"]?["event"] != "SubscribeToMarkets" || ReadAccount()?["recognition"] == null)
                        break;
                    // The chat answers after the call, as the launcher relays it.
                    Task.Run(() =>
                    {
                        Raise(FromChat(new JObject { ["event"] = "Subscribed", ["status"] = true }));
                        lock (_sync)
                            if (_connected && _chat == null)
                                _chat = new Timer(_ => DeliverQuotes(), null, 0, 200);
                    });
                    break;
                default:
                    // FocusLauncher...: the stand-in host has no window and no other applications, so nothing answers.
                    break;
            }
        }

        private static Message FromChat(JObject message) =>
            new Message("ProcessMessageFromApplication", new JObject { ["senderAppId"] = "idp", ["message"] = message }.ToString(Newtonsoft.Json.Formatting.None));

        /// <summary>The account file's quotes not delivered yet, once the file changed.</summary>
        private void DeliverQuotes()
        {
            lock (_chatTurn)
            {
                JArray quotes;
                try
                {
                    var stamp = File.GetLastWriteTimeUtc(AccountFilePath);
                    if (stamp == _stamp || !(ReadAccount()?["recognition"] is JArray all))
                        return;
                    _stamp = stamp;
                    quotes = new JArray(all.Skip(_delivered));
                    _delivered = all.Count;
                }
                catch (Exception)
                {
                    return; // a half-written file: read it on the next turn
                }
                if (quotes.Count > 0)
                    Raise(FromChat(new JObject { ["event"] = "QuotesReceived", ["quotes"] = quotes }));
            }
        }

        private void Raise(Message message)
        {
            // The stand-in host takes no replies; it answers within the call, as Connect does.
            MessageReceived?.Invoke(this, new MessageEventArgs(message, response => { }));
        }
    }
}
