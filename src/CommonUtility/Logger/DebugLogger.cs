/*
 * A logger whose Write ignores every message it receives.
 */
using System;

namespace CommonUtility.Logger
{
    internal class DebugLogger : LoggerBase
    {
        public override void Write(String message)
        {
        }
    }
}
