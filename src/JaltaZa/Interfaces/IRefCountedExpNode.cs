namespace JaltaZa.Interfaces
{
    /// <summary>
    /// An expression node whose users are counted, so that the node manager can drop it when the last one lets go.
    /// </summary>
    public interface IRefCountedExpNode : IExpNode, IRefCounted
    {
    }
}
