namespace DORLABEX.ConnectionManager.Common.Interfaces
{
    /// <summary>Marks a connector's input (its connection parameters), the TIn of <see cref="IConnector{TIn, TOut}"/>.</summary>
    public interface IInput
    {
    }

    /// <summary>Marks a connector's output (its state and results), the TOut of <see cref="IConnector{TIn, TOut}"/>.</summary>
    public interface IOutput
    {
    }
}
