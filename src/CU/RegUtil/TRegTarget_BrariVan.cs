using System;
namespace CU.RegUtil
{
    /// <summary>
    /// Auto-start publisher launched with no arguments. IsRunning and Stop are delegated to
    /// BrariVan.
    /// </summary>
    public class TRegTarget_BrariVan : TRegUnit_AutoRun
    {
        public TRegTarget_BrariVan()
            : base("BrariVan", "BrariVan.exe", Array.Empty<string>())
        {
            DevDir = TBuildFolder.RFCollected;
        }
        public bool IsRunning => BrariVan.IsRunning;
        public bool Stop(int toutMs) => BrariVan.Stop(toutMs, false);
    }
}
