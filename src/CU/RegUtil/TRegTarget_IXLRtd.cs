/*
 * Configures the XL.Rtd CLR server under ProgID IXL for the Excel view, with the same ClsID, class
 * and assembly as TRegTarget_CURtd.
 */
using System;

namespace CU.RegUtil
{
    public class TRegTarget_IXLRtd : TRegUnit_RtdServerCLR
    {
        public TRegTarget_IXLRtd()
            : base("IXLRtdServer", TRegUnit_RtdServerCLR.ERegViewTarget.Excel)
        {
            ProgID = "IXL";
            ClsID = "{174900e0-5130-4a19-87ce-68d8d555e94d}";
            Class = "XL.Rtd.RtdServer";
            Assembly = "XL.Rtd, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null";
            RuntimeVersion = "v4.0.30319";
            FileName = "XL.Rtd.dll";
            DevDir = TBuildFolder.ProjectTargetDir("XL.Rtd");
        }
    }
}
