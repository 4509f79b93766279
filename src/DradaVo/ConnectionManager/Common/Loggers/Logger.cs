/*
 * Returns the process-wide singleton for each level; the members are explicit, so callers reach
 * them only through IConnectionManagerLogger.
 */
namespace DradaVo.ConnectionManager.Common.Loggers
{
    public class Logger: IConnectionManagerLogger
    {
        #region IConnectionManagerLogger
        DebugLogger IConnectionManagerLogger.DebugLogger => DebugLogger.Instance;
        InformationLogger IConnectionManagerLogger.InformationLogger => InformationLogger.Instance;
        ErrorLogger IConnectionManagerLogger.ErrorLogger => ErrorLogger.Instance;
        WarningLogger IConnectionManagerLogger.WarningLogger => WarningLogger.Instance;
        #endregion
    }
}
