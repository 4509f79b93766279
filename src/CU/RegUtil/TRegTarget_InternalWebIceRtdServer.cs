/*
 * Describes a CLR-hosted Excel RTD server for registration, giving the base a name and Excel
 * target, then setting the COM identifiers and assembly location.
 */
using System;

namespace CU.RegUtil
{
    public class TRegTarget_InternalWebIceRtdServer : TRegUnit_RtdServerCLR
    {
        public TRegTarget_InternalWebIceRtdServer() : base("WebIceRtdServer5", ERegViewTarget.Excel)
        {
            ProgID = "WEBICE.RTD";
            ClsID = "{0C0A9EDB-234D-4DB1-B81D-AE745FC2B03A}";
            Class = "XL.Rtd.RtdServer_WebIceProxy";
            Assembly = "XL.Rtd, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null";
            RuntimeVersion = "v4.0.30319";
            FileName = "XL.Rtd.dll";
            // The development directory comes from the XL.Rtd project's build target folder rather
            // than a fixed path.
            DevDir = TBuildFolder.ProjectTargetDir("XL.Rtd");
        }
    }
}
