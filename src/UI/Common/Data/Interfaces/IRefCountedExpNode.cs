namespace UI.Common.Data.Interfaces
{
    /// <summary>
    /// An expression node shared through reference counting; ReferenceZero tells the node manager
    /// that the last user let it go.
    /// </summary>
    public interface IRefCountedExpNode : IExpNode, IRefCounted
    {
        event ReferenceZeroEventHandler ReferenceZero;
    }
}
