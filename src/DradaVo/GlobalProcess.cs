/*
 * Holds one process-wide flag whose volatile field lets threads see each other's writes.
 */
namespace DradaVo
{
    public static class GlobalProcess
    {
        static volatile bool _softExit;
        public static bool SoftExit
        {
            get { return _softExit; }
            set { _softExit = value; }
        }
    }
}
