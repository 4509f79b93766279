/*
 * Configures the native WebICE server under ProgID ICE.RTD and decides which registered file paths
 * count as external.
 */
using System;
namespace CU.RegUtil
{
    public class TRegTarget_ExternalWebIceRtdServer : TRegUnit_RtdServer
    {
        public TRegTarget_ExternalWebIceRtdServer()
            : base("WebIceRtdServer")
        {
            ProgID = "ICE.RTD";
            ClsID = "{8D2EEA35-CBEB-49b1-8F3E-68C8F50F38D8}";
            TypeLib = "{0DD8CA71-1832-406a-BCFF-192089D7109A}";
            FriendlyName = "WebICE Rtd Server";
            File32 = "ICERTDSocketServer.dll";
            File64 = "ICERTDSocketServer64.dll";
            DevDir = TBuildFolder.RFCollected;
        }
        protected override bool IsExternalFilePath(string filePath)
        {
            if (string.IsNullOrEmpty(filePath)) { return false; }
            string dir = System.IO.Path.GetDirectoryName(filePath);
            // Tests only the end of the directory string, ignoring case.
            // C:\x\WebICE-RTD64\ICERTDSocketServer64.dll matches the second test. A bare file name
            // has an empty directory and matches none. Any folder whose name ends in data, such as
            // metadata, matches the third.
            return dir.EndsWith("WebICE-RTD", StringComparison.InvariantCultureIgnoreCase)
                || dir.EndsWith("WebICE-RTD64", StringComparison.InvariantCultureIgnoreCase)
                || dir.EndsWith("data", StringComparison.InvariantCultureIgnoreCase);
        }
    }
}
