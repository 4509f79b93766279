namespace DradaVo.ConnectionTestAndMonitor.Models
{
    public class ConnectionTarget
    {
        public string ConnectionKey { get; set; }
        public string Environment { get; set; }
        public string Url { get; set; }
        public int? Port { get; set; }
        /// <summary>
        /// Defaults to 443; ELJ treats 0 or less as unset and falls back to Port.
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
