/*
 * Configures the XL.Rtd proxy class RtdServer_WebIceProxy under ProgID WEBICE.RTD for the Excel
 * view; TRegTarget_SharedWebIceRtdServer registers the same class under ICE.RTD with another
 * ClsID.
 */
using System;
namespace CU.RegUtil
{
    public class TRegTarget_SeparateWebIceRtdServer : TRegUnit_RtdServerCLR
    {
        public TRegTarget_SeparateWebIceRtdServer()
            : base("SeparateWebIceRtdServer", TRegUnit_RtdServerCLR.ERegViewTarget.Excel)
        {
            ProgID = "WEBICE.RTD";
            ClsID = "{8A9485C9-8FAA-469B-B22E-4C1BA0C35A91}";
            Class = "XL.Rtd.RtdServer_WebIceProxy";
            Assembly = "XL.Rtd, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null";
            RuntimeVersion = "v4.0.30319";
            FileName = "XL.Rtd.dll";
            DevDir = TBuildFolder.ProjectTargetDir("XL.Rtd");
        }
    }
}
