/*
 * Configures the XL.Rtd proxy class under ProgID ICE.RTD, the same ProgID
 * TRegTarget_ExternalWebIceRtdServer uses for its native DLLs. It also offers tests that tell
 * those native file names apart from the XL.Rtd one.
 */
using System;
namespace CU.RegUtil
{
    public class TRegTarget_SharedWebIceRtdServer : TRegUnit_RtdServerCLR
    {
        private const string ExternalFileName32 = "ICERTDSocketServer.dll";
        private const string ExternalFileName64 = "ICERTDSocketServer64.dll";
        private const string InternalFileName = "XL.Rtd.dll";
        public TRegTarget_SharedWebIceRtdServer()
            : base("SharedWebIceRtdServer", TRegUnit_RtdServerCLR.ERegViewTarget.Excel)
        {
            ProgID = "ICE.RTD";
            ClsID = "{0C0A9EDB-234D-4DB1-B81D-AE745FC2B03A}";
            Class = "XL.Rtd.RtdServer_WebIceProxy";
            Assembly = "XL.Rtd, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null";
            RuntimeVersion = "v4.0.30319";
            FileName = InternalFileName;
            DevDir = TBuildFolder.ProjectTargetDir("XL.Rtd");
        }
        public static bool IsExternalFileName(string filePath) => 
            isFileNameMatch(filePath, ExternalFileName32) || isFileNameMatch(filePath, ExternalFileName64);
        public static bool IsInternalFileName(string filePath) => 
            isFileNameMatch(filePath, InternalFileName);
        /// <summary>
        /// Compares only the file-name parts, and case matters: C:\a\ICERTDSocketServer64.dll
        /// counts as external, but xl.rtd.dll does not count as internal. filePath1 must not be
        /// null, because Equals is called on its file name.
        /// </summary>
        private static bool isFileNameMatch(string filePath1, string filePath2)
        {
            string fileName1 = System.IO.Path.GetFileName(filePath1);
            string fileName2 = System.IO.Path.GetFileName(filePath2);
            return fileName1.Equals(fileName2, StringComparison.InvariantCulture);
        }
    }
}
