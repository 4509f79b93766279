/*
 * State captured at one moment: string-keyed statuses, the capture time and a LiveInstance flag.
 */
using System;
using System.Collections.Generic;

namespace DradaVo.ConnectionTestAndMonitor.Models
{
    public class ConnectionTestSnapshot
    {
        public Dictionary<string, string> Statuses { get; set; } = new Dictionary<string, string>();
        public DateTime CapturedAt { get; set; }
        public bool LiveInstance { get; set; }
    }
}
