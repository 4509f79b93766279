namespace DradaVo.ConnectionTestAndMonitor.Models
{
    public class ConnectionTarget
    {
        public string ConnectionKey { get; set; }
        public string Environment { get; set; }
        public string Url { get; set; }
        public int? Port { get; set; }
        /// <summary>
        /// Port of the follow-up ping; defaults to 443. The ELJ connect itself uses Port.
        /// </summary>
        public int PingPort { get; set; } = 443;
        public bool RequiresParent { get; set; }
        public string ParentKey { get; set; }

        /// <summary>
        /// Targets without a URL are shown by port, which may print empty when Port is null.
        /// </summary>
        public string DisplayName =>
            !string.IsNullOrEmpty(Url)
                ? $"{ConnectionKey} — {Url}"
                : $"{ConnectionKey} (port {Port})";
    }
}
