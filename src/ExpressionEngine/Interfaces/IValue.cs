using ExpressionEngine.Expressions;
using System;

namespace ExpressionEngine.Interfaces
{
    /// <summary>
    /// Handle of instance created from <see cref="Expression"/>
    /// </summary>
    public interface IValue : IDisposable
    {
        /// <summary>
        /// Invoked when node that represents value is evaluated.
        /// Usefull when we have dependency on <see cref="Node.OnEndOfBatch"/> method.
        /// </summary>
        event NotifyValueChangedDelegate ValueChanged;

        /// <summary>
        /// Internal representation of handle.
        /// </summary>
        /// <returns></returns>
        long GetHandle();

        /// <summary>
        /// Set handle.
        /// </summary>
        /// <param name="handle"></param>
        void SetHandle(long handle);

        /// <summary>
        /// Get invariant value from node. Invariant
        /// means that type is known in compile time.
        /// </summary>
        /// <returns></returns>
        object GetValue();

        /// <summary>
        /// Creation string to be used for cloning. string type.
        /// </summary>
        /// <returns></returns>
        string GetCreationString();

        /// <summary>
        /// Reports whether this handle has already been disposed. Check it before calling GetValue,
        /// GetHandle or SetHandle on a handle that may have been released, since a disposed handle
        /// should no longer be treated as referring to a live computed value.
        /// </summary>
        bool IsDisposed { get; }
    }
}
