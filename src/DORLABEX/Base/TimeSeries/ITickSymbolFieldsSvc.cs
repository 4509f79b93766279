namespace DORLABEX.Base.TimeSeries
{
    /// <summary>
    /// Marks the service that asks for the tick field lists of symbols (TickSymbolFieldsSvc).
    /// </summary>
    public interface ITickSymbolFieldsSvc
    {
    }
}
