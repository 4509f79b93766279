/*
 * Auto-run unit for CUPublisher.exe, started with no arguments, with its development files in the
 * RF collected folder; IsRunning and Stop are delegated to CUPublisherCommon.
 */
using System;
using CUPublisher;
namespace CU.RegUtil
{
    public class TRegTarget_CUPublisher : TRegUnit_AutoRun
    {
        public TRegTarget_CUPublisher()
            : base("CUPublisher", "CUPublisher.exe", Array.Empty<string>())
        {
            DevDir = TBuildFolder.RFCollected;
        }
        public bool IsRunning => CUPublisherCommon.IsRunning();
        public bool Stop(int toutMs) => CUPublisherCommon.Stop(toutMs, false);
    }
}
