// Part of the servers' stand-ins (stubs/Servers): the tester's data file, one JSON object with a section per
// stand-in ("accounts", "marketCenter", ...; README, "Server stand-ins"). It is read again whenever the file
// changes, so a tester or a test drives live updates by editing it; Changed tells the stand-ins that push.
using System;
using System.IO;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace StandIns
{
    public sealed class StandInData : IDisposable
    {
        private readonly object _sync = new object();
        private readonly Timer _poll;
        private DateTime _stamp;
        private JObject _root;

        public StandInData(string path)
        {
            Path = System.IO.Path.GetFullPath(path);
            Reload();
            _poll = new Timer(_ => Refresh(), null, 200, 200);
        }

        public string Path { get; }

        /// <summary>Raised after the file was read again because it changed.</summary>
        public event Action Changed;

        public JObject Root { get { Refresh(); lock (_sync) return _root; } }

        /// <summary>A section of the file, or null when the file has none.</summary>
        public JToken Section(string name) => Root[name];

        /// <summary>Reads the file again if it changed and then tells Changed (whoever notices the change first).</summary>
        private void Refresh()
        {
            if (Reload()) Changed?.Invoke();
        }

        private bool Reload()
        {
            lock (_sync)
            {
                var stamp = File.Exists(Path) ? File.GetLastWriteTimeUtc(Path) : DateTime.MinValue;
                if (_root != null && stamp == _stamp) return false;
                try
                {
                    _root = stamp == DateTime.MinValue ? new JObject() : JObject.Parse(File.ReadAllText(Path));
                    _stamp = stamp;
                    return true;
                }
                catch (Exception) when (_root != null)
                {
                    return false; // a half-written file: read it on the next change
                }
            }
        }

        public void Dispose() => _poll.Dispose();
    }
}
