/*
 * Holds one process-wide ExternalCommandReceiver in a static field for shared access.
 */
namespace CU.Core.Misc
{
    public class ExternalCommand
    {
        public static ExternalCommandReceiver CommandReceiver;
    }
}
