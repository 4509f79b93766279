/*
 * XLL add-in unit with packed 32-bit and 64-bit files, taken from the RENNEZA project output.
 */
namespace CU.RegUtil
{
    public class TRegTarget_RENNEZA : TRegUnit_XLL
    {
        public TRegTarget_RENNEZA()
            : base("RENNEZA 5.0", "RENNEZA-AddIn-packed.xll", "RENNEZA-AddIn64-packed.xll")
        {
            DevDir = TBuildFolder.ProjectTargetDir("RENNEZA");
        }
    }
}
