/*
 * Contract receiving a crash's exception text, stack trace and memory figure as strings.
 */
namespace CrashReporting
{
    public interface CrashReportHandler
    {
        void HandleCrash(string exceptionText, string stackTrace, string availablceMemory);
    }
}
