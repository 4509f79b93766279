namespace ExpressionEngine.Interfaces
{
    /// <summary>
    /// A node handed out to callers together with its value handle: both <see cref="INode"/> and <see cref="IValue"/>.
    /// </summary>
    public interface INValue : INode, IValue
    {
    }
}
