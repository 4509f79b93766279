using System;
namespace CU.RegUtil
{
    /// <summary>
    /// Auto-start publisher launched with no arguments. IsRunning and Stop are delegated to
    /// WeldeFen.
    /// </summary>
    public class TRegTarget_WeldeFen : TRegUnit_AutoRun
    {
        public TRegTarget_WeldeFen()
            : base("WeldeFen", "WeldeFen.exe", Array.Empty<string>())
        {
            DevDir = TBuildFolder.RFCollected;
        }
        public bool IsRunning => WeldeFen.IsRunning;
        public bool Stop(int toutMs) => WeldeFen.Stop(toutMs, false);
    }
}
