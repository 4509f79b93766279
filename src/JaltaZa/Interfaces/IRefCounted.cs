using System.Linq;

namespace JaltaZa.Interfaces
{
    /// <summary>
    /// Objects that implement IRefCounted can have a reference count associated with them. When the reference count is zero, they are removed from the expression
    /// and released.
    /// </summary>
    public interface IRefCounted
    {
        void IncrementRefCount();
        void DecrementRefCount();
        /// <summary>
        /// Count at which zero triggers removal from the expression.
        /// </summary>
        int ReferenceCount { get; }

    }
}
