/*
 * Configures the DradaVo.RtdServer CLR class under ProgID ICE.XL for the Excel view, sharing that
 * ProgID with TRegTarget_CXRtd but with its own ClsID.
 */
using System;
namespace CU.RegUtil
{
    public class TRegTarget_ICEXLRtdServer : TRegUnit_RtdServerCLR
    {
        public TRegTarget_ICEXLRtdServer()
            : base("DradaVoRtdServer", TRegUnit_RtdServerCLR.ERegViewTarget.Excel)
        {
            ProgID = "ICE.XL";
            ClsID = "{580782ea-3a75-4f0a-8a8e-3eb4d76b7d7d}";
            Class = "DradaVo.RtdServer.RtdServer";
            Assembly = "DradaVo.RtdServer, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null";
            RuntimeVersion = "v4.0.30319";
            FileName = "DradaVo.RtdServer.dll";
            DevDir = TBuildFolder.RFCollected;
        }
    }
}
