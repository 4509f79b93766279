/*
 * Single shared Debug-level logger; both Append overloads have empty bodies, so lines passed to it
 * are not written anywhere.
 */
namespace XL.Core.Block.Loggers
{
    public class DebugLogger : Logger
    {
        private const string _LEVEL = "Debug";

        #region Singletone

        private static readonly DebugLogger _instance = new DebugLogger();
        public static DebugLogger Instance { get { return _instance; } }

        private DebugLogger() { }

        #endregion

        public void Append(string[] lines)
        {
        }

        public override void Append(string line)
        {
        }
    }
}
