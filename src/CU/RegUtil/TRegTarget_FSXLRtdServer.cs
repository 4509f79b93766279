/*
 * Configures the DradaVo.RtdServer class RtdServerFSXL under ProgID FSXL for the Excel view;
 * TRegTarget_FSXLRtdServer5 uses the same ProgID with the XL.Rtd class id, so the two describe
 * different servers for one ProgID.
 */
using System;
namespace CU.RegUtil
{
    public class TRegTarget_FSXLRtdServer : TRegUnit_RtdServerCLR
    {
        public TRegTarget_FSXLRtdServer()
            : base("FSXLRtdServer", TRegUnit_RtdServerCLR.ERegViewTarget.Excel)
        {
            ProgID = "FSXL";
            ClsID = "{27a25910-c100-4090-920c-6885ea323634}";
            Class = "DradaVo.RtdServer.RtdServerFSXL";
            Assembly = "DradaVo.RtdServer, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null";
            RuntimeVersion = "v4.0.30319";
            FileName = "DradaVo.RtdServer.dll";
            DevDir = TBuildFolder.RFCollected;
        }
    }
}
