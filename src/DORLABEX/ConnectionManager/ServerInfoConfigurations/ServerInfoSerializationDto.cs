/*
 * JSON shape of the embedded configuration: an Active switch plus connection → environment → key →
 * value tables.
 */
using System.Collections.Generic;

namespace DORLABEX.ConnectionManager.ServerInfoConfigurations
{
    public class ServerInfoSerializationDto
    {
        public bool Active { get; set; }
        public Dictionary<string, Dictionary<string, Dictionary<string, string>>> Configuration { get; set; }
    }
}
