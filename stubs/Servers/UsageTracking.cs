// Stands in for the usage-tracking server (the connection manager's "UsageTracking" address), which the publisher's
// UsageTrackingSender (WeldeFen) posts each rolled-over activity-log file to, gzip-compressed, as one JSON array.
// Data file section "usage": { "folder": "<where the uploads are kept>" } (relative to the data file); each upload
// accepted is stored there as upload-N.json, N counting the files already there. A body that is not a JSON array
// is refused (400), so the sender keeps the file for its next run.
using System.IO;
using System.Net;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace StandIns
{
    public sealed class UsageTracking : HttpStandIn
    {
        private readonly object _sync = new object();

        public UsageTracking(StandInData data) : base(data) { }

        protected override void Handle(HttpListenerContext context, string body)
        {
            JArray entries;
            try { entries = JArray.Parse(body); }
            catch (JsonException) { Reply(context, 400, "text/plain", "not a JSON array"); return; }

            var folder = Path.Combine(Path.GetDirectoryName(Data.Path), (string)Data.Section("usage")?["folder"] ?? "usage");
            lock (_sync)
            {
                Directory.CreateDirectory(folder);
                var file = Path.Combine(folder, $"upload-{Directory.GetFiles(folder, "upload-*.json").Length + 1}.json");
                File.WriteAllText(file, entries.ToString(Formatting.None));
            }
            Reply(context, 200, "application/json", $"{{\"received\":{entries.Count}}}");
        }
    }
}
