/*
 * Configures the XL.Rtd CLR server under ProgID FSXL for the Excel view, taking its files from the
 * XL.Rtd project output rather than the RF collected folder.
 */
using System;
namespace CU.RegUtil
{
    public class TRegTarget_FSXLRtdServer5 : TRegUnit_RtdServerCLR
    {
        public TRegTarget_FSXLRtdServer5()
            : base("FSXLRtdServer5", TRegUnit_RtdServerCLR.ERegViewTarget.Excel)
        {
            ProgID = "FSXL";
            ClsID = "{174900e0-5130-4a19-87ce-68d8d555e94d}";
            Class = "XL.Rtd.RtdServer";
            Assembly = "XL.Rtd, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null";
            RuntimeVersion = "v4.0.30319";
            FileName = "XL.Rtd.dll";
            DevDir = TBuildFolder.ProjectTargetDir("XL.Rtd");
        }
    }
}
