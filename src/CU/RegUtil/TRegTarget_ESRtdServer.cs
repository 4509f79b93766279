/*
 * Configures a native COM server unit with its own ProgID, class id and type library id, and
 * separate 32-bit and 64-bit DLLs located in the RF collected folder.
 */
namespace CU.RegUtil
{
    public class TRegTarget_ESRtdServer : TRegUnit_RtdServer
    {
        public TRegTarget_ESRtdServer()
            : base("ESRtdServer")
        {
            ProgID = "ESRTD";
            ClsID = "{3FF72AE0-7351-454e-8CF6-10B6CC1800BF}";
            TypeLib = "{3FF72AE1-7351-454e-8CF6-10B6CC1800BF}";
            FriendlyName = "Contoso Market ESRTD Server";
            File32 = "ESRTDServer.dll";
            File64 = "ESRTDServer_x64.dll";
            DevDir = TBuildFolder.RFCollected;
        }
    }
}
