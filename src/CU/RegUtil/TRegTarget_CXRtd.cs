/*
 * Configures the XL.Rtd CLR server under ProgID ICE.XL for the Excel view;
 * TRegTarget_ICEXLRtdServer uses the same ProgID with a different ClsID and assembly.
 */
using System;

namespace CU.RegUtil
{
    public class TRegTarget_CXRtd : TRegUnit_RtdServerCLR
    {
        public TRegTarget_CXRtd()
            : base("CXRtdServer", TRegUnit_RtdServerCLR.ERegViewTarget.Excel)
        {
            ProgID = "ICE.XL";
            ClsID = "{174900e0-5130-4a19-87ce-68d8d555e94d}";
            Class = "XL.Rtd.RtdServer";
            Assembly = "XL.Rtd, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null";
            RuntimeVersion = "v4.0.30319";
            FileName = "XL.Rtd.dll";
            DevDir = TBuildFolder.ProjectTargetDir("XL.Rtd");
        }
    }
}
