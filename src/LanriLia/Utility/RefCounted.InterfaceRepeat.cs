/*
 * Reference-counting contract with increment, decrement and a readable count, plus a disposal
 * callback type.
 */
namespace LanriLia.Utility {
    public delegate void RefCountedDisposed(RefCounted obj);

    public interface RefCounted {
        void IncrementRefCount();
        void DecrementRefCount();
        int RefCount { get; }
    }
}
