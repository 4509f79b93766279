/*
 * Gives the four level-logger singletons behind one interface, so code can take an
 * IConnectionManagerLogger rather than the static Instance properties. Logger implements it
 * explicitly, so its properties are reachable only through the interface, and every Logger hands
 * out the same shared objects.
 */
namespace DORLABEX.ConnectionManager.Common.Loggers
{
    public interface IConnectionManagerLogger
    {
        DebugLogger DebugLogger { get; }
        InformationLogger InformationLogger { get; }
        ErrorLogger ErrorLogger { get; }
        WarningLogger WarningLogger { get; }
    }

    public class Logger : IConnectionManagerLogger
    {
        DebugLogger IConnectionManagerLogger.DebugLogger { get { return DebugLogger.Instance; } }
        InformationLogger IConnectionManagerLogger.InformationLogger { get { return InformationLogger.Instance; } }
        ErrorLogger IConnectionManagerLogger.ErrorLogger { get { return ErrorLogger.Instance; } }
        WarningLogger IConnectionManagerLogger.WarningLogger { get { return WarningLogger.Instance; } }
    }
}
