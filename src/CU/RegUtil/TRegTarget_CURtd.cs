/*
 * Configures the XL.Rtd CLR server under ProgID CU for the Excel view; three other targets share
 * this ClsID, class and assembly under other ProgIDs.
 */
using System;

namespace CU.RegUtil
{
    public class TRegTarget_CURtd : TRegUnit_RtdServerCLR
    {
        public TRegTarget_CURtd()
            : base("CURtdServer", TRegUnit_RtdServerCLR.ERegViewTarget.Excel)
        {
            ProgID = "CU";
            ClsID = "{174900e0-5130-4a19-87ce-68d8d555e94d}";
            Class = "XL.Rtd.RtdServer";
            Assembly = "XL.Rtd, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null";
            RuntimeVersion = "v4.0.30319";
            FileName = "XL.Rtd.dll";
            // From an app base directory of C:\w\s\Tool\bin\Debug\, this resolves to
            // C:\w\s\XL.Rtd\bin\Debug.
            DevDir = TBuildFolder.ProjectTargetDir("XL.Rtd");
        }
    }
}
