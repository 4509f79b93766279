/*
 * Exposes one logger per level so callers reach all four through a single object.
 */
namespace DradaVo.ConnectionManager.Common.Loggers
{
    public interface IConnectionManagerLogger
    {
        DebugLogger DebugLogger { get; }
        InformationLogger InformationLogger { get; }
        ErrorLogger ErrorLogger { get; }
        WarningLogger WarningLogger { get; }
    }
}
