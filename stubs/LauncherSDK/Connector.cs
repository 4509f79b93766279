// Stand-in for the desktop launcher's SDK (the sign-in/launcher host's client library), which no registry
// serves. A plain stand-in of the launcher host: it counts as installed and running for the environment named
// in its own account file, and answers a credentials request from that file. It builds into BackEnd (not
// Stubs) because it raises the message types that 084_ICE declares.
// Account file: %LAUNCHER_STANDIN_ACCOUNT%, else %APPDATA%\LauncherStandIn\account.json, e.g.
//   { "environment": "Production", "user": "...", "credentials": "..." }
using System;
using System.IO;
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
            // A running, signed-in launcher answers within the call: the publisher (086) reads the launcher's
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
                default:
                    // FocusLauncher, SendMessageToApplication...: the stand-in host has no window and no
                    // other applications, so nothing answers.
                    break;
            }
        }

        private void Raise(Message message)
        {
            // The stand-in host takes no replies; it answers within the call, as Connect does.
            MessageReceived?.Invoke(this, new MessageEventArgs(message, response => { }));
        }
    }
}
