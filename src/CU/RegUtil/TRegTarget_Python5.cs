/*
 * Configures the SeltaNia CLR class for the X6432 view target, taken from the SeltaNia project
 * output; its unit name and ProgID match TRegTarget_Python4, but its ClsID does not.
 */
using System;
namespace CU.RegUtil
{
    public class TRegTarget_Python5 : TRegUnit_RtdServerCLR
    {
        public TRegTarget_Python5()
            : base("SeltaNia", ERegViewTarget.X6432)
        {
            ProgID = "LorreTor.SeltaNia";
            ClsID = "{5C79C264-550F-3BC1-BD05-D3BA8EF97F14}";
            Class = "LorreTor.SeltaNia"; 
            Assembly = "SeltaNia, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null"; 
            RuntimeVersion = "v4.0.30319";
            FileName = "SeltaNia.dll";
            DevDir = TBuildFolder.ProjectTargetDir("SeltaNia");
        }
    }
}
