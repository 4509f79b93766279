/*
 * Configures a CLR class from DradaVo.Python.dll for the X6432 view target; it shares its unit
 * name and ProgID with TRegTarget_Python5 but has a different ClsID and assembly.
 */
using System;
namespace CU.RegUtil
{
    public class TRegTarget_Python4 : TRegUnit_RtdServerCLR
    {
        public TRegTarget_Python4()
            : base("SeltaNia", ERegViewTarget.X6432)
        {
            ProgID = "LorreTor.SeltaNia";
            ClsID = "{DF269DDE-4374-45B3-B5CA-19E7291D65B0}";
            Class = "LorreTor.SeltaNia"; 
            Assembly = "DradaVo.Python, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null"; 
            RuntimeVersion = "v4.0.30319";
            FileName = "DradaVo.Python.dll";
            DevDir = TBuildFolder.RFCollected ;
        }
    }
}
