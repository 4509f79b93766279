namespace DradaVo.ConnectionManager.Common.Interfaces
{
    /// <summary>Marks a connection manager's input (its connection parameters), the TIn of <see cref="IConnectionManager{TIn, TOut}"/>.</summary>
    public interface IInput
    {
    }

    /// <summary>Marks a connection manager's output (its state and results), the TOut of <see cref="IConnectionManager{TIn, TOut}"/>.</summary>
    public interface IOutput
    {
    }
}
