/*
 * Per-run probe options; Anonymous makes the SSO probe send blank credentials.
 */
namespace DradaVo.ConnectionTestAndMonitor.Models
{
    public class ConnectionTestOptions
    {
        public bool Anonymous { get; set; }
    }
}
